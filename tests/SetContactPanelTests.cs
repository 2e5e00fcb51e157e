/*
 * Tests of the set-contact dialog. The load command fills a checked list with the user's contacts,
 * checks the ones passed as contact entities and fills the name boxes from the new contact. After
 * OK, the check command returns the checked contacts and the typed name. Tests that close the
 * dialog click its buttons from Shown handlers or a timer, so ShowDialog returns without a user.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PELDEBEX.Client.Entity;
using PELDEBEX.Client.Entity.ContactPanel;
using PELDEBEX.Client.Entity.EntityPanel;
using PELDEBEX.Client.Framework.Business;
using PELDEBEX.Client.Framework.Entity.EntityPanel.EventArgs;
using Xunit;
using static PELDEBEX.Client.Tests.TestEnvironment;

namespace PELDEBEX.Client.Tests
{
    public class SetContactPanelTests
    {
        [Fact]
        public void CallerGetsTheCheckedContactsAndTypedNamesBack()
        {
            // Laura is Other's shared contact, and the list shown is expected to leave her out.
            Start(Contact(1, "John", "Smith"), Contact(2, "Mary", "Jones"), Contact(3, "Laura", "Wilson", $", OwnerId:'{Other}', Shared:true"));
            using (var form = new FrmSetContactPanel())
            {
                // Id(1) is passed as a Company, so only Mary, passed as a Contact, is checked, and
                // only Id(2) comes back. The entity type counts as well as the id.
                var entities = new[] { new ServerCluster.Object.Entity { Id = Id(2), EntityType = EntityType.Contact }, new ServerCluster.Object.Entity { Id = Id(1), EntityType = EntityType.Company } };
                form.PerformAction(EntityCommandNames.LoadEntityContactPanel, this, new EntityContactPanelArgs(entities, new ContactItem { FirstName = "New", LastName = "Person" }));
                Assert.Equal(new[] { "John Smith", "Mary Jones" }, form.Controls.OfType<CtrlContactCheckedPanel>().Single().Controls.OfType<CheckedListBox>().Single().Items.Cast<object>().Select(item => item.ToString()));
                form.Shown += (sender, e) => ((Button)Find(form, "btnOK")).PerformClick();

                Assert.Equal(DialogResult.OK, form.ShowDialog());
                var result = (EntityContactPanelArgs)form.PerformAction(EntityPanelCommandNames.CheckContacts, this, EventArgs.Empty);
                Assert.Equal(new[] { Id(2) }, result.Entities.Select(entity => entity.Id));
                Assert.Equal("New Person", result.NewContact.ToString());
            }
        }

        [Fact]
        public void NoEntitiesAndEmptyNamesLeaveListAndBoxesAndCancelEmptiesBoxes()
        {
            Start(Contact(1, "John", "Smith"));
            using (var form = new FrmSetContactPanel())
            {
                Find(form, "tbFirstName").Text = "Kept";
                // Null entities check nothing, and a new contact with empty names leaves the typed
                // "Kept" in place.
                form.PerformAction(EntityCommandNames.LoadEntityContactPanel, this, new EntityContactPanelArgs(null, new ContactItem()));
                Assert.Empty(form.CheckedContacts);
                Assert.Equal("Kept", Find(form, "tbFirstName").Text);
                form.Shown += (sender, e) => ((Button)Find(form, "btnCancel")).PerformClick();

                Assert.Equal(DialogResult.Cancel, form.ShowDialog());
                // Cancel empties the name boxes, so the new contact prints as a single space, like
                // a contact with two null names.
                Assert.Equal(" ", form.NewContact.ToString());
            }
        }

        [Fact]
        public void OkWithAnExistingNameAsksBeforeClosing()
        {
            Start(Contact(1, "John", "Smith"));
            using (var form = new FrmSetContactPanel())
            {
                var questions = new List<string>();
                string selectedAfterNo = null;
                // A Windows Forms timer ticks on the UI thread, so it keeps running while the
                // modal message box has its own message loop.
                var timer = new Timer { Interval = 100 };
                Action clickOk = () => ((Button)Find(form, "btnOK")).PerformClick();
                timer.Tick += (sender, e) =>
                {
                    // The message box is found by its form type name, and its question is read
                    // from a private field.
                    var box = Application.OpenForms.Cast<Form>().FirstOrDefault(open => open.GetType().Name == "MessageBoxForm");
                    if (box != null)
                    {
                        questions.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(box));
                        // The first question is answered No, which keeps the dialog open. The
                        // second question is answered Yes, which lets OK close it.
                        box.Controls.OfType<Button>().First(button => button.Text == (questions.Count == 1 ? "No" : "Yes")).PerformClick();
                    }
                    else if (questions.Count == 1 && selectedAfterNo == null)
                    {
                        // After the No, the first name is expected to be selected in its box. OK
                        // is then queued again.
                        selectedAfterNo = ((TextBox)Find(form, "tbFirstName")).SelectedText;
                        // Clicking is queued with BeginInvoke because PerformClick opens a modal
                        // box and would otherwise block inside this handler.
                        form.BeginInvoke(clickOk);
                    }
                };
                form.Shown += (sender, e) =>
                {
                    Find(form, "tbFirstName").Text = "John";
                    Find(form, "tbLastName").Text = "Smith";
                    timer.Start();
                    form.BeginInvoke(clickOk);
                };

                Assert.Equal(DialogResult.OK, form.ShowDialog());
                timer.Stop();
                Assert.Equal("John", selectedAfterNo);
                Assert.Equal(Enumerable.Repeat("A contact named \"John Smith\" already exists. Do you want to overwrite it?", 2), questions);
            }
        }

        /// <summary>
        /// Searches nested controls too and requires exactly one match.
        /// </summary>
        private static Control Find(Form form, string name) => form.Controls.Find(name, true).Single();
    }
}
