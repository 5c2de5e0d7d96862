using System;

namespace MelveLin.engine
{
    /// <summary>
    /// Marks a class that the engine offers as a plug-in; it must implement IActionPlugin.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class PluginAttribute : Attribute
    {
    }
}
