/*
 * Holds user settings persisted as JSON files in the data folder, plus enums and in-memory
 * permission state. ConfigFile.Read is the shared loader: it returns the deserialized file when it
 * exists and a default-constructed object otherwise, so a first run sees the property defaults.
 * DisplaySort keeps one static instance that LoadConfig swaps out, and its static accessors always
 * read the current one. ContactBirthdayConfig and Collaboration reread their file on every call.
 * Administration.Permissions is filled in memory only and is not written to disk here.
 */
using System;
using System.Collections.Generic;
using System.IO;
using PELDEBEX.Client.Framework.Business;
using PELDEBEX.ServerCluster.Common;
using PELDEBEX.ServerCluster.IM;
using PELDEBEX.Utils.Json;

namespace PELDEBEX.Client.Config
{
    public enum TextDisplayOptions
    {
        FirstLast, LastFirst
    }

    public enum SortOptions
    {
        Name, Date, LastActivity, MyPriority
    }

    internal static class ConfigFile
    {
        public static T Read<T>(string name) where T : new()
        {
            var path = Global.Global.DataFile(name);
            // A missing file is not an error, because new T() supplies the defaults. This is why T
            // needs a parameterless constructor.
            return File.Exists(path) ? JsonUtils.FromJson<T>(File.ReadAllText(path)) : new T();
        }
    }

    public class DisplaySort
    {
        private const string FileName = "DisplaySort.json";
        /// <summary>
        /// LoadConfig replaces this field. A reference obtained from InstanceOf before loading
        /// keeps pointing at the old defaults, while the static accessors see the loaded object.
        /// </summary>
        private static DisplaySort sInstance = new DisplaySort();

        /// <summary>
        /// By default only Contact has an entry. Looking up another EntityType through
        /// IfArrangeAtoZ or SortOptionsDic throws KeyNotFoundException unless the loaded file
        /// supplies that key.
        /// </summary>
        public Dictionary<EntityType, bool> ArrangeAtoZ { get; set; } = new Dictionary<EntityType, bool> { [EntityType.Contact] = true };

        public Dictionary<EntityType, SortOptions> Sort { get; set; } = new Dictionary<EntityType, SortOptions> { [EntityType.Contact] = SortOptions.Name };

        public bool DisplayFirstLast { get; set; } = true;

        public static Dictionary<EntityType, bool> IfArrangeAtoZ
        {
            get { return sInstance.ArrangeAtoZ; }
        }

        public static Dictionary<EntityType, SortOptions> SortOptionsDic
        {
            get { return sInstance.Sort; }
        }

        public static bool ContactIfDisplayFirstLast
        {
            get { return sInstance.DisplayFirstLast; }
            set { sInstance.DisplayFirstLast = value; }
        }

        public static DisplaySort InstanceOf()
        {
            return sInstance;
        }

        public static void LoadConfig()
        {
            // Replaces the whole instance, so changes made earlier through the static accessors
            // are discarded.
            sInstance = ConfigFile.Read<DisplaySort>(FileName);
        }

        public void SaveConfig()
        {
            // Writes this instance. It is the one the static accessors use only if it came from
            // InstanceOf.
            File.WriteAllText(Global.Global.DataFile(FileName), JsonUtils.ToJson(this));
        }
    }

    public class ContactBirthdayConfig
    {
        public BirthdaySetting BirthdaySetting { get; set; } = new BirthdaySetting();

        public static ContactBirthdayConfig InstanceOf()
        {
            // Reads the file on every call and returns a new object each time, so edits to the
            // result are not seen by later callers.
            return ConfigFile.Read<ContactBirthdayConfig>("ContactBirthdayConfig.json");
        }
    }

    public class BirthdaySetting
    {
        public enum NotificationUserType
        {
            Owner, All
        }

        public NotificationUserType NotificationType { get; set; }

        public Dictionary<Guid, TimeSpan> ReminderTimes { get; set; } = new Dictionary<Guid, TimeSpan>();
    }

    public class Collaboration
    {
        public List<IMAccountType> Enabled { get; set; } = new List<IMAccountType>();

        public static Collaboration instanceOf()
        {
            // Like ContactBirthdayConfig, this rereads the file on each call.
            return ConfigFile.Read<Collaboration>("Collaboration.json");
        }

        public bool getEnable(IMAccountType accountType)
        {
            // An account type counts as enabled only if it appears in the list. An empty or
            // missing file means none are enabled.
            return this.Enabled.Contains(accountType);
        }
    }

    public class PermissionSetting
    {
        public bool IsAllowed { get; set; }
    }

    public static class Administration
    {
        /// <summary>
        /// Program.Start fills this with one entry per Permission value. Before that, lookups find
        /// nothing.
        /// </summary>
        public static Dictionary<Permission, PermissionSetting> Permissions { get; } = new Dictionary<Permission, PermissionSetting>();
    }
}
