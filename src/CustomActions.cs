/*
 * Removes the desktop shortcuts listed in a JSON file during installer execution, then deletes the
 * folder that holds that file. The folder sits beside the public desktop folder, and each record
 * in the file names one shortcut path. Shortcuts are deleted before the folder because the folder
 * holds the list. Every failure is caught and ignored, so the action reports success regardless.
 */
using Microsoft.Deployment.WindowsInstaller;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;

namespace SyveTec
{
    public class CustomActions
    {
        // Variables.
        public static string jsonFileName = "Desktop Shortcut List.json";
        public static DirectoryInfo publicDesktopFolder = new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.CommonDesktopDirectory));
        /// <summary>
        /// The parent of the public desktop folder.
        /// </summary>
        public static string jsonFolderPath = publicDesktopFolder.Parent.FullName;
        public static string localAppDataFolderName = "Dravavik Edge Configurator";
        public static string commonPublicFolderPath = Path.Combine(jsonFolderPath, localAppDataFolderName);

        [CustomAction]
        public static ActionResult DeleteAllIpShortcut(Session session)
        {
            DeleteAllShortcut();
            DeleteShorctDataFolder();

            return ActionResult.Success;
        }

        public static void DeleteAllShortcut()
        {
            try
            {
                // Check shortcut file exist or not.
                if (File.Exists(Path.Combine(commonPublicFolderPath, jsonFileName)))
                {
                    using (StreamReader streamReader = new StreamReader(Path.Combine(commonPublicFolderPath, jsonFileName)))
                    {
                        // Brackets are added because the file stores comma-separated objects
                        // without an enclosing array, so an empty file yields an empty list.
                        List<JsonFileData> jsonFileDataList = JsonConvert.DeserializeObject<List<JsonFileData>>("[" + streamReader.ReadToEnd() + "]");
                        foreach (var jsonFileDataElement in jsonFileDataList)
                        {
                            // Delete shortcut.
                            if (IsInPublicDesktopFolder(jsonFileDataElement.ShortcutLocation) && File.Exists(jsonFileDataElement.ShortcutLocation))
                            {
                                // Each delete is guarded on its own so one locked or missing
                                // shortcut does not stop the rest.
                                try
                                {
                                    File.Delete(jsonFileDataElement.ShortcutLocation);
                                }
                                catch (Exception)
                                {
                                }
                            }
                        }
                        streamReader.Close();
                        streamReader.Dispose();
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private static bool IsInPublicDesktopFolder(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                return false;
            }
            // The trailing separator stops a sibling such as "Desktop2" from matching "Desktop" as
            // a prefix.
            string basePath = Path.GetFullPath(publicDesktopFolder.FullName).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            // Resolving ".." segments here makes a path that climbs out of the desktop folder fail
            // the prefix test.
            string fullPath = Path.GetFullPath(path);
            return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }

        // Delete data folder.
        public static void DeleteShorctDataFolder()
        {
            try
            {
                if (Directory.Exists(commonPublicFolderPath))
                {
                    // The recursive delete also removes the JSON list and anything else inside the
                    // folder.
                    Directory.Delete(commonPublicFolderPath, true);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
