/*
 * Tests the uninstall custom action against a throwaway temp folder. The static constructor points
 * the public desktop at root/Desktop before any test touches CustomActions. The instance
 * constructor resets the folder so each test starts clean. Helpers create empty shortcut files and
 * a shortcut list in the data folder, which the actions read and then delete.
 */
using Microsoft.Deployment.WindowsInstaller;
using Newtonsoft.Json;
using System;
using System.IO;
using Xunit;

namespace SyveTec
{
    /// <summary>
    /// CustomActions computes its paths once per process, so all tests share one public desktop,
    /// and sit in one class so that they don't run in parallel.
    /// </summary>
    public class CustomActionsTests
    {
        /// <summary>
        /// A fresh GUID keeps this process's root apart from other runs; being static, all tests
        /// share it along with the patched desktop.
        /// </summary>
        private static readonly string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        private static readonly string dataFolder = Path.Combine(root, "Dravavik Edge Configurator");
        private static readonly string list = Path.Combine(dataFolder, "Desktop Shortcut List.json");

        static CustomActionsTests()
        {
            PublicDesktop.Use(Path.Combine(root, "Desktop"));
        }

        /// <summary>
        /// xUnit builds a new instance for every test, so this wipes whatever the previous test
        /// left and recreates only the data folder.
        /// </summary>
        public CustomActionsTests()
        {
            if (Directory.Exists(root))
            {
                Directory.Delete(root, true);
            }
            Directory.CreateDirectory(dataFolder);
        }

        /// <summary>
        /// Shortcuts are empty files: only their paths matter to the actions. For example,
        /// "Desktop/Cameras" gives root/Desktop/Cameras/Camera.lnk.
        /// </summary>
        private static string Shortcut(string folder)
        {
            string path = Path.Combine(root, folder, "Camera.lnk");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, "");
            return path;
        }

        private static void WriteList(params string[] locations)
        {
            // Writes comma-joined objects with no enclosing brackets. For example, ("a", "b")
            // gives {"ShortcutLocation":"a"},{"ShortcutLocation":"b"}, and no arguments give an
            // empty file.
            File.WriteAllText(list, string.Join(",", Array.ConvertAll(locations, l => "{\"ShortcutLocation\":" + JsonConvert.ToString(l) + "}")));
        }

        private static ActionResult Uninstall()
        {
            using (Session session = Session.FromHandle(new IntPtr(1), false))
            {
                return CustomActions.DeleteAllIpShortcut(session);
            }
        }

        [Fact]
        public void DeleteAllIpShortcut_DeletesListedShortcutsThenDataFolder()
        {
            string shortcut = Shortcut("Desktop");
            WriteList(shortcut);

            Assert.Equal(ActionResult.Success, Uninstall());
            Assert.False(File.Exists(shortcut));
            Assert.False(Directory.Exists(dataFolder));
        }

        [Fact]
        public void DeleteAllShortcut_KeepsList()
        {
            string first = Shortcut("Desktop"), second = Shortcut("Desktop/Cameras");
            WriteList(first, second);

            CustomActions.DeleteAllShortcut();
            Assert.False(File.Exists(first) || File.Exists(second));
            Assert.True(File.Exists(list));
        }

        [Fact]
        public void DeleteShorctDataFolder_RemovesFolderAndIgnoresAbsentOne()
        {
            WriteList();

            CustomActions.DeleteShorctDataFolder();
            // The second call finds no folder and must not throw.
            CustomActions.DeleteShorctDataFolder();
            Assert.False(Directory.Exists(dataFolder));
        }

        [Fact]
        public void DeleteAllShortcut_DeletesOnlyListedShortcutsUnderPublicDesktop()
        {
            // "Desktop2" shares the public desktop's name as a prefix but lies outside it.
            // "Unlisted" lies inside it but is not in the list.
            string sibling = Shortcut("Desktop2"), elsewhere = Shortcut("Other"), unlisted = Shortcut("Desktop/Unlisted"), listed = Shortcut("Desktop");
            // An empty entry is skipped and the rest still go.
            WriteList("", sibling, elsewhere, listed);

            CustomActions.DeleteAllShortcut();
            Assert.False(File.Exists(listed));
            Assert.True(File.Exists(sibling) && File.Exists(elsewhere) && File.Exists(unlisted));
        }

        [Fact]
        public void DeleteAllIpShortcut_WithBrokenOrNoList_DeletesNothingYetSucceeds()
        {
            string shortcut = Shortcut("Desktop");
            // The closing brace is missing, so the list cannot be parsed.
            File.WriteAllText(list, "{\"ShortcutLocation\":" + JsonConvert.ToString(shortcut));

            Assert.Equal(ActionResult.Success, Uninstall());
            Assert.False(Directory.Exists(dataFolder));
            // By now the data folder and its list are gone, so this run covers the no-list case.
            Assert.Equal(ActionResult.Success, Uninstall());
            Assert.True(File.Exists(shortcut));
        }
    }
}
