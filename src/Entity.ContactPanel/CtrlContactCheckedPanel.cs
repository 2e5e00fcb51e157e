/*
 * Shows a checked list of contacts, loading as its items the contacts the cache relates to the
 * current user through IsDescendentOf, cast to the base entity item type.
 */
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELDEBEX.Client.Access.Cache;
using PELDEBEX.Client.Framework.Business;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.Client.Entity
{
    public class CtrlContactCheckedPanel : CtrlEntityCheckedList<ContactItem>
    {
        public CtrlContactCheckedPanel()
        {
            InitializeComponent();
        }

        protected override IEntityItem[] _loadItems()
        {
            return Shared.ContactDB.ContactsFromEntity(Shared.UserDB.CurrentUser(), EntityRelationType.IsDescendentOf).Cast<IEntityItem>().ToArray();
        }

        #region Designer

        private IContainer components = null;

        /// <summary>
        /// Releases the designer container only on explicit disposal, then lets the base control
        /// release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.SuspendLayout();
            // 
            // CtrlContactCheckedPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "CtrlContactCheckedPanel";
            this.Size = new System.Drawing.Size(286, 486);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
