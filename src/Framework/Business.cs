/*
 * Defines the client's entity model and generic pieces for showing entities in lists. Entity items
 * carry an id and an EntityType set by each subclass constructor. EntityBindItem wraps an item for
 * a list view with display text, an image index and a comparer, and EntityComparer is the abstract
 * sort hook those wrappers share. CtrlEntityCheckedList lets a subclass supply the items and
 * matches checks by id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PELDEBEX.Client.Config;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.Client.Framework.Business
{
    public enum EntityType
    {
        Contact, Company, Employee, Project, Note
    }

    public enum EntityRelationType
    {
        Default, History, IsDescendentOf
    }

    public interface IEntityItem
    {
        Guid Id { get; }
        EntityType EntityType { get; }
        bool IfSystem { get; }
        string Skype { get; }
        string Facebook { get; }
        string Twitter { get; }
        string LinkedIn { get; }
        string GooglePlus { get; }
        string PostAddress { get; }
        PELDEBEX.ServerCluster.Object.Entity Entity { get; }
    }

    public class EntityItem : IEntityItem
    {
        public Guid Id { get; set; }
        public EntityType EntityType { get; set; }
        public bool IfSystem { get; set; }
        public string Skype { get; set; }
        public string Facebook { get; set; }
        public string Twitter { get; set; }
        public string LinkedIn { get; set; }
        public string GooglePlus { get; set; }
        public string PostAddress { get; set; }

        public PELDEBEX.ServerCluster.Object.Entity Entity
        {
            // Builds a new server-side Entity on every read, copying only Id and EntityType.
            get { return new PELDEBEX.ServerCluster.Object.Entity { Id = this.Id, EntityType = this.EntityType }; }
        }
    }

    public class ContactItem : EntityItem
    {
        public ContactItem()
        {
            this.EntityType = EntityType.Contact;
        }

        public string FirstName { get; set; }
        public string LastName { get; set; }
        public Guid OwnerId { get; set; }
        public bool Prohibited { get; set; }
        public bool IsPurchased { get; set; }
        public DateTime DateAdded { get; set; }
        public DateTime LastActivityTime { get; set; }
        public int Priority { get; set; }
        public DateTime? Birthday { get; set; }

        public override string ToString()
        {
            // Null names become empty in the concatenation, so FirstName "Sam" with LastName null
            // shows as "Sam ".
            return this.FirstName + " " + this.LastName;
        }
    }

    public class ProjectItem : EntityItem
    {
        public ProjectItem()
        {
            this.EntityType = EntityType.Project;
        }

        public Guid AuthorId { get; set; }
        public bool ShareProjectParticipants { get; set; }
        public bool AllowManageParticipants { get; set; }
        public bool ShareItems { get; set; }
        /// <summary>
        /// PermittedTabs starts as a new object rather than null.
        /// </summary>
        public PermittedTabs PermittedTabs { get; set; } = new PermittedTabs();
    }

    public interface IListViewBindItem
    {
        IEntityItem Item { get; set; }
        EntityComparer EntityComparer { get; set; }
        string Text { get; }
        int ImageIndex { get; }
    }

    public class EntityBindItem<T> : IListViewBindItem where T : IEntityItem
    {
        public T EntityItem { get; set; }

        public EntityComparer EntityComparer { get; set; }

        IEntityItem IListViewBindItem.Item
        {
            get { return this.EntityItem; }
            // Setting through the interface casts to T, so assigning an item of another entity
            // class throws InvalidCastException.
            set { this.EntityItem = (T)value; }
        }

        public virtual string Text
        {
            // Text falls back to the item's ToString, which for ContactItem is "First Last".
            get { return this.EntityItem.ToString(); }
        }

        public virtual int ImageIndex
        {
            // -1 means no image from the list view's image list. Overrides can return a
            // ControlIconList index instead.
            get { return -1; }
        }
    }

    /// <summary>
    /// Sort direction, name order and sort key live on the comparer, so the list panel can flip the
    /// direction and persist it through SaveConfig.
    /// </summary>
    public abstract class EntityComparer : IComparer<IListViewBindItem>
    {
        public SortOrder SortOrder { get; set; }
        public TextDisplayOptions DisplayOptions { get; set; }
        public SortOptions SortOptions { get; set; }

        public abstract int Compare(IListViewBindItem x, IListViewBindItem y);

        public abstract void SaveConfig();
    }

    public abstract class CtrlEntityCheckedList<T> : UserControl where T : IEntityItem
    {
        private readonly CheckedListBox mListItems = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };

        protected CtrlEntityCheckedList()
        {
            this.Controls.Add(this.mListItems);
        }

        public IEntityItem[] CheckedItems
        {
            // Casts every checked entry to IEntityItem. Entries added by LoadEntities already are
            // IEntityItem.
            get { return this.mListItems.CheckedItems.Cast<IEntityItem>().ToArray(); }
        }

        protected abstract IEntityItem[] _loadItems();

        public void LoadEntities()
        {
            this.mListItems.Items.Clear();
            // Clears first so repeated loads don't duplicate entries. Existing checks are lost
            // along with the old items.
            this.mListItems.Items.AddRange(this._loadItems());
        }

        public void CheckItems(IEntityItem[] items)
        {
            for (var i = 0; i < this.mListItems.Items.Count; i++)
            {
                // Matches by Id, not by reference, so items from a separate load still check the
                // right rows. Unmatched rows keep their current state, so this call only adds
                // checks.
                if (items.Any(item => item.Id == ((IEntityItem)this.mListItems.Items[i]).Id))
                {
                    this.mListItems.SetItemChecked(i, true);
                }
            }
        }
    }
}
