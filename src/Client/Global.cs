/*
 * Process-wide static state for the logged-in user and the main form, plus helpers that build
 * data-file paths and ask the server whether a feature is licensed.
 */
using System;
using System.IO;
using System.Windows.Forms;
using PELDEBEX.Client.Access.Proxy;
using PELDEBEX.ServerCluster.License;

namespace PELDEBEX.Client.Global
{
    public static class Global
    {
        public static Guid LoginUserId { get; set; }

        public static bool IsAdministrator { get; set; }

        public static bool IfLineEnabled { get; set; }

        public static Form FrmMain { get; set; }

        public static string DataFolder { get; set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "PELDEBEX");

        public static string BirthdayRecordFile
        {
            get { return DataFile("BirthdayRecord.json"); }
        }

        public static string DataFile(string name)
        {
            // Creating the folder on every call means callers can write to the returned path at
            // once. The call does nothing if the folder already exists.
            Directory.CreateDirectory(DataFolder);
            return Path.Combine(DataFolder, name);
        }

        public static bool IsEnabled(ClientFeatureType feature)
        {
            // Delegates to the server, so ServerProvider.Server must already be set.
            return ServerProvider.Server.IsLicensed(feature);
        }
    }
}
