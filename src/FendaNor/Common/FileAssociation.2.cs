using System;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Win32;

namespace FendaNor.Common
{
    /// <summary>
    /// Registers file types with the Windows shell, either for all users under ClassesRoot or for
    /// the current user under Software\Classes.
    /// </summary>
    public static class FileAssociation
    {
        /// <summary>
        /// Gets the root key for the given <paramref name="scope"/>.
        /// </summary>
        /// <param name="scope">The scope.</param>
        /// <returns></returns>
        public static RegistryKey GetRootKey(FmtAssociationScope scope)
        {
            // The per-user key is opened writable because Associate writes through the returned
            // key.
            return (scope == FmtAssociationScope.AllUsers)
                       ? Registry.ClassesRoot
                       : Registry.CurrentUser.OpenSubKey("Software\\Classes", true);
        }

        /// <summary>
        /// Associates the specified file extension.
        /// </summary>
        /// <param name="scope">The scope.</param>
        /// <param name="extension">The file extension.</param>
        /// <param name="progID">The prog ID.</param>
        /// <param name="description">The description.</param>
        /// <param name="icon">The icon.</param>
        /// <param name="application">The application.</param>
        public static void Associate(FmtAssociationScope scope, String extension, String progID, String description, String icon, String application)
        {
            RegistryKey root = GetRootKey(scope);
            // The extension's default value names the ProgID. With an empty or null ProgID, the
            // extension key is still written but no ProgID key is created.
            root.CreateSubKey(extension).SetValue("", progID);

            if (!String.IsNullOrEmpty(progID))
            {
                using (RegistryKey key = root.CreateSubKey(progID))
                {
                    if (description != null)
                        key.SetValue("", description);

                    if (icon != null)
                        key.CreateSubKey("DefaultIcon").SetValue("", "\"" + icon + "\"");

                    if (application != null)
                        key.CreateSubKey(@"Shell\Open\Command").SetValue("", ToShortPathName(application) + " \"%1\"");
                }
            }

            // Tell explorer the file association has been changed
            SHChangeNotify(0x08000000, 0x0000, IntPtr.Zero, IntPtr.Zero);
        }

        /// <summary>
        /// Gets a value indicating whether the specified extension is associated.
        /// </summary>
        /// <param name="scope">The scope.</param>
        /// <param name="extension">The extension.</param>
        /// <param name="baseProgID">The base prog ID.</param>
        /// <returns>
        ///   <c>true</c> if the specified extension is associated; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsAssociated(FmtAssociationScope scope, String extension, String baseProgID)
        {
            // A missing extension key means the extension is not associated.
            RegistryKey key = GetRootKey(scope).OpenSubKey(extension, false);
            if (key == null)
                return false;

            string s = (string)key.GetValue("");
            if (String.IsNullOrWhiteSpace(s))
                return false;

            // Prefix match, so any ProgID beginning with baseProgID counts. Example: "App.Weld.2"
            // matches a base of "App.Weld".
            return s.StartsWith(baseProgID);
        }

        /// <summary>
        /// Unassociates the specified extension.
        /// </summary>
        /// <param name="scope">The scope.</param>
        /// <param name="extension">The extension.</param>
        /// <param name="progID">The prog ID.</param>
        public static void UnAssociate(FmtAssociationScope scope, String extension, String progID)
        {
            using (RegistryKey root = GetRootKey(scope))
            {
                if (root != null)
                {
                    // Passing false means an already-absent ProgID or extension key is not an
                    // error.
                    root.DeleteSubKeyTree(progID, false);
                    root.DeleteSubKeyTree(extension, false);
                }
            }

            // Tell explorer the file association has been changed
            SHChangeNotify(0x08000000, 0x0000, IntPtr.Zero, IntPtr.Zero);
        }

        // Required to tell explorer when a filetype association has changed
        [DllImport("shell32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern void SHChangeNotify(uint wEventId, uint uFlags, IntPtr dwItem1, IntPtr dwItem2);

        [DllImport("Kernel32.dll")]
        private static extern uint GetShortPathName(string lpszLongPath,
            [Out] StringBuilder lpszShortPath, uint cchBuffer);

        // Return short path format of a file name
        private static string ToShortPathName(string longName)
        {
            // Buffer of 1000 characters, and that capacity is the size passed to the call.
            StringBuilder s = new StringBuilder(1000);
            uint iSize = (uint)s.Capacity;
            GetShortPathName(longName, s, iSize);
            return s.ToString();
        }
    }
}
