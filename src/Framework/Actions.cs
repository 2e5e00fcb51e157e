/*
 * Routes named actions to handler delegates. Each BaseClass keeps its own action-to-handler table,
 * which RegisterHandlers fills during Initialize. Actions discovers module classes by attribute
 * and keeps one instance per module name. It forwards PerformAction calls first by module name and
 * then by action name.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using PELDEBEX.Client.Framework.Attributes;

namespace PELDEBEX.Client.Framework
{
    public delegate EventArgs ActionModuleHandler(string action, object sender, EventArgs args);

    public class BaseClass
    {
        private readonly Dictionary<string, ActionModuleHandler> mHandlers = new Dictionary<string, ActionModuleHandler>();

        public virtual void RegisterHandlers()
        {
        }

        public virtual void Initialize()
        {
            this.RegisterHandlers();
        }

        public void AddSupportedAction(string action, ActionModuleHandler handler, bool ifAsync)
        {
            // Registering the same action again replaces the earlier handler.
            this.mHandlers[action] = handler;
        }

        public EventArgs PerformAction(string action, object sender, EventArgs args)
        {
            // An action that was never registered throws KeyNotFoundException.
            return this.mHandlers[action](action, sender, args);
        }
    }

    public static class Actions
    {
        private static readonly Dictionary<string, BaseClass> Modules = new Dictionary<string, BaseClass>();

        public static void LoadModules()
        {
            foreach (var type in typeof(Actions).Assembly.GetTypes())
            {
                var attribute = type.GetCustomAttribute<ModuleAttribute>();
                // Only classes marked with ModuleAttribute whose AllowMultipleInstances is false
                // are created here.
                if (attribute != null && !attribute.AllowMultipleInstances)
                {
                    // The type needs a public parameterless constructor and must derive from
                    // BaseClass, or creation or the cast throws.
                    var module = (BaseClass)Activator.CreateInstance(type);
                    // A later type with the same Name replaces the earlier one. The module is
                    // stored before Initialize runs.
                    Modules[attribute.Name] = module;
                    module.Initialize();
                }
            }
        }

        public static EventArgs PerformAction(string action, string moduleName, object sender, EventArgs args)
        {
            // An unknown module name throws KeyNotFoundException before the action lookup happens.
            return Modules[moduleName].PerformAction(action, sender, args);
        }
    }
}

namespace PELDEBEX.Client.Framework.Attributes
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ModuleAttribute : Attribute
    {
        public ModuleAttribute(string name)
        {
            this.Name = name;
        }

        public string Name { get; }

        public bool AllowMultipleInstances { get; set; }
    }
}
