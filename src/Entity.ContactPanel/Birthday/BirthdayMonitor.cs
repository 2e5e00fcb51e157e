/*
 * Runs a background thread that checks once a minute whether today's birthday notification is due.
 * When contacts with birthdays are found, it raises the birthday action on the main form's UI
 * thread. A BirthdayRecord, read from and written to a JSON file, holds the last successful check
 * date, the last error date and a retry count, so a successful check runs at most once per day,
 * even across restarts. Start loads that record before launching the thread, and Stop aborts the
 * thread, which MonitorLoop catches in order to exit.
 */
using System;
using System.IO;
using System.Threading;
using Microsoft.Extensions.Logging;
using PELDEBEX.Client.Access.Proxy;
using PELDEBEX.Client.Config;
using PELDEBEX.Client.Framework;
using PELDEBEX.Client.Framework.Business;
using PELDEBEX.Client.Global;
using PELDEBEX.Client.Icon;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.Utils.Common;
using static PELDEBEX.Client.Framework.Actions;
using PELDEBEX.Utils.Json;
using PELDEBEX.ServerCluster.Module;

namespace PELDEBEX.Client.Entity
{
    public class BirthdayMonitor : IBirthdayMonitor, IMonitor
    {
        private readonly Int32 mInterval;
        /// <summary>
        /// Number of failures allowed on one day before checks stop until the next day;
        /// ShouldNotify has the exact count.
        /// </summary>
        private readonly Int32 mMaxRetryTimes;
        private readonly ILogger<BirthdayMonitor> mLogger;

        private BirthdayRecord mBirthdayRecord;
        private Thread mThreadMonitor;
        public BirthdayMonitor(ILoggerFactory loggerFactory)
        {
            this.mInterval = 60000;// 1 Minutes
            this.mMaxRetryTimes = 3;
            this.mLogger = loggerFactory.CreateLogger<BirthdayMonitor>();
        }

        #region Start
        public void Start()
        {
            // Stopping first means a second Start call replaces the running thread instead of
            // adding a second one.
            Stop();

            // Loaded before the thread starts because ShouldNotify reads the record on its first
            // pass; a record already in memory is reused rather than reread.
            this.mBirthdayRecord = this.GetBirthdayRecord();

            this.mThreadMonitor = new Thread(MonitorLoop)
            {
                Name = StringTable.ResourceStrings.GetString(94)
                , IsBackground = true,
            };
            this.mThreadMonitor.Start();

            this.mLogger.LogInformation(StringTable.ResourceStrings.GetString(130));
        }
        #endregion

        #region Stop
        public void Stop()
        {
            if (this.mThreadMonitor != null && this.mThreadMonitor.IsAlive)
            {
                try
                {
                    // Abort raises ThreadAbortException inside MonitorLoop, which resets it and
                    // breaks out of the loop; Join then waits for that exit.
                    this.mThreadMonitor.Abort();
                    this.mThreadMonitor.Join();
                }
                catch (Exception e)
                {
                    this.mLogger.LogError(e, StringTable.ResourceStrings.GetString(184));
                }
                finally
                {
                    this.mThreadMonitor = null;
                }
            }

            this.mLogger.LogInformation(StringTable.ResourceStrings.GetString(264));
        }
        #endregion

        private void MonitorLoop()
        {
            while (true)
            {
                try
                {
                    this.CheckBirthdays();
                    // The sleep sits inside the try, so an abort arriving mid-sleep is also caught
                    // below.
                    Thread.Sleep(this.mInterval);
                }
                catch (ThreadAbortException e)
                {
                    // Without ResetAbort the runtime rethrows the abort at the end of this catch
                    // block, so the break would never be reached.
                    Thread.ResetAbort();
                    this.mLogger.LogError(e, StringTable.ResourceStrings.GetString(318));
                    break;
                }
                catch (Exception e)
                {
                    this.mLogger.LogError(e, StringTable.ResourceStrings.GetString(372));
                    Thread.Sleep(this.mInterval);
                }
            }
        }

