/*
 * Shared helpers for the tests. Each test starts the program on its own data file in a new
 * temporary folder and builds contacts as JSON fragments. The helpers also call private methods
 * through reflection and read panel rows as "text:icon" strings. Parallel test runs are turned off
 * because the program keeps its state in static members.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PELDEBEX.Client.Tests
{
    internal static class TestEnvironment
    {
        public static readonly Guid Me = Id(100), Other = Id(200);

        /// <summary>
        /// Readable ids: the first four bytes hold n and the rest are zero, so Id(1) and Id(100)
        /// never collide.
        /// </summary>
        public static Guid Id(int n) => new Guid(n, 0, 0, new byte[8]);

        // Starts the program's back end over a data file of the test's own, in a new data folder.
        public static string Start(params string[] contacts)
        {
            Global.Global.DataFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            var dataFile = Global.Global.DataFile("data.json");
            // Me logs in and holds AllowDeleteEntity. Other exists only to own contacts that are
            // not Me's.
            File.WriteAllText(dataFile, $"{{LoginUserId:'{Me}', Users:[{{Id:'{Me}', Permissions:['AllowDeleteEntity']}}, {{Id:'{Other}'}}], Contacts:[{string.Join(",", contacts)}]}}");
            Program.Start(dataFile);
            return dataFile;
        }

        /// <summary>
        /// An extra fragment must begin with a comma, as BornToday does.
        /// </summary>
        public static string Contact(int id, string firstName, string lastName, string more = "") =>
            $"{{Id:'{Id(id)}', FirstName:'{firstName}', LastName:'{lastName}', OwnerId:'{Me}' {more}}}";

        /// <summary>
        /// Searches the type's instance methods and its base type's non-public ones, and takes the
        /// first method with the given name, so overloads are not told apart.
        /// </summary>
        public static object Call(object target, string method, params object[] args) =>
            target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Concat(target.GetType().BaseType.GetMethods(BindingFlags.Instance | BindingFlags.NonPublic))
                .First(m => m.Name == method).Invoke(target, args);

        /// <summary>
        /// Expects the panel's first control to be its ListView.
        /// </summary>
        public static string[] Rows(Control panel) =>
            ((ListView)panel.Controls[0]).Items.Cast<ListViewItem>().Select(row => row.Text + ":" + row.ImageIndex).ToArray();
    }
}
