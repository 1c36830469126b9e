using Microsoft.Deployment.WindowsInstaller;
using System;

namespace SyveTec
{
    /// <summary>
    /// Stands in for Windows Installer: calls the uninstall custom action as the installer would.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            PublicDesktop.Use(args[0]);
            // Nothing in the action reads the session, so a handle with no live installer behind it will do.
            using (Session session = Session.FromHandle(new IntPtr(1), false))
            {
                Console.WriteLine(CustomActions.DeleteAllIpShortcut(session));
            }
        }
    }
}
