/*
 * Tests of the contact list. The panel is loaded from the stub server and its rows are read as
 * "text:imageIndex" strings. ContactBindItem is checked for its icon index and display text, and
 * ContactComparer for its order under each sort option, sort order and display option. Most of
 * these tests build the bind items and comparers directly, with no server.
 */
using System;
using System.Windows.Forms;
using PELDEBEX.Client.Config;
using PELDEBEX.Client.Entity;
using PELDEBEX.Client.Framework.Business;
using PELDEBEX.Client.Framework.Main;
using PELDEBEX.Client.Icon;
using Xunit;
using static PELDEBEX.Client.Tests.TestEnvironment;

namespace PELDEBEX.Client.Tests
{
    public class ContactListTests
    {
        [Fact]
        public void PanelShowsVisibleContactsSortedWithTextAndIcon()
        {
            // Zoe is Me's own contact. Anna is Other's, shared and purchased. Desk is a system
            // contact with only a last name. Hidden is Other's and not shared, so the stub's
            // visibility rule leaves it out of the panel.
            Start(Contact(1, "Zoe", "Adams"), Contact(2, "Anna", "Young", $", OwnerId:'{Other}', Shared:true, IsPurchased:true"),
                $"{{Id:'{Id(3)}', LastName:'Desk', IfSystem:true}}", Contact(4, "Hidden", "Person", $", OwnerId:'{Other}'"));
            var panel = new ctrlContactPanel(new FrmMain());
            panel.LoadEntities();
            // The icons follow the rule tested below: 6 for the system contact, 5 for a purchased
            // contact shared by someone else, and 0 for a plain own contact.
            Assert.Equal(new[] { "Desk:6", "Anna Young:5", "Zoe Adams:0" }, Rows(panel));
        }

        [Fact]
        public void HeaderClickReversesTheOrderAndTheNextStartKeepsIt()
        {
            var dataFile = Start(Contact(1, "Ann", "Zed"), Contact(2, "Bob", "Abe"));
            var panel = new ctrlContactPanel(new FrmMain());
            panel.LoadEntities();
            // A header click reverses the default order. By default Ann Zed comes before Bob Abe,
            // and after the click Bob Abe comes first.
            Call(panel, "ListView_ColumnClick", null, new ColumnClickEventArgs(0));
            Assert.Equal(new[] { "Bob Abe:0", "Ann Zed:0" }, Rows(panel));

            // Restarts the program on the same data file and folder. The new panel still shows the
            // reversed order, so the order is stored between starts.
            Program.Start(dataFile);
            panel = new ctrlContactPanel(new FrmMain());
            panel.LoadEntities();
            Assert.Equal(new[] { "Bob Abe:0", "Ann Zed:0" }, Rows(panel));
        }

        [Fact]
        public void BindItemIconFollowsSystemOwnerProhibitedAndPurchased()
        {
            // The icon depends on whether the owner is the login user, so the login user is set
            // directly without any server.
            Global.Global.LoginUserId = Me;
            // The order of precedence shown here is: system first, then Prohibited over
            // IsPurchased, and the owner decides between the shared and own variants.
            Assert.Equal(ControlIconList.ContactLocal, Icon(new ContactItem { IfSystem = true, OwnerId = Other }));
            Assert.Equal(ControlIconList.SharedContactProhibited, Icon(new ContactItem { OwnerId = Other, Prohibited = true, IsPurchased = true }));
            Assert.Equal(ControlIconList.SharedContactPurchased, Icon(new ContactItem { OwnerId = Other, IsPurchased = true }));
            Assert.Equal(ControlIconList.SharedContact, Icon(new ContactItem { OwnerId = Other }));
            Assert.Equal(ControlIconList.ContactProhibited, Icon(new ContactItem { OwnerId = Me, Prohibited = true, IsPurchased = true }));
            Assert.Equal(ControlIconList.ContactPurchased, Icon(new ContactItem { OwnerId = Me, IsPurchased = true }));
            Assert.Equal(ControlIconList.Contact, Icon(new ContactItem { OwnerId = Me }));
        }

