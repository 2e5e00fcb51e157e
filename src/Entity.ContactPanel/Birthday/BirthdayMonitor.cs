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
        private readonly Int32 mIinterval;
        private readonly Int32 mImaxRetryTimes;
        private readonly ILogger<BirthdayMonitor> mLogger;

        private BirthdayRecord mDbirthdayRecordFile;
        private Thread mThreadMonitor;
        public BirthdayMonitor(ILoggerFactory loggerFactory)
        {
            this.mIinterval = 60000;// 1 Minutes
            this.mImaxRetryTimes = 3;
            this.mLogger = loggerFactory.CreateLogger<BirthdayMonitor>();
        }

        #region Start
        public void Start()
        {
            Stop();

            this.mDbirthdayRecordFile = this._getBirthdayRecord();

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
                    Thread.Sleep(this.mIinterval);
                }
                catch (ThreadAbortException e)
                {
                    Thread.ResetAbort();
                    this.mLogger.LogError(e, StringTable.ResourceStrings.GetString(318));
                    break;
                }
                catch (Exception e)
                {
                    this.mLogger.LogError(e, StringTable.ResourceStrings.GetString(372));
                    Thread.Sleep(this.mIinterval);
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
                this.mDbirthdayRecordFile.ErrorDateTime = today;
                this.mDbirthdayRecordFile.RetryTimes++;
                this.SaveBirthdayRecord(this.mDbirthdayRecordFile);
                return;
            }

            this.mDbirthdayRecordFile.LastNotificationDateTime = today;
            this.mDbirthdayRecordFile.RetryTimes = 0;
            this.SaveBirthdayRecord(this.mDbirthdayRecordFile);
        }
        private void ExecuteBirthdayAction()
        {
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

            if (this.mDbirthdayRecordFile.LastNotificationDateTime.Date == aDateTime.Date)
            {
                return false;
            }

            if (aDateTime.Date == this.mDbirthdayRecordFile.ErrorDateTime.Date)
            {
                if (this.mDbirthdayRecordFile.RetryTimes > this.mImaxRetryTimes)
                {
                    return false;
                }
            }
            else
            {
                this.mDbirthdayRecordFile.RetryTimes = 0;
            }

            if (!setting.ReminderTimes.TryGetValue(Global.Global.LoginUserId, out TimeSpan reminderTimes))
            {
                reminderTimes = TimeSpan.Zero;
            }
            if (aDateTime.TimeOfDay > reminderTimes)
            {
                return true;
            }

            return false;
        }

        private BirthdayRecord _getBirthdayRecord()
        {
            if (this.mDbirthdayRecordFile != null)
            {
                return this.mDbirthdayRecordFile;
            }
            
            try
            {
                var file_path = this.BirthdayRecordFile();
                if (File.Exists(file_path))
                {
                    var json = File.ReadAllText(file_path);
                    this.mDbirthdayRecordFile = JsonUtils.FromJson<BirthdayRecord>(json);
                }
            }
            catch (Exception e)
            {
                this.mLogger.LogError(e, StringTable.ResourceStrings.GetString(488));
            }

            if (this.mDbirthdayRecordFile == null)
            {
                this.mDbirthdayRecordFile = new BirthdayRecord();
            }
            return this.mDbirthdayRecordFile;
        }

        private void SaveBirthdayRecord(BirthdayRecord aRecord)
        {
            try
            {
                var file_path = this.BirthdayRecordFile();

                if (File.Exists(file_path))
                {
                    File.Delete(file_path);
                }

                File.WriteAllText(file_path, JsonUtils.ToJson(aRecord));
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
