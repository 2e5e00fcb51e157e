/*
 * Supplies this module's dependency-injection registrations: one static list, built once, that
 * registers only BirthdayMonitor, exposed through RegisterTypes.
 */
using System.Collections.Generic;
using PELDEBEX.Utils.DependencyInjection;

namespace PELDEBEX.Client.Entity.ContactDetail
{
    public class ContactPanelRegisterTypeCollection : IRegisterTypeCollection
    {
        private static readonly IList<RegisterType> Types;

        /// <summary>
        /// The static constructor runs once per type, so every instance hands out the same list
        /// object.
        /// </summary>
        static ContactPanelRegisterTypeCollection()
        {
            Types = new List<RegisterType>
            {
                RegisterType.Builder.CreateBuilder().SetRegisterType(typeof(BirthdayMonitor)).Build()
            };
        }

        public IEnumerable<RegisterType> RegisterTypes => Types;
    }
}
