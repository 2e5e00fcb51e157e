/*
 * A dialog where the user checks contacts in an embedded checked panel and types a first and last
 * name. The host fills it through the LoadEntityContactPanel command and reads it back through the
 * CheckContacts command. Both commands exchange an EntityContactPanelArgs that carries entities
 * plus a ContactItem built from the name boxes. OK asks for confirmation when a contact with the
 * typed name already exists; Cancel clears both boxes. The form subscribes to
 * LanguageService.LanguageChanged to keep its captions translated and unsubscribes when disposed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using static PELDEBEX.Client.Access.Cache.Shared;
using PELDEBEX.Client.Config;
using PELDEBEX.Client.Entity.ContactPanel;
using PELDEBEX.Client.Entity.EntityPanel;
using PELDEBEX.Client.Framework;
using PELDEBEX.Client.Framework.Attributes;
using PELDEBEX.Client.Framework.Business;
using PELDEBEX.Client.Framework.Entity.EntityPanel.EventArgs;
using PELDEBEX.Client.Icon;
using PELDEBEX.Client.Language;
using PELDEBEX.Library.FormLibrary;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.Client.Entity
{
    [Module("Entity.ContactPanel.Modules.SetContactPanel", AllowMultipleInstances = true)]
    public sealed class FrmSetContactPanel : BaseForm
    {
        private CtrlContactCheckedPanel ctrlContactCheckedPanel;
        private IContainer components;
        private SimpleButton btnOK;
        private SimpleButton btnCancel;
        private LabelControl lblFirstName;
        private TextEdit tbFirstName;
        private LabelControl lblLastName;
        private TextEdit tbLastName;

        public FrmSetContactPanel()
        {
            // InitializeComponent must run first: InitializeLayout sets anchors on the labels and
            // text boxes it creates, and would hit null fields otherwise.
            InitializeComponent();
            InitializeLayout();
            RegisterEventHandlers();
            RegisterHandlers();
        }

        public IEntityItem[] CheckedContacts => ctrlContactCheckedPanel.CheckedItems;

        /// <summary>
        /// Builds a fresh ContactItem from the current box text on every read, so it is never null;
        /// after Cancel both names are empty.
        /// </summary>
        public ContactItem NewContact => GetContactFromNameBoxes();

        private void InitializeLayout()
        {
            Icon = ControlIconList.ToIcon(ControlIconList.ImageList.Images[ControlIconList.Contact]);

            // The panel is created in code and placed at the top (306x361), just above the
            // first-name row at y=367. It is anchored on all sides, so it absorbs any resizing.
            ctrlContactCheckedPanel = new CtrlContactCheckedPanel();
            ctrlContactCheckedPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            ctrlContactCheckedPanel.Location = new System.Drawing.Point(0, 0);
            ctrlContactCheckedPanel.Name = "ctrlWorkQueItemPanel1";
            ctrlContactCheckedPanel.Size = new System.Drawing.Size(306, 361);
            ctrlContactCheckedPanel.TabIndex = 5;
            Controls.Add(ctrlContactCheckedPanel);

            // Bottom anchoring keeps the name rows pinned under the growing panel instead of being
            // covered by it.
            lblFirstName.Anchor = lblLastName.Anchor = AnchorStyles.Left | AnchorStyles.Bottom;
            tbFirstName.Anchor = tbLastName.Anchor = AnchorStyles.Left | AnchorStyles.Bottom | AnchorStyles.Right;

            PopulateLanguageText();
        }

        private void RegisterEventHandlers()
        {
            btnCancel.Click += btnCancel_Click;
            btnOK.Click += btnOK_Click;

            // LanguageService holds a reference to this handler until Dispose removes it; without
            // that it would keep the closed form alive and call into it.
            LanguageService.LanguageChanged += LanguageService_LanguageChanged;
        }

        public override void RegisterHandlers()
        {
            base.RegisterHandlers();

            AddSupportedAction(EntityCommandNames.LoadEntityContactPanel, CommandHandlerSet, false);
            AddSupportedAction(EntityPanelCommandNames.CheckContacts, RequestCheckedContacts, false);
        }

        /// <summary>
        /// Casts args to EntityContactPanelArgs, so any other argument type throws
        /// InvalidCastException. The panel is reloaded, then only Contact-type entities are
        /// resolved through ContactDB and checked. Name boxes are overwritten only by non-empty
        /// values, so an empty incoming name keeps what is already typed.
        /// </summary>
        private EventArgs CommandHandlerSet(string action, object sender, EventArgs args)
        {
            ctrlContactCheckedPanel.LoadEntities();

            if (((EntityContactPanelArgs)args).Entities != null)
            {
                var entities = new List<IEntityItem>();
                foreach (var entity in ((EntityContactPanelArgs)args).Entities)
                {
                    // Entities of any other type are skipped, so they are never checked.
                    if (entity.EntityType == EntityType.Contact)
                    {
                        var contactItem = ContactDB.ContactFromContactId(entity.Id);
                        entities.Add(contactItem);
                    }
                }

                ctrlContactCheckedPanel.CheckItems(entities.ToArray());
            }

            var contact = ((EntityContactPanelArgs)args).NewContact;
            if (!string.IsNullOrEmpty(contact.FirstName))
                tbFirstName.Text = contact.FirstName;
            if (!string.IsNullOrEmpty(contact.LastName))
                tbLastName.Text = contact.LastName;

            return System.EventArgs.Empty;
        }

        /// <summary>
        /// Returns the underlying Entity of each checked item, together with a contact built from
        /// the name boxes.
        /// </summary>
        private EventArgs RequestCheckedContacts(string action, object sender, EventArgs args)
        {
            var entityList = new List<PELDEBEX.ServerCluster.Object.Entity>();
            foreach (var entityItem in ctrlContactCheckedPanel.CheckedItems)
                entityList.Add(entityItem.Entity);

            return new EntityContactPanelArgs(entityList, GetContactFromNameBoxes());
        }

        private void btnOK_Click(object sender, System.EventArgs e)
        {
            // If a contact with this name exists, the user must confirm. For example, "Ann" and
            // "Lee" put "Ann Lee" into the question. Answering No leaves the dialog open, with the
            // first name focused and selected.
            if (!IsNewContact())
            {
                var question = LanguageService.GetString(LanguageResourceKeys.Contact_FrmSetContactPanel_OverwriteQuestion, EntityName.Contact.ToLower(), tbFirstName.Text + @" " + tbLastName.Text);
                var caption = LanguageService.GetString(LanguageResourceKeys.Contact_FrmSetContactPanel_OverwriteCaption, EntityName.Contact);
                var confirmedReplace = PELDEBEXMessageBox.Show(question, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);

                if (confirmedReplace != DialogResult.Yes)
                {
                    tbFirstName.Focus();
                    tbFirstName.SelectAll();
                    return;
                }
            }

            DialogResult = DialogResult.OK;
            Close();
        }

        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            // Clearing the boxes makes NewContact return empty names to a caller that reads it
            // after Cancel.
            tbFirstName.Text = string.Empty;
            tbLastName.Text = string.Empty;

            DialogResult = DialogResult.Cancel;
            Close();
        }

        private bool IsNewContact()
        {
            var contactItem = GetContactFromNameBoxes();
            if (contactItem is null)
                return true;

            // Looks contacts up by the item's string form. A null or empty result counts as a new
            // contact.
            var contacts = ContactDB.GetContactsFromName(contactItem.ToString());
            return (contacts == null || contacts.Count == 0);
        }

        private ContactItem GetContactFromNameBoxes()
        {
            var contact = new ContactItem();
            contact.FirstName = tbFirstName.Text;
            contact.LastName = tbLastName.Text;

            return contact;
        }

        private void LanguageService_LanguageChanged(object sender, string currentLanguage)
        {
            // The event may arrive on another thread. BeginInvoke queues the update onto the UI
            // thread without blocking the sender.
            if (InvokeRequired)
                BeginInvoke(new Action(PopulateLanguageText));
            else
                PopulateLanguageText();
        }

        private void PopulateLanguageText()
        {
            // The title and the overwrite prompt take EntityName.Contact as a parameter, so the
            // entity's display name flows into the translated text.
            Text = LanguageService.GetString(LanguageResourceKeys.Frm_SetContactPanel_Title, EntityName.Contact);
            lblFirstName.Text = LanguageService.GetString(LanguageResourceKeys.Frm_SetContactPanel_FirstName);
            lblLastName.Text = LanguageService.GetString(LanguageResourceKeys.Frm_SetContactPanel_LastName);
            btnCancel.Text = LanguageService.GetString(LanguageResourceKeys.Frm_FrmCancel);
            btnOK.Text = LanguageService.GetString(LanguageResourceKeys.Frm_FrmOk);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                LanguageService.LanguageChanged -= LanguageService_LanguageChanged;

                components?.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Fixed layout at a 306x457 client size: name rows at y=367 and y=398, buttons at y=427,
        /// with the button and name controls anchored to the bottom.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnOK = new DevExpress.XtraEditors.SimpleButton();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.lblFirstName = new DevExpress.XtraEditors.LabelControl();
            this.tbFirstName = new DevExpress.XtraEditors.TextEdit();
            this.lblLastName = new DevExpress.XtraEditors.LabelControl();
            this.tbLastName = new DevExpress.XtraEditors.TextEdit();
            ((System.ComponentModel.ISupportInitialize)(this.tbFirstName.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbLastName.Properties)).BeginInit();
            this.SuspendLayout();
            //
            // btnOK
            //
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.Location = new System.Drawing.Point(140, 427);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 4;
            this.btnOK.Text = "OK";
            //
            // btnCancel
            //
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(221, 427);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Cancel";
            //
            // lblFirstName
            //
            this.lblFirstName.Location = new System.Drawing.Point(12, 370);
            this.lblFirstName.Name = "lblFirstName";
            this.lblFirstName.Size = new System.Drawing.Size(55, 13);
            this.lblFirstName.TabIndex = 6;
            this.lblFirstName.Text = "First name";
            //
            // tbFirstName
            //
            this.tbFirstName.Location = new System.Drawing.Point(89, 367);
            this.tbFirstName.Name = "tbFirstName";
            this.tbFirstName.Size = new System.Drawing.Size(207, 20);
            this.tbFirstName.TabIndex = 7;
            //
            // lblLastName
            //
            this.lblLastName.Location = new System.Drawing.Point(12, 401);
            this.lblLastName.Name = "lblLastName";
            this.lblLastName.Size = new System.Drawing.Size(54, 13);
            this.lblLastName.TabIndex = 8;
            this.lblLastName.Text = "Last name";
            //
            // tbLastName
            //
            this.tbLastName.Location = new System.Drawing.Point(89, 398);
            this.tbLastName.Name = "tbLastName";
            this.tbLastName.Size = new System.Drawing.Size(207, 20);
            this.tbLastName.TabIndex = 9;
            //
            // FrmSetContactPanel
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(306, 457);
            this.Controls.Add(this.tbLastName);
            this.Controls.Add(this.lblLastName);
            this.Controls.Add(this.tbFirstName);
            this.Controls.Add(this.lblFirstName);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Name = "FrmSetContactPanel";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Contact Panel";
            ((System.ComponentModel.ISupportInitialize)(this.tbFirstName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbLastName.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
