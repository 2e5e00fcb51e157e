/*
 * Tests of the birthday reminder. Each test starts the back end with a contact born today, loads
 * the modules, stops the module's own monitor and then runs a BirthdayMonitor's private checks
 * through reflection. A reminder counts as given when a FrmContactBirthday form is open. The
 * record file in the data folder is read back to check the last notification day, the retry count
 * and the error day. The tests share static state (Global.Global, ServerProvider.Server), so every
 * test first starts over in a fresh data folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Extensions.Logging.Abstractions;
using PELDEBEX.Client.Access.Proxy;
using PELDEBEX.Client.Entity;
using PELDEBEX.Client.Framework;
using PELDEBEX.Client.Framework.Main;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.Utils.DependencyInjection;
using PELDEBEX.Utils.Json;
using Xunit;
using static PELDEBEX.Client.Tests.TestEnvironment;

namespace PELDEBEX.Client.Tests
{
    public class BirthdayTests
    {
        /// <summary>
        /// A JSON fragment appended to a contact. Moving the year 30 back keeps today's month and
        /// day, and the stub's LoadAllByBirthday compares only those two.
        /// </summary>
        private static readonly string BornToday = $", Birthday:'{DateTime.Today.AddYears(-30):yyyy-MM-dd}'";

        [Fact]
        public void LoadedModuleShowsTodaysBirthdaysOnceAndRecordsTheDay()
        {
            // Only Ann is born today, so Ann is the only name the reminder list should hold.
            Start(Contact(1, "Ann", "Lee", BornToday), Contact(2, "Bob", "Day"));
            using (var frmMain = new FrmMain())
            {
                Global.Global.FrmMain = frmMain;
                frmMain.Show();
                Actions.LoadModules();
                // The module's monitor opens the form on its own schedule. Messages are therefore
                // pumped for up to 20 seconds until the form appears, so that the monitor can run
                // at all.
                var deadline = DateTime.Now.AddSeconds(20);
                while (!Application.OpenForms.OfType<FrmContactBirthday>().Any() && DateTime.Now < deadline)
                {
                    Application.DoEvents();
                }
                ((IMonitor)ApplicationDependencyInjection.ServiceProvider.GetService(typeof(IBirthdayMonitor))).Stop();
                var form = FrmContactBirthday.Instance;
                Assert.True(form.Visible);
                Assert.Equal(new[] { "Ann Lee" }, ((ListBox)form.Controls[0]).Items.Cast<object>().Select(item => item.ToString()));
                Assert.Equal(DateTime.Today, Record().LastNotificationDateTime.Date);
                form.Close();
            }
        }

        [Fact]
        public void NoReminderBeforeTheReminderTime()
        {
            Start(Contact(1, "Ann", "Lee", BornToday));
            // The config keys reminder times by user id. A time of one tick before midnight means
            // that any check run today comes too early, so no reminder is shown and no record file
            // is written.
            File.WriteAllText(Global.Global.DataFile("ContactBirthdayConfig.json"), $"{{BirthdaySetting:{{ReminderTimes:{{'{Me}':'23:59:59.9999999'}}}}}}");
            Assert.False(Reminded(Monitor()));
            Assert.False(File.Exists(Global.Global.BirthdayRecordFile));
        }

        [Fact]
        public void NoSecondReminderTheSameDayAlsoAfterARestart()
        {
            Start(Contact(1, "Ann", "Lee", BornToday));
            var monitor = Monitor();
            Assert.True(Reminded(monitor));
            // The same monitor checking again on the same day must stay silent. A new monitor that
            // reads the record from disk must also stay silent, which shows that the day survives
            // a restart.
            Assert.False(Reminded(monitor));
            Assert.False(Reminded(Monitor()));
        }

        [Fact]
        public void FailingServerIsRetriedThreeTimesThatDay()
        {
            Start(Contact(1, "Ann", "Lee", BornToday));
            var monitor = Monitor();
            var server = ServerProvider.Server;
            // With no server, each of the five checks fails. After the server is restored, the
            // sixth check still reminds of nothing, because the record then holds 4 retries dated
            // today.
            ServerProvider.Server = null;
            for (var i = 0; i < 5; i++)
            {
                Assert.False(Reminded(monitor));
            }
            ServerProvider.Server = server;
            Assert.False(Reminded(monitor));
            Assert.Equal(4, Record().RetryTimes);
            Assert.Equal(DateTime.Today, Record().ErrorDateTime.Date);
        }

        [Fact]
        public void OwnerSettingRemindsOfOwnContactsOnlyAndAllOfShared()
        {
            // The contact is shared, owned by Other and born today. With no config, no reminder is
            // given, since only own contacts count.
            var shared = Contact(1, "Ann", "Lee", BornToday + $", OwnerId:'{Other}', Shared:true");
            Start(shared);
            Assert.False(Reminded(Monitor()));
            // Starts again in a fresh data folder, so that nothing the first monitor stored
            // carries over. With NotificationType 'All', the same shared contact is then reminded
            // of.
            Start(shared);
            File.WriteAllText(Global.Global.DataFile("ContactBirthdayConfig.json"), "{BirthdaySetting:{NotificationType:'All'}}");
            Assert.True(Reminded(Monitor()));
        }

        [Fact]
        public void BrokenRecordFileIsReplacedByAFreshRecord()
        {
            Start(Contact(1, "Ann", "Lee", BornToday));
            // A record file that is not valid JSON must not stop the reminder, and it is
            // overwritten with today's record.
            File.WriteAllText(Global.Global.BirthdayRecordFile, "{broken");
            Assert.True(Reminded(Monitor()));
            Assert.Equal(DateTime.Today, Record().LastNotificationDateTime.Date);
        }

        // The birthday module loaded and its own monitor stopped, then a monitor of the test's whose checks the test runs.
        private static BirthdayMonitor Monitor()
        {
            // The modules load with no main form set. A main form is then shown for the reminder
            // forms before the test's own monitor is made.
            Global.Global.FrmMain = null;
            Actions.LoadModules();
            ((IMonitor)ApplicationDependencyInjection.ServiceProvider.GetService(typeof(IBirthdayMonitor))).Stop();
            Global.Global.FrmMain = new FrmMain();
            Global.Global.FrmMain.Show();
            var monitor = new BirthdayMonitor(NullLoggerFactory.Instance);
            // Reads the stored record into the monitor, so a monitor made later sees the day an
            // earlier one saved.
            Call(monitor, "GetBirthdayRecord");
            return monitor;
        }

        private static bool Reminded(BirthdayMonitor monitor)
        {
            // Closes reminder forms left by earlier checks, so that the result reflects this check
            // alone.
            foreach (var form in Application.OpenForms.OfType<FrmContactBirthday>().ToList())
            {
                form.Close();
            }
            Call(monitor, "CheckBirthdays");
            return Application.OpenForms.OfType<FrmContactBirthday>().Any();
        }

        private static BirthdayRecord Record() => JsonUtils.FromJson<BirthdayRecord>(File.ReadAllText(Global.Global.BirthdayRecordFile));
    }
}
