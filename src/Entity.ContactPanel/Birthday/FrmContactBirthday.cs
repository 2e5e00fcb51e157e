/*
 * Shows one list of contacts returned by the server's birthday query, built once per form
 * instance.
 */
using System.Linq;
using System.Windows.Forms;
using PELDEBEX.Client.Access.Proxy;
using PELDEBEX.Client.Config;

namespace PELDEBEX.Client.Entity
{
    public static class ContactActionList
    {
        public const string CONTACTBIRTHDAY = "Contact.Birthday";
    }

    public interface IBirthdayMonitor
    {
        void Start();
    }

    public class FrmContactBirthday : Form
    {
        private static FrmContactBirthday sInstance;
        private readonly ListBox mListContacts = new ListBox { Dock = DockStyle.Fill };

        private FrmContactBirthday()
        {
            this.Text = "Birthdays today";
            this.Controls.Add(this.mListContacts);
            var setting = ContactBirthdayConfig.InstanceOf().BirthdaySetting;
            // Reads the birthday settings fresh on each construction. ownerOnly is true only when
            // NotificationType is Owner, and All passes false.
            var contacts = ServerProvider.Server.ContactDB.LoadAllByBirthday(Global.Global.LoginUserId, setting.NotificationType == BirthdaySetting.NotificationUserType.Owner);
            // ToArray<object> turns the list into the object[] that AddRange expects. Each entry
            // displays through ContactItem.ToString as "First Last".
            this.mListContacts.Items.AddRange(contacts.ToArray<object>());
        }

        /// <summary>
        /// Reuses the form until it is disposed, then builds a new one, which reruns the query.
        /// While the same instance lives, its list is not refreshed.
        /// </summary>
        public static FrmContactBirthday Instance
        {
            get
            {
                if (sInstance == null || sInstance.IsDisposed)
                {
                    sInstance = new FrmContactBirthday();
                }
                return sInstance;
            }
        }
    }
}
