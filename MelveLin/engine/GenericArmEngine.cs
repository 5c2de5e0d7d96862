using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Reflection;

namespace MelveLin.engine
{
    /// <summary>
    /// The engine's base: it holds the database connection and finds and runs the plug-ins.
    /// </summary>
    public abstract class GenericArmEngine
    {
        protected DbConnection connection;
        protected Dictionary<string, Type> plugins = new Dictionary<string, Type>();

        protected GenericArmEngine()
        {
            // The [Plugin] classes that implement IActionPlugin, by class name.
            foreach (Type type in Assembly.GetExecutingAssembly().GetTypes())
            {
                if (type.IsDefined(typeof(PluginAttribute), false) && typeof(IActionPlugin).IsAssignableFrom(type))
                    plugins[type.Name] = type;
            }
        }

        protected abstract DbConnection createDBConnection();

        /// <summary>
        /// The engine's open connection; one that was closed is opened again.
        /// </summary>
        public DbConnection getDBConnection()
        {
            if (connection == null) connection = createDBConnection();
            if (connection.State != ConnectionState.Open) connection.Open();
            return connection;
        }

        public bool runPlugin(string name, string parameter)
        {
            IActionPlugin plugin = (IActionPlugin)Activator.CreateInstance(plugins[name]);
            return plugin.execute(this, parameter);
        }
    }
}