        private void CheckBirthdays()
        {
            var today = DateTime.Now;

            if (!this.ShouldNotify(today))
            {
                return;
            }

            try
            {
                var setting = ContactBirthdayConfig.InstanceOf().BirthdaySetting;

                var contacts = ServerProvider.Server.ContactDB.LoadAllByBirthday(Global.Global.LoginUserId, setting.NotificationType == BirthdaySetting.NotificationUserType.Owner);
                if (contacts.Count > 0)
                {
                    this.ExecuteBirthdayAction();
                }
            }
            catch (Exception e)
            {
                this.mLogger.LogError(e, StringTable.ResourceStrings.GetString(436));
                // A failed lookup stamps today as the error date and counts a retry, so
                // ShouldNotify can stop retrying after too many failures today.
                this.mBirthdayRecord.ErrorDateTime = today;
                this.mBirthdayRecord.RetryTimes++;
                this.SaveBirthdayRecord(this.mBirthdayRecord);
                return;
            }

            // Success is recorded even when no contact matched, so the lookup is not repeated for
            // the rest of the day.
            this.mBirthdayRecord.LastNotificationDateTime = today;
            this.mBirthdayRecord.RetryTimes = 0;
            this.SaveBirthdayRecord(this.mBirthdayRecord);
        }
        private void ExecuteBirthdayAction()
        {
            // Invoke runs the action synchronously on the main form's UI thread, because this
            // method is called from the monitor thread.
            Global.Global.FrmMain.Invoke(new System.Action(() =>
            {
                PerformAction(ContactActionList.CONTACTBIRTHDAY, StringTable.ResourceStrings.GetString(0), this, null);
            }));
        }

        private Boolean ShouldNotify(DateTime aDateTime)
        {
            if (Global.Global.FrmMain == null)
            {
                return false;
            }

            var setting = ContactBirthdayConfig.InstanceOf().BirthdaySetting;

            // Already notified today, so every later check is skipped until the date changes.
            if (this.mBirthdayRecord.LastNotificationDateTime.Date == aDateTime.Date)
            {
                return false;
            }

            if (aDateTime.Date == this.mBirthdayRecord.ErrorDateTime.Date)
            {
                // With the limit of 3, RetryTimes goes 0, 1, 2, 3 across failures and each of
                // these still passes; after the fourth failure it reaches 4 and checks stop for
                // the day.
                if (this.mBirthdayRecord.RetryTimes > this.mMaxRetryTimes)
                {
                    return false;
                }
            }
            else
            {
                // A new day clears the count in memory only; the file is updated at the next save.
                this.mBirthdayRecord.RetryTimes = 0;
            }

            if (!setting.ReminderTimes.TryGetValue(Global.Global.LoginUserId, out TimeSpan reminderTime))
            {
                // When the logged-in user has no reminder time, zero is used, so any time after
                // midnight qualifies.
                reminderTime = TimeSpan.Zero;
            }
            // Because the comparison is strict, a reminder time of 09:00 fires on the first check
            // after 09:00, not at exactly 09:00.
            if (aDateTime.TimeOfDay > reminderTime)
            {
                return true;
            }

            return false;
        }

        private BirthdayRecord GetBirthdayRecord()
        {
            if (this.mBirthdayRecord != null)
            {
                return this.mBirthdayRecord;
            }
            
            try
            {
                var filePath = this.BirthdayRecordFile();
                // A missing file, an unreadable file, or JSON that fails to parse all fall through
                // to a fresh record below.
                if (File.Exists(filePath))
                {
                    var json = File.ReadAllText(filePath);
                    this.mBirthdayRecord = JsonUtils.FromJson<BirthdayRecord>(json);
                }
            }
            catch (Exception e)
            {
                this.mLogger.LogError(e, StringTable.ResourceStrings.GetString(488));
            }

            if (this.mBirthdayRecord == null)
            {
                this.mBirthdayRecord = new BirthdayRecord();
            }
            return this.mBirthdayRecord;
        }

        private void SaveBirthdayRecord(BirthdayRecord aRecord)
        {
            try
            {
                var filePath = this.BirthdayRecordFile();

                // The old file is deleted before writing, and any failure is only logged, leaving
                // the in-memory record ahead of the file.
                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                }

                File.WriteAllText(filePath, JsonUtils.ToJson(aRecord));
            }
            catch (Exception e)
            {
                this.mLogger.LogError(e, StringTable.ResourceStrings.GetString(554));
            }
        }

        private String BirthdayRecordFile()
        {
            return Global.Global.BirthdayRecordFile;
        }
    }
}
