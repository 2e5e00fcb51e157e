/*
 * Integer-keyed resource string lookup, indented JSON conversion through Newtonsoft.Json, and
 * registration of services by scanning this assembly. Build finds each concrete
 * IRegisterTypeCollection, creates it, and registers every type it lists as a singleton, with each
 * of that type's interfaces forwarding to the same instance. The built provider is published in
 * the static ServiceProvider, which stays null until Build has run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace PELDEBEX.Utils.Common
{
    public class StringTable
    {
        private static readonly Dictionary<int, string> Strings = new Dictionary<int, string>
        {
            [0] = "Contact.Modules.Birthday",
            [94] = "BirthdayMonitor",
            [130] = "Birthday monitor started.",
            [184] = "Birthday monitor could not be stopped.",
            [264] = "Birthday monitor stopped.",
            [318] = "Birthday monitor thread aborted.",
            [372] = "Birthday monitor check failed.",
            [436] = "Today's birthdays could not be loaded.",
            [488] = "Birthday record file could not be read.",
            [554] = "Birthday record file could not be saved.",
        };

        /// <summary>
        /// The table is static, so this instance and any other read the same entries.
        /// </summary>
        public static StringTable ResourceStrings { get; } = new StringTable();

        public string GetString(int id)
        {
            // The Dictionary indexer throws KeyNotFoundException for an id not in the table, for
            // example GetString(1).
            return Strings[id];
        }
    }
}

namespace PELDEBEX.Utils.Json
{
    public static class JsonUtils
    {
        public static string ToJson(object value)
        {
            return JsonConvert.SerializeObject(value, Formatting.Indented);
        }

        public static T FromJson<T>(string json)
        {
            // Malformed JSON makes JsonConvert throw rather than return a default.
            return JsonConvert.DeserializeObject<T>(json);
        }
    }
}

namespace PELDEBEX.Utils.DependencyInjection
{
    public interface IRegisterTypeCollection
    {
        IEnumerable<RegisterType> RegisterTypes { get; }
    }

    public class RegisterType
    {
        public Type Type { get; private set; }

        public class Builder
        {
            /// <summary>
            /// Build returns this same instance, so setting a type after Build changes the object
            /// already returned.
            /// </summary>
            private readonly RegisterType mRegisterType = new RegisterType();

            public static Builder CreateBuilder()
            {
                return new Builder();
            }

            public Builder SetRegisterType(Type type)
            {
                this.mRegisterType.Type = type;
                return this;
            }

            public RegisterType Build()
            {
                return this.mRegisterType;
            }
        }
    }

    public static class ApplicationDependencyInjection
    {
        public static IServiceProvider ServiceProvider { get; private set; }

        public static void Build()
        {
            // Console logging is registered so that ILogger<T> dependencies can be resolved.
            var services = new ServiceCollection().AddLogging(builder => builder.AddConsole());
            var collections = typeof(ApplicationDependencyInjection).Assembly.GetTypes()
                .Where(type => typeof(IRegisterTypeCollection).IsAssignableFrom(type) && !type.IsAbstract);
            foreach (var collection in collections)
            {
                // Activator.CreateInstance needs a public parameterless constructor on each
                // collection and throws otherwise.
                foreach (var registerType in ((IRegisterTypeCollection)Activator.CreateInstance(collection)).RegisterTypes)
                {
                    services.AddSingleton(registerType.Type);
                    foreach (var contract in registerType.Type.GetInterfaces())
                    {
                        // Resolving through the concrete type makes interface and class share one
                        // instance: a type implementing I1 and I2 gives three registrations
                        // returning one object, and if two types share an interface the last one
                        // registered is the one GetService returns.
                        services.AddSingleton(contract, provider => provider.GetService(registerType.Type));
                    }
                }
            }
            // Calling Build again replaces the provider with a newly built one.
            ServiceProvider = services.BuildServiceProvider();
        }
    }
}
