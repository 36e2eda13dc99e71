/*
 * Registers, checks and removes file-extension associations in the Windows registry, either
 * machine-wide under HKEY_CLASSES_ROOT or per user under HKEY_CURRENT_USER\Software\Classes.
 * GetRootKey picks the hive from the scope, and Associate and UnAssociate both end by calling
 * SHChangeNotify so the shell sees the registry change.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Win32;
using System.Windows.Forms;

namespace FendaNor.Common
{
    public static class FileAssociation
    {
        #region DLL Externs
        [DllImport("Kernel32.dll")] private static extern uint GetShortPathName(string lpszLongPath, [Out] StringBuilder lpszShortPath, uint cchBuffer);
        [DllImport("shell32.dll", CharSet = CharSet.Auto, SetLastError = true)] public static extern void SHChangeNotify(uint wEventId, uint uFlags, IntPtr dwItem1, IntPtr dwItem2);
        #endregion


        /// <summary>
        /// Any scope other than AllUsers opens the per-user classes key writable; OpenSubKey
        /// returns null if that key is absent, and UnAssociate skips its deletes in that case.
        /// </summary>
        public static RegistryKey GetRootKey(FmtAssociationScope scope)
        {
            if (scope == FmtAssociationScope.AllUsers)
                return Registry.ClassesRoot;
            else
                return Registry.CurrentUser.OpenSubKey(@"Software\Classes", true);
        }

        /// <summary>
        /// Writes the extension key's default value as progID, then, only for a non-empty progID,
        /// fills that progID key: its default value gets the description, DefaultIcon gets the
        /// quoted icon path, and Shell\Open\Command gets the executable's short path followed by a
        /// quoted %1 placeholder. The shell replaces %1 with the path of the file being opened.
        /// Null description, icon or application leaves that part unwritten.
        /// </summary>
        public static void Associate(FmtAssociationScope scope, string extension, string progID, string description, string icon, string application)
        {
            var classesRoot = GetRootKey(scope);
                var extensionInfo = classesRoot.CreateSubKey(extension);
                extensionInfo.SetValue("", progID);
                if (progID != null && progID.Length > 0)
                    using (var progIDInfo = classesRoot.CreateSubKey(progID))
                    {
                        if (description != null)
                            progIDInfo.SetValue("", description);
                        if (icon != null)
                            progIDInfo.CreateSubKey("DefaultIcon").SetValue("", "\"" + icon + "\"");
                        if (application != null)
                            progIDInfo.CreateSubKey(@"Shell\Open\Command").SetValue("", ToShortPathName(application) + " \"%1\"");
                    }

            SHChangeNotify(0x08000000, 0, IntPtr.Zero, IntPtr.Zero);
        }

        /// <summary>
        /// Returns true only when the extension key exists and its default value starts with
        /// baseProgID; for example, a stored value "App.Weld.2" matches a baseProgID of "App.Weld".
        /// A missing key, or a null, empty or whitespace value, gives false.
        /// </summary>
        public static bool IsAssociated(FmtAssociationScope scope, string extension, string baseProgID)
        {
            var classesRoot = GetRootKey(scope);
            var extensionInfo = classesRoot.OpenSubKey(extension, false);
            if (extensionInfo == null)
                return false;
            var value = (string)extensionInfo.GetValue("");
            if (string.IsNullOrWhiteSpace(value))
                return false;

            return value.StartsWith(baseProgID);
        }

        public static void UnAssociate(FmtAssociationScope scope, string extension, string progID)
        {
            using (var classesRoot = GetRootKey(scope))
                if (classesRoot != null)
                {
                    // Passing false makes DeleteSubKeyTree ignore keys that do not exist, so
                    // removing a partly registered or already removed association does not throw.
                    classesRoot.DeleteSubKeyTree(progID, false);
                    classesRoot.DeleteSubKeyTree(extension, false);
                }

            SHChangeNotify(0x08000000, 0, IntPtr.Zero, IntPtr.Zero);
        }

        /// <summary>
        /// Fills a 1000-character buffer with the short form of the path through GetShortPathName
        /// and returns whatever the buffer holds.
        /// </summary>
        private static string ToShortPathName(string longName)
        {
            var s = new StringBuilder(1000);
            var iSize = (uint)s.Capacity;
            GetShortPathName(longName, s, iSize);
            return s.ToString();
        }
    }
}
