/*
 * Provides a generic list-view panel for entities plus the small types it uses. A subclass
 * supplies the loader, bind-item factory, comparer, menu flags, drop rules and delete and enable
 * logic. The base class turns loaded entities into bind items, sorts and shows them, and on each
 * selection change tells its IMultiPanel parent which related-item tabs to show. The context menu
 * is rebuilt on every open from the true fields of PanelMenus, and delete or enable actions reload
 * the whole list afterwards.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using PELDEBEX.Client.Framework.Business;
using PELDEBEX.Client.Framework.Entity.EntityPanel.Types;
using PELDEBEX.Client.Icon;

namespace PELDEBEX.Client.Framework.Entity
{
    public interface IMultiPanel
    {
        void ShowPanelContentItems(IList<ItemType> items);
    }
}

namespace PELDEBEX.Client.Framework.Entity.EntityPanel.Types
{
    public enum ItemType
    {
        RelationComment, RelationEmail, RelationFax, RelationPhoneCall, RelationRecord, RelationPhone,
        RelationAppointment, RelationNote, RelationTask, RelationOpportunity, RelationDocument
    }
}

namespace PELDEBEX.Client.Framework.Entity.EntityPanel.EventArgs
{
    public class EntityContactPanelArgs : System.EventArgs
    {
        public EntityContactPanelArgs(IList<PELDEBEX.ServerCluster.Object.Entity> entities, ContactItem newContact)
        {
            this.Entities = entities;
            this.NewContact = newContact;
        }

        public IList<PELDEBEX.ServerCluster.Object.Entity> Entities { get; }

        public ContactItem NewContact { get; }
    }
}

namespace PELDEBEX.Client.Framework.Entity.EntityPanel
{
    public class PanelMenus
    {
        /// <summary>
        /// Each field becomes a context-menu entry when true. The opener reads these fields by
        /// reflection, so any public field added here must be bool, and its name becomes the
        /// entry's text and Name.
        /// </summary>
        public bool NewEmail, NewAppointment, NewNote, NewOpportunity, NewRecording, NewFax, NewBulkEmail, NewLetter, NewTask,
            NewSkypeCall, NewSkypeIM, NewPhoneCall, Facebook, Twitter, LinkedIn, GooglePlus, ShowMap, ShowSummary,
            BulkEmailAnalytics, EnableDisable, Add, Edit, EditStatus, EditPercentComplete, Delete, Cut, Copy, CopyDetails,
            CopyEmailAddress, Paste, PrintDetails, ShareToProject;
    }

    public abstract class ctrlEntityListViewPanel<T> : UserControl where T : IEntityItem
    {
        private readonly IMultiPanel mParent;
        private readonly ListView mListView = new ListView
        {
            Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, AllowDrop = true,
            SmallImageList = ControlIconList.ImageList, ContextMenuStrip = new ContextMenuStrip()
        };
        private List<IListViewBindItem> mBindItems = new List<IListViewBindItem>();

        protected ctrlEntityListViewPanel(IMultiPanel parent)
        {
            this.mParent = parent;
            // PanelEntityType is abstract and is read here in the base constructor. The override
            // therefore runs before the subclass constructor body and must not rely on state set
            // there.
            this.mListView.Columns.Add(this.PanelEntityType.ToString(), 300);
            this.mListView.ColumnClick += this.ListView_ColumnClick;
            this.mListView.SelectedIndexChanged += this.ListView_SelectedIndexChanged;
            this.mListView.DragOver += this.ListView_DragOver;
            this.mListView.ContextMenuStrip.Opening += this.ContextMenu_Opening;
            this.Controls.Add(this.mListView);
        }

        public IEntityItem ParentEntity { get; set; }

        public EntityRelationType ParentRelation { get; set; }

        public IDictionary<EntityType, IList<EntityRelationType>> ChildPanelRelations
        {
            // Recomputed by the subclass on every read.
            get { return this._GetChildPanelRelations(); }
        }

        public IEntityItem[] SelectedEntities
        {
            // Each row's Tag holds its bind item, which is how a row maps back to its entity.
            get { return this.mListView.SelectedItems.Cast<ListViewItem>().Select(row => ((IListViewBindItem)row.Tag).Item).ToArray(); }
        }

        public abstract EntityType PanelEntityType { get; }

        public abstract EntityType ChildPanelDefaultEntityType { get; }

        public abstract EntityRelationType ChildPanelDefaultRelationType { get; }

        public abstract EntityComparer _GetEntityComparer();

        public abstract IListViewBindItem _NewBindItem();

        protected abstract PanelMenus _GetPanelMenus(IEntityItem parentEntity, EntityRelationType parentRelation, IEntityItem[] selectedItems);

        protected abstract IDictionary<EntityType, IList<EntityRelationType>> _GetChildPanelRelations();

        protected abstract IList<ItemType> _GetPanelContentItems(IEntityItem parentEntity, EntityRelationType parentRelation, IEntityItem[] selectedItems);

        protected abstract DragDropEffects _GetDropEffect(object dropObj, IEntityItem destItem);

        protected abstract IList<T> _LoadEntities(IEntityItem entityItem, EntityRelationType relationType);

        public abstract void DeleteItem(IEntityItem entity);

        public abstract void EnableDisable(EntityType entityType, IList<Guid> ids, bool ifDisable);

        public void LoadEntities()
        {
            // This comparer is attached to every bind item. ShowBindItems fetches the comparer
            // again for the actual sort.
            var comparer = this._GetEntityComparer();
            this.mBindItems = new List<IListViewBindItem>();
            foreach (var item in this._LoadEntities(this.ParentEntity, this.ParentRelation))
            {
                var bindItem = this._NewBindItem();
                bindItem.Item = item;
                bindItem.EntityComparer = comparer;
                this.mBindItems.Add(bindItem);
            }
            this.ShowBindItems();
        }

        private void ShowBindItems()
        {
            var comparer = this._GetEntityComparer();
            if (comparer != null)
            {
                // A null comparer leaves the items in loader order.
                this.mBindItems.Sort(comparer);
            }
            // BeginUpdate and EndUpdate suspend repainting while the rows are rebuilt.
            this.mListView.BeginUpdate();
            this.mListView.Items.Clear();
            foreach (var bindItem in this.mBindItems)
            {
                this.mListView.Items.Add(new ListViewItem(bindItem.Text, bindItem.ImageIndex) { Tag = bindItem });
            }
            this.mListView.EndUpdate();
            // Called by hand so the parent's tabs match the selection after the rebuild, which
            // starts empty.
            this.ListView_SelectedIndexChanged(this, System.EventArgs.Empty);
        }

        private void ListView_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            var comparer = this._GetEntityComparer();
            // Flips the direction on the comparer returned here. ShowBindItems asks for the
            // comparer again, so the flip shows only if _GetEntityComparer returns the same object
            // or one that reads the saved setting.
            comparer.SortOrder = comparer.SortOrder == SortOrder.Ascending ? SortOrder.Descending : SortOrder.Ascending;
            comparer.SaveConfig();
            this.ShowBindItems();
        }

        private void ListView_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            this.mParent.ShowPanelContentItems(this._GetPanelContentItems(this.ParentEntity, this.ParentRelation, this.SelectedEntities));
        }

        private void ListView_DragOver(object sender, DragEventArgs e)
        {
            // Only the first offered format is read, so the drop rule sees whichever data the
            // source listed first.
            var dropObj = e.Data.GetData(e.Data.GetFormats()[0]);
            // Drag coordinates are in screen space, so they are converted to list coordinates
            // before hit testing.
            var point = this.mListView.PointToClient(new Point(e.X, e.Y));
            var row = this.mListView.GetItemAt(point.X, point.Y);
            // Hovering over empty space passes null as the destination item.
            e.Effect = this._GetDropEffect(dropObj, row == null ? null : ((IListViewBindItem)row.Tag).Item);
        }

        private void ContextMenu_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The selection is captured once, so menu actions work on the rows selected when the
            // menu opened, even if the selection changes later.
            var selectedItems = this.SelectedEntities;
            var menus = this._GetPanelMenus(this.ParentEntity, this.ParentRelation, selectedItems);
            var menu = this.mListView.ContextMenuStrip;
            menu.Items.Clear();
            foreach (var flag in typeof(PanelMenus).GetFields().Where(field => (bool)field.GetValue(menus)))
            {
                // The regex inserts a space before each capital that does not start a word.
                // "ShareToProject" becomes "Share To Project" and "NewSkypeIM" becomes "New Skype
                // I M".
                var entry = (ToolStripMenuItem)menu.Items.Add(Regex.Replace(flag.Name, "\\B([A-Z])", " $1"));
                entry.Name = flag.Name;
                // Only the Delete and EnableDisable entries get actions here. These checks depend
                // on the exact field names in PanelMenus.
                if (flag.Name == "Delete")
                {
                    entry.Click += (s, a) => this.DeleteItems(selectedItems);
                }
                else if (flag.Name == "EnableDisable")
                {
                    entry.DropDownItems.Add("Enable", null, (s, a) => this.EnableDisableItems(selectedItems, false)).Name = "Enable";
                    entry.DropDownItems.Add("Disable", null, (s, a) => this.EnableDisableItems(selectedItems, true)).Name = "Disable";
                }
            }
            // Cancelling when nothing was added keeps an empty menu from appearing.
            e.Cancel = menu.Items.Count == 0;
        }

        private void DeleteItems(IEntityItem[] selectedItems)
        {
            foreach (var item in selectedItems)
            {
                // Deletes one item at a time, then reloads once at the end.
                this.DeleteItem(item);
            }
            this.LoadEntities();
        }

        private void EnableDisableItems(IEntityItem[] selectedItems, bool ifDisable)
        {
            // Sends all ids in one call, then reloads.
            this.EnableDisable(this.PanelEntityType, selectedItems.Select(item => item.Id).ToList(), ifDisable);
            this.LoadEntities();
        }
    }
}
