/*
 * Supplies the contact-specific behaviour for a generic entity list-view panel by overriding the
 * base class's hooks. It decides which context-menu commands are available, which relation tabs
 * appear for a selected contact, and which related child entity types the panel offers. It also
 * decides whether a dragged object may be linked when dropped. Every decision starts from client
 * feature flags and the size of the selection, then narrows them when the parent entity is a
 * project, using the project's author and its sharing and permitted-tab settings. Loading,
 * deleting and enabling or disabling contacts are all passed on to Shared.ContactDB.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using PELDEBEX.ServerCluster.Common;
using PELDEBEX.ServerCluster.IM;
using PELDEBEX.ServerCluster.License;
using PELDEBEX.ServerCluster.Entity;

using PELDEBEX.Client.Framework.Business;
using PELDEBEX.Client.Framework.Entity;
using PELDEBEX.Client.Framework.Main.BusinessPanel.DragItems;
using PELDEBEX.Client.Framework.Email.Action.DragItems;
using PELDEBEX.Client.Framework.Email.Action.EventArgs;
using PELDEBEX.Client.Framework.Phone.Action.DragItems;
using PELDEBEX.Client.Framework.Phone.Action.EventArgs;
using PELDEBEX.Client.Framework.Fax.Action.DragItems;
using PELDEBEX.Client.Framework.Fax.Action.EventArgs;
using PELDEBEX.Client.Framework.Windows.DragItems;
using PELDEBEX.Client.Framework.Documents.DocumentDepot.DragItems;
using PELDEBEX.Client.Framework.Documents.DocumentDepot.EventArgs;
using PELDEBEX.Client.Framework.Recording.Action.DragItems;
using PELDEBEX.Client.Framework.Recording.Action.EventArgs;
using PELDEBEX.Client.Framework.Calendar.Action.DragItems;
using PELDEBEX.Client.Framework.Calendar.Action.EventArgs;
using PELDEBEX.Client.Framework.Note.Action.DragItems;
using PELDEBEX.Client.Framework.Note.Action.EventArgs;
using PELDEBEX.Client.Framework.Scan.LogPanel.EventArgs;
using PELDEBEX.Client.Framework.Tasks;
using PELDEBEX.Client.Framework.Opportunity.Action.EventArgs;
using PELDEBEX.ServerCluster.Task;
using PELDEBEX.ServerCluster.Opportunity;
using PELDEBEX.Client.Framework.Generic;
using PELDEBEX.Client.Framework.Entity.EntityPanel;
using PELDEBEX.Client.Framework.Entity.EntityPanel.Types;

using PELDEBEX.Client.Config;
using PELDEBEX.Client.Access.Cache;
using PELDEBEX.Client.Global;

namespace PELDEBEX.Client.Entity {
    /// <summary>
    /// Contact Panel.
    /// </summary>
    public class ctrlContactPanel : ctrlEntityListViewPanel<ContactItem> {

        #region Variables declaration

        /// <summary>
        /// Created once per panel and never replaced, so every call to _GetEntityComparer hands
        /// back this same instance.
        /// </summary>
        private readonly EntityComparer m_comparer = new ContactComparer();
        
        #endregion

        #region Constructor

        /// <summary>
        /// Create a new instance.
        /// </summary>
        public ctrlContactPanel(IMultiPanel parent): base(parent) {
        }
        #endregion

        #region Properties

        /// <summary>
        /// Get entity type of this panel
        /// </summary>
        public override EntityType PanelEntityType {
            // _GetDropEffect compares a dragged entity's type with this value when nothing is
            // under the cursor, so only contacts can be dropped onto empty space in this panel.
            get { return EntityType.Contact; }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Get entity comparer of this panel.
        /// </summary>
        /// <returns>Returns comparer or NULL.</returns>
        public override EntityComparer _GetEntityComparer() {
            // Although the summary allows NULL, this override always returns the instance built in
            // the field initializer.
            return m_comparer;
        }

        /// <summary>
        /// Create Bind Item.
        /// </summary>
        public override IListViewBindItem _NewBindItem() {
            // Returns a new bind item on every call; no instance is cached or reused.
            return new ContactBindItem();
        }

        /// <summary>
        /// Get the menus of this entity panel.
        /// </summary>
        /// <param name="parentEntity">Parent entity item</param>
        /// <param name="parentRelation">Top right filter</param>
        /// <param name="selectedItems">Selcted items</param>
        /// <returns>Created menus</returns>
        protected override PanelMenus _GetPanelMenus(IEntityItem parentEntity, EntityRelationType parentRelation, IEntityItem[] selectedItems) {
            // The flags are built in three stages: feature switches and selection counts first,
            // then History-under-project rules, then per-tab project permissions. The later stages
            // only clear flags with &= or &&, never set them, so each stage can only remove
            // commands.
            PanelMenus menus = new PanelMenus();
            menus.NewEmail=Global.Global.IsEnabled(ClientFeatureType.Email);
            menus.NewAppointment=Global.Global.IsEnabled(ClientFeatureType.AppointmentCalendar);
            menus.NewNote=Global.Global.IsEnabled(ClientFeatureType.Note);
            menus.NewOpportunity = true;
            // Either recording feature enables the command; both need not be licensed.
            menus.NewRecording = Global.Global.IsEnabled(ClientFeatureType.Recording) || Global.Global.IsEnabled(ClientFeatureType.RecordingCompliance);
            menus.NewFax=Global.Global.IsEnabled(ClientFeatureType.Fax);
            // Bulk email and merge letters need at least one selected contact. selectedItems is
            // read without a null check, so callers must pass an array, even an empty one.
            menus.NewBulkEmail=Global.Global.IsEnabled(ClientFeatureType.BulkEmail) && selectedItems.Length!=0;
            menus.NewLetter = Global.Global.IsEnabled(ClientFeatureType.MergeLetters) && selectedItems.Length != 0;
            menus.NewTask = true;

            // The Length==1 test short-circuits before selectedItems[0] is read, so an empty
            // selection cannot index out of range. Both Skype commands require the collaboration
            // account type to be enabled and a non-empty Skype value.
            menus.NewSkypeCall = Collaboration.instanceOf().getEnable(IMAccountType.Skyper) && selectedItems.Length==1 && !string.IsNullOrEmpty(selectedItems[0].Skype);
            menus.NewSkypeIM = Collaboration.instanceOf().getEnable(IMAccountType.Skyper) && selectedItems.Length==1 && !string.IsNullOrEmpty(selectedItems[0].Skype);

            // A desk-phone call needs the feature, an enabled line and exactly one contact; the
            // contact's own data is not checked.
            menus.NewPhoneCall=Global.Global.IsEnabled(ClientFeatureType.DeskPhone) && Global.Global.IfLineEnabled && selectedItems.Length==1;

            // Each social link needs exactly one selected contact whose matching field is
            // non-empty. The count test guards the [0] index, as it does for Skype.
            menus.Facebook = selectedItems.Length == 1 && !string.IsNullOrEmpty(selectedItems[0].Facebook);
            menus.Twitter = selectedItems.Length == 1 && !string.IsNullOrEmpty(selectedItems[0].Twitter);
            menus.LinkedIn = selectedItems.Length == 1 && !string.IsNullOrEmpty(selectedItems[0].LinkedIn);
            menus.GooglePlus = selectedItems.Length == 1 && !string.IsNullOrEmpty(selectedItems[0].GooglePlus);

            // Worked cases: one contact with a null or empty PostAddress gives false, two or more
            // contacts give true whatever their addresses, and zero gives false. All cases also
            // need the map feature.
            menus.ShowMap=Global.Global.IsEnabled(ClientFeatureType.MapLocation) && ((selectedItems.Length==1 && selectedItems[0].PostAddress!=null && !string.IsNullOrEmpty(selectedItems[0].PostAddress.ToString())) || selectedItems.Length>1);
            menus.ShowSummary=Global.Global.IsEnabled(ClientFeatureType.Summary) && selectedItems.Length==1;

            // Bulk-email analytics, status editing and percent-complete editing are fixed off for
            // contacts, whatever is selected.
            menus.BulkEmailAnalytics=false;

            menus.EnableDisable=selectedItems.Length!=0;

            menus.Add = true;
            menus.Edit = selectedItems.Length != 0;
            menus.EditStatus = false;
            menus.EditPercentComplete = false;

            // Delete needs a selection plus either the delete-entity permission or administrator
            // rights.
            menus.Delete = (selectedItems.Length != 0) && (Administration.Permissions[Permission.AllowDeleteEntity].IsAllowed || Global.Global.IsAdministrator);

            menus.Cut = selectedItems.Length != 0;
            menus.Copy = selectedItems.Length != 0;
            menus.CopyDetails = selectedItems.Length != 0;
            menus.CopyEmailAddress = selectedItems.Length != 0;
            // Paste is offered with zero or one selected contact and withdrawn once two or more
            // are selected.
            menus.Paste = selectedItems.Length <= 1;

            menus.PrintDetails = selectedItems.Length != 0;

            // Sharing is hidden in the History relation here and is cleared again further down
            // whenever the parent is a project.
            menus.ShareToProject = Global.Global.IsEnabled(ClientFeatureType.ShareToProject) && selectedItems.Length != 0 && parentRelation != EntityRelationType.History;
            
            // Reads the ParentEntity property rather than the parentEntity argument, and removes
            // Cut when that property is a note.
            if( ParentEntity != null && ParentEntity.EntityType == EntityType.Note )
                menus.Cut = false;

            // All three flags default to true, so outside a History relation under a project the
            // &= lines below leave every menu unchanged.
            bool ifModifyEntity = true;
            bool permittedEntity = true;
            bool permittedEntityCU = true;
            // Worked case: a non-author viewing a project that shares participants but does not
            // allow managing them gives ifModifyEntity=false, permittedEntity=true and
            // permittedEntityCU=false. New email, note and Edit stay enabled, while Add, Delete,
            // Cut, Copy and Paste are cleared.
            if( parentRelation == EntityRelationType.History && parentEntity != null && parentEntity.EntityType == EntityType.Project ) {
                // A direct cast, so any entity reporting EntityType.Project must be a ProjectItem,
                // or the cast throws.
                ProjectItem project = (ProjectItem)parentEntity;
                if( project.AuthorId != Global.Global.LoginUserId )
                    ifModifyEntity = false;
                if( !project.ShareProjectParticipants )
                    permittedEntity = false;
                if( !project.AllowManageParticipants )
                    permittedEntityCU = false;
            }
            // The creation, summary, edit and copy-address commands survive if any of the three
            // flags holds.
            menus.NewEmail &= ifModifyEntity || permittedEntity || permittedEntityCU;
            menus.NewAppointment &= ifModifyEntity || permittedEntity || permittedEntityCU;
            menus.NewNote &= ifModifyEntity || permittedEntity || permittedEntityCU;
            menus.NewRecording &= ifModifyEntity || permittedEntity || permittedEntityCU;
            menus.ShowSummary &= ifModifyEntity || permittedEntity || permittedEntityCU;
            menus.NewTask &= ifModifyEntity || permittedEntity || permittedEntityCU;
            // Add, Delete, Cut, Copy and Paste leave out permittedEntity, so shared participants
            // alone are not enough. Only the author, or a project that allows managing
            // participants, keeps them.
            menus.Add &= ifModifyEntity || permittedEntityCU;
            menus.Edit &= ifModifyEntity || permittedEntity || permittedEntityCU;
            menus.Delete &= ifModifyEntity || permittedEntityCU;
            menus.Cut &= ifModifyEntity || permittedEntityCU;
            menus.Copy &= ifModifyEntity || permittedEntityCU;
            menus.CopyEmailAddress &= ifModifyEntity || permittedEntity || permittedEntityCU;
            menus.Paste &= ifModifyEntity || permittedEntityCU;

            // Whenever the parent is a project, in any relation, a contact cannot be shared to
            // another project from here.
            bool allowShareToProject = true;
            if (parentEntity!=null && parentEntity.EntityType == EntityType.Project) {
                allowShareToProject = false;
            }
            menus.ShareToProject &= allowShareToProject;

            // This applies to every relation under a project, not only History. The author keeps
            // each creation command. Anyone else needs ShareProjectParticipants and the matching
            // tab in PermittedTabs. Fax, phone and Skype commands are not narrowed here.
            if (parentEntity != null && parentEntity.EntityType == EntityType.Project) {
                ProjectItem project = (ProjectItem)parentEntity;
                if (project != null) {
                    bool ifPermittedEmail = project.AuthorId == Global.Global.LoginUserId || (project.ShareProjectParticipants && project.PermittedTabs.IsAllowed(TabsEnum.Email));
                    menus.NewEmail = menus.NewEmail && ifPermittedEmail;

                    bool ifPermittedAppointment = project.AuthorId == Global.Global.LoginUserId || (project.ShareProjectParticipants && project.PermittedTabs.IsAllowed(TabsEnum.Appointment));
                    menus.NewAppointment = menus.NewAppointment && ifPermittedAppointment;

                    bool ifPermittedNote = project.AuthorId == Global.Global.LoginUserId || (project.ShareProjectParticipants && project.PermittedTabs.IsAllowed(TabsEnum.Note));
                    menus.NewNote = menus.NewNote && ifPermittedNote;

                    bool ifPermittedRecording = project.AuthorId == Global.Global.LoginUserId || (project.ShareProjectParticipants && project.PermittedTabs.IsAllowed(TabsEnum.Recording));
                    menus.NewRecording = menus.NewRecording && ifPermittedRecording;

                    // NewLetter is narrowed only here; the History block above does not touch it.
                    bool ifPermittedLetter = project.AuthorId == Global.Global.LoginUserId || (project.ShareProjectParticipants && project.PermittedTabs.IsAllowed(TabsEnum.Letter));
                    menus.NewLetter = menus.NewLetter && ifPermittedLetter;

                    bool ifPermittedTask = project.AuthorId == Global.Global.LoginUserId || (project.ShareProjectParticipants && project.PermittedTabs.IsAllowed(TabsEnum.Task));
                    menus.NewTask = menus.NewTask && ifPermittedTask;
                }
            }

            // The caller receives a new PanelMenus built on this call; nothing is cached between
            // selections.
            return menus;
        }

        /// <summary>
        /// Get child entity panel relations.
        /// </summary>
        /// <returns>Child panel relations</returns>
        protected override IDictionary<EntityType, IList<EntityRelationType>> _GetChildPanelRelations() {
            // Company and Employee panels relate to a contact through the Default relation, and
            // Project panels through History. _GetDropEffect refuses a dragged entity whose type
            // has no entry or an empty list in ChildPanelRelations.
            IDictionary<EntityType, IList<EntityRelationType>> relations = new Dictionary<EntityType, IList<EntityRelationType>>();

            relations[EntityType.Company] = new List<EntityRelationType>() {
                EntityRelationType.Default
            };
            relations[EntityType.Employee] = new List<EntityRelationType>() {
                EntityRelationType.Default
            };
            relations[EntityType.Project] = new List<EntityRelationType>() {
                EntityRelationType.History
            };

            return relations;
        }

        /// <summary>
        /// Default child entity type when click splitter button.
        /// Only used when this panel is the child.  
        /// </summary>
        public override EntityType ChildPanelDefaultEntityType { get { return EntityType.Employee; } }

        /// <summary>
        /// Default child relation type when click splitter button.
        /// Only used when this panel is the child.  
        /// </summary>
        public override EntityRelationType ChildPanelDefaultRelationType { get { return EntityRelationType.Default; } }

        /// <summary>
        /// Get panel content relation items.
        /// </summary>
        /// <param name="parentEntity">Parent entity item.</param>
        /// <param name="parentRelation">Top right filter.</param>
        /// <param name="selectedItems">Selcted items.</param>
        /// <returns>Relation items.</returns>
        protected override IList<ItemType> _GetPanelContentItems(IEntityItem parentEntity, EntityRelationType parentRelation, IEntityItem[] selectedItems) {
            // Relation tabs exist only for exactly one selected contact; zero or several selected
            // give an empty list.
            IList<ItemType> items = new List<ItemType>();
            if( selectedItems.Length != 1 )
                return items;
            // ifShareItems stays false unless the parent is a project. ifSystem and ifShareItems
            // are only read in the branch where the parent is not a project.
            bool ifSystem = selectedItems[0].IfSystem;
            bool ifShareItems = false;
            if( parentEntity != null && parentEntity.EntityType == EntityType.Project ) {
                ProjectItem project = (ProjectItem)parentEntity;
                ifShareItems = project.ShareItems;
            }

            // The comment tab is added first and is always present once one contact is selected.
            items.Add(ItemType.RelationComment);
            if( parentEntity != null && parentEntity.EntityType == EntityType.Project ) {
                ProjectItem project = (ProjectItem)parentEntity;

                // The project author gets each feature-enabled tab. Task, opportunity and document
                // tabs are added unconditionally, and fax and phone tabs are never offered under a
                // project.
                if( project.AuthorId == Global.Global.LoginUserId ) {
                    if( Global.Global.IsEnabled(ClientFeatureType.Email) ) items.Add(ItemType.RelationEmail);
                    if( Global.Global.IsEnabled(ClientFeatureType.Recording) || Global.Global.IsEnabled(ClientFeatureType.RecordingCompliance) ) items.Add(ItemType.RelationRecord);
                    if( Global.Global.IsEnabled(ClientFeatureType.AppointmentCalendar) ) items.Add(ItemType.RelationAppointment);
                    if( Global.Global.IsEnabled(ClientFeatureType.Note) ) items.Add(ItemType.RelationNote);

                    items.Add(ItemType.RelationTask);
                    items.Add(ItemType.RelationOpportunity);
                    items.Add(ItemType.RelationDocument);
                } else {
                    // Someone other than the author needs three things for each tab: the feature
                    // switch, the project sharing participants, and that tab allowed in
                    // PermittedTabs.
                    if( Global.Global.IsEnabled(ClientFeatureType.Email) && project.ShareProjectParticipants && project.PermittedTabs.IsAllowed(TabsEnum.Email)) items.Add(ItemType.RelationEmail);
                    if( (Global.Global.IsEnabled(ClientFeatureType.Recording) || Global.Global.IsEnabled(ClientFeatureType.RecordingCompliance)) && project.ShareProjectParticipants && project.PermittedTabs.IsAllowed(TabsEnum.Recording)) items.Add(ItemType.RelationRecord);
                    if( Global.Global.IsEnabled(ClientFeatureType.AppointmentCalendar) && project.ShareProjectParticipants && project.PermittedTabs.IsAllowed(TabsEnum.Appointment)) items.Add(ItemType.RelationAppointment);
                    if( Global.Global.IsEnabled(ClientFeatureType.Note) && project.ShareProjectParticipants && project.PermittedTabs.IsAllowed(TabsEnum.Note)) items.Add(ItemType.RelationNote);

                    if( project.ShareProjectParticipants && project.PermittedTabs.IsAllowed(TabsEnum.Task)) items.Add(ItemType.RelationTask);
                    if( project.ShareProjectParticipants && project.PermittedTabs.IsAllowed(TabsEnum.Opportunity)) items.Add(ItemType.RelationOpportunity);
                    if( project.ShareProjectParticipants && project.PermittedTabs.IsAllowed(TabsEnum.Document)) items.Add(ItemType.RelationDocument);
                }
            } else {
                // This branch runs when there is no parent or the parent is not a project. Tabs
                // are added in a fixed order, and that order is the order of the returned list.
                if( Global.Global.IsEnabled(ClientFeatureType.Email) ) items.Add(ItemType.RelationEmail);
                // In this branch ifShareItems keeps its false default. So the fax, phone-call and
                // desk-phone tabs appear only when parentRelation is not History.
                if( Global.Global.IsEnabled(ClientFeatureType.Fax) && (parentRelation!=EntityRelationType.History || (!ifSystem && ifShareItems) )) items.Add(ItemType.RelationFax);
                if( Global.Global.IsEnabled(ClientFeatureType.PhoneCall) && (parentRelation!=EntityRelationType.History || (!ifSystem && ifShareItems) )) items.Add(ItemType.RelationPhoneCall);
                if( Global.Global.IsEnabled(ClientFeatureType.Recording) || Global.Global.IsEnabled(ClientFeatureType.RecordingCompliance) ) items.Add(ItemType.RelationRecord);
                if( Global.Global.IsEnabled(ClientFeatureType.DeskPhone) && (parentRelation!=EntityRelationType.History || (!ifSystem && ifShareItems) )) items.Add(ItemType.RelationPhone);
                if( Global.Global.IsEnabled(ClientFeatureType.AppointmentCalendar) ) items.Add(ItemType.RelationAppointment);
                if( Global.Global.IsEnabled(ClientFeatureType.Note) ) items.Add(ItemType.RelationNote);

                items.Add(ItemType.RelationTask);
                items.Add(ItemType.RelationOpportunity);
                items.Add(ItemType.RelationDocument);
            }
            
            return items;
        }

        /// <summary>
        /// Determine drop effect.
        /// </summary>
        /// <param name="dropObj">Drop object, may be EntityDragItem class.</param>
        /// <param name="destItem">Target entity item.</param>
        /// <returns>DragDropEffects.Link or DragDropEffects.None</returns>
        protected override DragDropEffects _GetDropEffect(object dropObj, IEntityItem destItem) {
            // The type is matched exactly with GetType(), so a subclass of a listed drag type
            // falls through to None unless it is named itself.
            Type type = dropObj.GetType();
            if( type == typeof(EntityDragItem) ||
               type == typeof(EntityFromProjectDragItem) ||
               type == typeof(ProjectToEntityDragItem) ) {
                // The two project drag types are cast to EntityDragItem here, so at run time they
                // must be instances of that class or a subclass.
                EntityDragItem item = (EntityDragItem)dropObj;
                // With no target item, only a contact may be dropped. With a target, the dragged
                // type must have a non-empty relation list. For example, an employee dropped onto
                // a contact gets Link when Employee maps to at least one relation.
                if( destItem == null ) {
                    if( item.EntityType != PanelEntityType )
                        return DragDropEffects.None;
                } else if( !ChildPanelRelations.ContainsKey(item.EntityType) || ChildPanelRelations[item.EntityType].Count == 0 )
                    return DragDropEffects.None;
                return DragDropEffects.Link;
            } else if( type == typeof(NewEmailEventArgs[]) || type == typeof(EmailDragItem) ) {
                // Every non-entity drop is refused while the panel's ParentRelation property is
                // History, whichever contact is targeted.
                if (ParentRelation == EntityRelationType.History) return DragDropEffects.None;
                NewEmailEventArgs[] newEmails = dropObj as NewEmailEventArgs[];
                // The as-cast gives null for EmailDragItem, so those always get Link. For an
                // array, only the first element's IsKnown is checked, and the array must hold at
                // least one element.
                if( newEmails != null && newEmails[0].IsKnown && destItem == null )
                    return DragDropEffects.None;
                return DragDropEffects.Link;
            } else if( type == typeof(NewFaxEventArgs[]) || type == typeof(FaxDragItem) ) {
                if (ParentRelation == EntityRelationType.History) return DragDropEffects.None;
                // Fax, document, recording, calendar, note, scan, task and opportunity drops all
                // need a target contact and are refused on empty space.
                if( destItem != null )
                    return DragDropEffects.Link;
                return DragDropEffects.None;
            } else if( type == typeof(OleFileDragItem) || type == typeof(DepotItem[]) || type == typeof(DepotDocumentDragItem) ) {
                if (ParentRelation == EntityRelationType.History) return DragDropEffects.None;
                if( destItem != null )
                    return DragDropEffects.Link;
                return DragDropEffects.None;
            } else if( type == typeof(NewRecordingEventArgs[]) || type == typeof(RecordingDragItem) ) {
                if (ParentRelation == EntityRelationType.History) return DragDropEffects.None;
                if( destItem != null )
                    return DragDropEffects.Link;
                return DragDropEffects.None;
            } else if( type == typeof(NewPhoneEventArgs[]) || type == typeof(PhoneDragItem) ) {
                if (ParentRelation == EntityRelationType.History) return DragDropEffects.None;
                // Phone drops follow the email rule: a known first caller dropped on empty space
                // is refused, and anything else gets Link.
                NewPhoneEventArgs[] phones = dropObj as NewPhoneEventArgs[];
                if( phones != null && phones[0].IsKnown && destItem == null )
                    return DragDropEffects.None;
                return DragDropEffects.Link;
            } else if( type == typeof(NewCalendarEventArgs[]) || type == typeof(CalendarDragItem) ) {
                if (ParentRelation == EntityRelationType.History) return DragDropEffects.None;
                if( destItem != null )
                    return DragDropEffects.Link;
                return DragDropEffects.None;
            } else if( type == typeof(NewNoteEventArgs[]) || type == typeof(NoteDragItem) ) {
                if (ParentRelation == EntityRelationType.History) return DragDropEffects.None;
                if( destItem != null )
                    return DragDropEffects.Link;
                return DragDropEffects.None;
            } else if( type == typeof(NewScanEventArgs[]) ) {
                if (ParentRelation == EntityRelationType.History) return DragDropEffects.None;
                if( destItem != null )
                    return DragDropEffects.Link;
                return DragDropEffects.None;
            } else if( type == typeof(NewEventArgs<Task>[]) || type == typeof(TaskDragItem) ) {
                if (ParentRelation == EntityRelationType.History) return DragDropEffects.None;
                if( destItem != null )
                    return DragDropEffects.Link;
                return DragDropEffects.None;
            } else if( type == typeof(NewEventArgs<Opportunity>[]) || type == typeof(OpportunityDragItem) ) {
                if (ParentRelation == EntityRelationType.History) return DragDropEffects.None;
                if( destItem != null )
                    return DragDropEffects.Link;
                return DragDropEffects.None;
            }
            // Any type not listed above, including null-free unknown objects, gets None.
            return DragDropEffects.None;
        }

        /// <summary>
        /// Load entities from database.
        /// </summary>
        /// <param name="entityItem">Parent entity item.</param>
        /// <param name="relationType">Top right filter.</param>
        /// <returns>Loaded entity items.</returns>
        protected override IList<ContactItem> _LoadEntities(IEntityItem entityItem, EntityRelationType relationType) {
            // Both the parent entity and the relation filter are passed straight through, so a
            // null parent reaches ContactContactDB unchanged.
            return Shared.ContactDB.ContactsFromEntity(entityItem, relationType);
        }

        #endregion

        #region Base methods.

        /// <summary>
        /// Delete an item from database.
        /// </summary>
        /// <param name="entity">Entity item to delete.</param>
        public override void DeleteItem(IEntityItem entity) {
            // Deletes by the entity's Id alone, passing this panel along with it.
            Shared.ContactDB.Delete(this, entity.Id);
        }

        /// <summary>
        /// Enable or disable entities to this panel.
        /// </summary>
        /// <param name="entityType">Entity type</param>
        /// <param name="ids">Entity id to be enabled or disabled.</param>
        /// <param name="ifDisable">If disable</param>
        public override void EnableDisable(EntityType entityType, IList<Guid> ids, bool ifDisable) {
            // The id list and disable flag are forwarded as given, together with this panel, in a
            // single call.
            Shared.ContactDB.EnableDisable(this, ids, ifDisable);
        }

        #endregion
    }
}
