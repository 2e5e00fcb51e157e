/*
 * Holds form helpers and a window utility. BaseForm gives a form its own action table by
 * delegating to a private BaseClass. The message box wrapper passes straight through to
 * MessageBox.Show, and BringWindowToTop raises a form found from its handle.
 */
using System;
using System.Windows.Forms;
using PELDEBEX.Client.Framework;

namespace PELDEBEX.Library.FormLibrary
{
    public class BaseForm : Form
    {
        /// <summary>
        /// Each form gets its own table, so actions registered on one form are not visible to
        /// another.
        /// </summary>
        private readonly BaseClass mActions = new BaseClass();

        public virtual void RegisterHandlers()
        {
        }

        public void AddSupportedAction(string action, ActionModuleHandler handler, bool ifAsync)
        {
            this.mActions.AddSupportedAction(action, handler, ifAsync);
        }

        public EventArgs PerformAction(string action, object sender, EventArgs args)
        {
            return this.mActions.PerformAction(action, sender, args);
        }
    }

    public static class PELDEBEXMessageBox
    {
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return MessageBox.Show(text, caption, buttons, icon);
        }
    }
}

namespace PELDEBEX.Library.WindowsAPI
{
    public static class WindowsAPI
    {
        public static bool BringWindowToTop(IntPtr handle)
        {
            // Control.FromHandle finds only controls created in this process. Other handles, or
            // controls that are not Forms, make the method return false without changing anything.
            var form = Control.FromHandle(handle) as Form;
            if (form == null)
            {
                return false;
            }
            form.BringToFront();
            form.Activate();
            return true;
        }
    }
}
