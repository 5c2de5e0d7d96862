using System;

namespace MelveLin.engine
{
    /// <summary>
    /// An action that the engine runs by the plug-in's class name with a parameter.
    /// </summary>
    public interface IActionPlugin
    {
        bool execute(GenericArmEngine engine, String parameter);
    }
}