        [Theory]
        [InlineData(TextDisplayOptions.FirstLast, " Ann ", "Lee ", "Ann Lee")]
        [InlineData(TextDisplayOptions.LastFirst, "Ann", "Lee", "Lee, Ann")]
        [InlineData(TextDisplayOptions.FirstLast, "Ann", "", "Ann")]
        [InlineData(TextDisplayOptions.LastFirst, null, "Lee", "Lee")]
        [InlineData(TextDisplayOptions.LastFirst, null, null, " ")]
        public void BindItemTextFollowsDisplayOptionWithFallbacks(TextDisplayOptions display, string first, string last, string text)
        {
            var comparer = new ContactComparer { DisplayOptions = display };
            // Examples: FirstLast trims " Ann " and "Lee " to "Ann Lee". An empty last name drops
            // the separator. LastFirst gives "Lee, Ann". A null first name leaves "Lee". Two null
            // names give a single space.
            Assert.Equal(text, new ContactBindItem { EntityItem = new ContactItem { FirstName = first, LastName = last }, EntityComparer = comparer }.Text);
        }

        [Fact]
        public void ComparerOrdersBySortOptionAndOrder()
        {
            var ann = Bind(new ContactItem { FirstName = "Ann", LastName = "Zed", DateAdded = new DateTime(2020, 1, 1), LastActivityTime = new DateTime(2025, 1, 1), Priority = 3 });
            var bob = Bind(new ContactItem { FirstName = "bob", LastName = "Abe", DateAdded = new DateTime(2021, 1, 1), LastActivityTime = new DateTime(2024, 1, 1), Priority = 1 });
            var comparer = new ContactComparer { SortOptions = SortOptions.Name, SortOrder = SortOrder.Ascending, DisplayOptions = TextDisplayOptions.FirstLast };
            // Traced: by Name with FirstLast, "Ann" sorts before "bob". With LastFirst, "Zed"
            // sorts after "Abe". Descending flips that. Under Descending, the newer DateAdded
            // (bob, 2021), the later activity (ann, 2025) and the higher priority (ann, 3) each
            // come first. Ascending by priority puts ann after bob.
            Assert.True(comparer.Compare(ann, bob) < 0);
            comparer.DisplayOptions = TextDisplayOptions.LastFirst;
            Assert.True(comparer.Compare(ann, bob) > 0);
            comparer.SortOrder = SortOrder.Descending;
            Assert.True(comparer.Compare(ann, bob) < 0);
            comparer.SortOptions = SortOptions.Date;
            Assert.True(comparer.Compare(ann, bob) > 0);
            comparer.SortOptions = SortOptions.LastActivity;
            Assert.True(comparer.Compare(ann, bob) < 0);
            comparer.SortOptions = SortOptions.MyPriority;
            Assert.True(comparer.Compare(ann, bob) < 0);
            comparer.SortOrder = SortOrder.Ascending;
            Assert.True(comparer.Compare(ann, bob) > 0);
        }

        [Fact]
        public void ComparerPutsNullFirstAndForeignItemsBefore()
        {
            var contact = Bind(new ContactItem());
            var foreign = new EntityBindItem<ContactItem> { EntityItem = new ContactItem() };
            var comparer = new ContactComparer();
            // A null item equals null and sorts before a contact. With an item that is not a
            // ContactBindItem, the comparer gives -1 whichever side that item is on.
            Assert.Equal(0, comparer.Compare(null, null));
            Assert.Equal(-1, comparer.Compare(null, contact));
            Assert.Equal(1, comparer.Compare(contact, null));
            Assert.Equal(-1, comparer.Compare(foreign, contact));
            Assert.Equal(-1, comparer.Compare(contact, foreign));
        }

        /// <summary>
        /// The bind item is made without a comparer, which is enough for ImageIndex.
        /// </summary>
        private static int Icon(ContactItem contact) => new ContactBindItem { EntityItem = contact }.ImageIndex;

        private static ContactBindItem Bind(ContactItem contact) => new ContactBindItem { EntityItem = contact };
    }
}
