/*
 * Tests of what the contact panel offers around a selection. Selecting a row fills the main form's
 * tab control with relation tabs. The context menu, built when it opens, sends Disable and Delete
 * to the stub server and reloads the rows. Private methods called through reflection decide which
 * menus, relation tabs and drop effects apply, given a parent project, a relation type and a drop
 * target.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using PELDEBEX.Client.Access.Proxy;
using PELDEBEX.Client.Entity;
using PELDEBEX.Client.Framework.Business;
using PELDEBEX.Client.Framework.Email.Action.DragItems;
using PELDEBEX.Client.Framework.Email.Action.EventArgs;
using PELDEBEX.Client.Framework.Entity.EntityPanel;
using PELDEBEX.Client.Framework.Entity.EntityPanel.Types;
using PELDEBEX.Client.Framework.Fax.Action.DragItems;
using PELDEBEX.Client.Framework.Main;
using PELDEBEX.Client.Framework.Main.BusinessPanel.DragItems;
using PELDEBEX.Client.Framework.Phone.Action.DragItems;
using PELDEBEX.Client.Icon;
using PELDEBEX.ServerCluster.Entity;
using Xunit;
using static PELDEBEX.Client.Tests.TestEnvironment;

namespace PELDEBEX.Client.Tests
{
    public class ContactPanelActionTests
    {
        [Fact]
        public void SelectionShowsTabsAndMenuDeletesAndDisablesThroughTheServer()
        {
            // Only John has a Facebook name, and John is the first row, so the menu expected for
            // him holds a Facebook item.
            Start(Contact(1, "John", "Smith", ", Facebook:'john'"), Contact(2, "Mary", "Jones"));
            var frmMain = new FrmMain();
            var panel = new ctrlContactPanel(frmMain);
            panel.LoadEntities();
            // The panel is put on a shown main form so that selecting a row reaches the form's tab
            // control.
            frmMain.AddPanel(panel);
            frmMain.Show();
            var listView = (ListView)panel.Controls[0];
            var menu = listView.ContextMenuStrip;

            listView.Items[0].Selected = true;
            Assert.Equal(new[] { "Comment", "Task", "Opportunity", "Document" }, frmMain.Controls.OfType<TabControl>().Single().TabPages.Cast<TabPage>().Select(tab => tab.Text));
            // Raises the menu's Opening through its protected OnOpening, as a right-click would,
            // before the items are read.
            Call(menu, "OnOpening", new CancelEventArgs());
            Assert.Equal(new[] { "NewOpportunity", "NewTask", "Facebook", "EnableDisable", "Add", "Edit", "Delete", "Cut", "Copy", "CopyDetails", "CopyEmailAddress", "Paste", "PrintDetails" },
                menu.Items.Cast<ToolStripItem>().Select(item => item.Name));
            ((ToolStripMenuItem)menu.Items["EnableDisable"]).DropDownItems["Disable"].PerformClick();
            // Disable is stored on the server's contact, and the reloaded row shows the prohibited
            // icon while Mary's row keeps icon 0.
            Assert.True(ServerProvider.Server.ContactDB.ContactFromContactId(Id(1)).Prohibited);
            Assert.Equal(new[] { "John Smith:" + ControlIconList.ContactProhibited, "Mary Jones:0" }, Rows(panel));

            listView.Items[0].Selected = true;
            // The menu is opened again so that it is built for the row now selected.
            Call(menu, "OnOpening", new CancelEventArgs());
            menu.Items["Delete"].PerformClick();
            // Delete removes the contact from the server, and the panel drops its row.
            Assert.Null(ServerProvider.Server.ContactDB.ContactFromContactId(Id(1)));
            Assert.Equal(new[] { "Mary Jones:0" }, Rows(panel));
        }

        [Fact]
        public void MenusUnderAProjectFollowAuthorSharingAndManaging()
        {
            Start();
            var panel = new ctrlContactPanel(new FrmMain());
            var selected = new IEntityItem[] { new ContactItem() };
            // Asks for the menus of one selected contact under the given project in the History
            // relation.
            PanelMenus Menus(ProjectItem project) => (PanelMenus)Call(panel, "_GetPanelMenus", project, EntityRelationType.History, selected);

            // Traced: when Me is the author, every edit menu is on but ShareToProject is off. When
            // another user is the author, none are on. A participant of a shared project with the
            // Task tab permitted may Edit and add a NewTask but not Add or Delete.
            // AllowManageParticipants gives Add and Delete but no NewTask.
            var menus = Menus(new ProjectItem { AuthorId = Me });
            Assert.True(menus.Add && menus.Edit && menus.Delete && menus.Paste && menus.NewTask);
            Assert.False(menus.ShareToProject);
            menus = Menus(new ProjectItem { AuthorId = Other });
            Assert.False(menus.Add || menus.Edit || menus.Delete || menus.Paste || menus.NewTask);
            menus = Menus(new ProjectItem { AuthorId = Other, ShareProjectParticipants = true, PermittedTabs = new PermittedTabs { Tabs = { TabsEnum.Task } } });
            Assert.True(menus.Edit && menus.NewTask);
            Assert.False(menus.Add || menus.Delete);
            menus = Menus(new ProjectItem { AuthorId = Other, AllowManageParticipants = true });
            Assert.True(menus.Add && menus.Delete);
            Assert.False(menus.NewTask);
        }

        [Fact]
        public void RelationTabsUnderAProjectFollowAuthorAndPermittedTabs()
        {
            Start();
            var panel = new ctrlContactPanel(new FrmMain());
            var selected = new IEntityItem[] { new ContactItem() };
            var author = new ProjectItem { AuthorId = Me };
            var participant = new ProjectItem { AuthorId = Other, ShareProjectParticipants = true, PermittedTabs = new PermittedTabs { Tabs = { TabsEnum.Task, TabsEnum.Document } } };

            string Tabs(ProjectItem project, IEntityItem[] selectedItems) =>
                string.Join(",", ((IList<ItemType>)Call(panel, "_GetPanelContentItems", project, EntityRelationType.Default, selectedItems)));

            // The author gets all four tabs. A participant permitted Task and Document keeps
            // Comment but loses Opportunity. With nothing selected, no tab is shown.
            Assert.Equal("RelationComment,RelationTask,RelationOpportunity,RelationDocument", Tabs(author, selected));
            Assert.Equal("RelationComment,RelationTask,RelationDocument", Tabs(participant, selected));
            Assert.Equal("", Tabs(author, new IEntityItem[0]));
        }

        [Fact]
        public void DropEffectFollowsDraggedTypeTargetAndRelation()
        {
            Start();
            var panel = new ctrlContactPanel(new FrmMain());
            var contact = new ContactItem();
            DragDropEffects Drop(object dropObj, IEntityItem target) => (DragDropEffects)Call(panel, "_GetDropEffect", dropObj, target);

            // The drag point lies far outside the list, so no row is under it.
            var dragOver = new DragEventArgs(new DataObject(new EntityDragItem { EntityType = EntityType.Contact }), 0, -1000, -1000, DragDropEffects.All, DragDropEffects.None);
            Call(panel, "ListView_DragOver", null, dragOver);
            Assert.Equal(DragDropEffects.Link, dragOver.Effect);
            // Traced: a company dragged onto no row is refused. A project dragged onto a contact
            // links, while a note does not. A known new email links only onto a contact. Email and
            // phone items link even with no target. A fax needs a contact.
            Assert.Equal(DragDropEffects.None, Drop(new EntityDragItem { EntityType = EntityType.Company }, null));
            Assert.Equal(DragDropEffects.Link, Drop(new ProjectToEntityDragItem { EntityType = EntityType.Project }, contact));
            Assert.Equal(DragDropEffects.None, Drop(new EntityDragItem { EntityType = EntityType.Note }, contact));
            Assert.Equal(DragDropEffects.None, Drop(new[] { new NewEmailEventArgs { IsKnown = true } }, null));
            Assert.Equal(DragDropEffects.Link, Drop(new[] { new NewEmailEventArgs { IsKnown = true } }, contact));
            Assert.Equal(DragDropEffects.Link, Drop(new EmailDragItem(), null));
            Assert.Equal(DragDropEffects.Link, Drop(new PhoneDragItem(), null));
            Assert.Equal(DragDropEffects.None, Drop(new FaxDragItem(), null));
            Assert.Equal(DragDropEffects.Link, Drop(new FaxDragItem(), contact));

            // In the History relation, a fax onto a contact is refused, while a project onto a
            // contact still links.
            panel.ParentRelation = EntityRelationType.History;
            Assert.Equal(DragDropEffects.None, Drop(new FaxDragItem(), contact));
            Assert.Equal(DragDropEffects.Link, Drop(new EntityDragItem { EntityType = EntityType.Project }, contact));
        }
    }
}
