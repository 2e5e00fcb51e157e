/*
 * Starts the client. Start connects the stub server from a JSON data file, copies the current
 * user's id, admin flag and permissions into global state, loads display settings and builds
 * dependency injection. Main then builds the main window with a contact panel and runs the message
 * loop.
 */
using System;
using System.Windows.Forms;
using PELDEBEX.Client.Access.Proxy;
using PELDEBEX.Client.Config;
using PELDEBEX.Client.Entity;
using PELDEBEX.Client.Framework;
using PELDEBEX.Client.Framework.Main;
using PELDEBEX.ServerCluster.Common;
using PELDEBEX.Utils.DependencyInjection;

namespace PELDEBEX.Client
{
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            // The first command-line argument overrides the default data file path.
            Start(args.Length > 0 ? args[0] : "stubs/data.json");
            var frmMain = new FrmMain();
            Global.Global.FrmMain = frmMain;
            var contactPanel = new ctrlContactPanel(frmMain);
            // Loaded before the message loop starts and after Start has run
            // DisplaySort.LoadConfig.
            contactPanel.LoadEntities();
            frmMain.AddPanel(contactPanel);
            // Modules are created and initialized only once the window is first shown.
            frmMain.Shown += (sender, e) => Actions.LoadModules();
            Application.Run(frmMain);
        }

        public static void Start(string dataFile)
        {
            // Must come first, because CurrentUser below and every facade read
            // ServerProvider.Server.
            ServerProvider.Server = new Stubs.CrmServer(dataFile);
            var user = ServerProvider.Server.CurrentUser();
            Global.Global.LoginUserId = user.Id;
            Global.Global.IsAdministrator = user.IsAdministrator;
            foreach (Permission permission in Enum.GetValues(typeof(Permission)))
            {
                // Every Permission value gets an entry, allowed only if the user's list contains
                // it.
                Administration.Permissions[permission] = new PermissionSetting { IsAllowed = user.Permissions.Contains(permission) };
            }
            DisplaySort.LoadConfig();
            ApplicationDependencyInjection.Build();
        }
    }
}
