// Stand-in for Windows' public desktop, which Linux lacks: a Harmony postfix makes
// Environment.GetFolderPath(CommonDesktopDirectory) answer the folder given to Use.
// Compiled into the tests and the example only, never into the custom action.
using HarmonyLib;
using System;

namespace SyveTec
{
    /// <summary>
    /// Points the public desktop at a folder of this machine's.
    /// </summary>
    public static class PublicDesktop
    {
        private static string folder;

        /// <summary>
        /// Makes the public desktop answer the given folder; call it before CustomActions is first compiled.
        /// </summary>
        public static void Use(string publicDesktopFolder)
        {
            folder = publicDesktopFolder;
            new Harmony("SyveTec.PublicDesktop").Patch(
                typeof(Environment).GetMethod("GetFolderPath", new[] { typeof(Environment.SpecialFolder), typeof(Environment.SpecialFolderOption) }),
                postfix: new HarmonyMethod(typeof(PublicDesktop), nameof(Postfix)));
        }

        private static void Postfix(Environment.SpecialFolder folder, ref string __result)
        {
            if (folder == Environment.SpecialFolder.CommonDesktopDirectory)
            {
                __result = PublicDesktop.folder;
            }
        }
    }
}
