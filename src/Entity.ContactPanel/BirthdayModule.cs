/*
 * Registers the handler for the contact-birthday action and starts the birthday monitor, whose
 * checks raise that action; the handler shows the birthday form and brings it to the front.
 */
using System;
using DevExpress.Data.Utils;
using PELDEBEX.Client.Framework;
using PELDEBEX.Client.Framework.Attributes;
using PELDEBEX.Client.Icon;
using PELDEBEX.Library.WindowsAPI;
using PELDEBEX.Utils.DependencyInjection;

namespace PELDEBEX.Client.Entity
{
    [ModuleAttribute("Contact.Modules.Birthday")]
    public class BirthdayModule : BaseClass
    {
        private readonly IBirthdayMonitor mBirthdayMonitor;
        public BirthdayModule()
        {
            // The monitor comes from the application's service provider when the module is
            // constructed.
            this.mBirthdayMonitor = ServiceProviderExtensions.GetService<IBirthdayMonitor>(ApplicationDependencyInjection.ServiceProvider);
        }

        public override void RegisterHandlers()
        {
            base.RegisterHandlers();
            this.AddSupportedAction(ContactActionList.CONTACTBIRTHDAY, new ActionModuleHandler(this.OnContactBirthday), false);
        }
        public override void Initialize()
        {
            this.RegisterHandlers(); 
            // Handlers are registered before the monitor starts, so the action already has a
            // handler before the first check can raise it.
            this.mBirthdayMonitor.Start();
        }
        private EventArgs OnContactBirthday(String action, Object sender, EventArgs args)
        {
            var form = FrmContactBirthday.Instance;
            form.Show();
            WindowsAPI.BringWindowToTop(form.Handle);

            return EventArgs.Empty;
        }
    }
}
