// Stand-in for the Windows Script Host shell object "WScript.Shell" (a COM object; there is no COM
// under Mono). Late binding by ProgId finds this class, and its shortcut writes a real Windows
// shortcut (.lnk, the Shell Link binary format) holding the target, working folder, arguments,
// description and icon given to it.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace IWshRuntimeLibrary
{
    [ProgId("WScript.Shell")]
    public class WshShell
    {
        /// <summary>A shortcut to be written at this path; nothing is written before Save.</summary>
        public WshShortcut CreateShortcut(string PathLink)
        {
            return new WshShortcut(PathLink);
        }
    }

    public class WshShortcut
    {
        private const uint HAS_LINK_INFO = 0x02, HAS_NAME = 0x04, HAS_WORKING_DIR = 0x10, HAS_ARGUMENTS = 0x20, HAS_ICON_LOCATION = 0x40, IS_UNICODE = 0x80;

        internal WshShortcut(string fullName) { FullName = fullName; }

        public string FullName { get; }
        public string TargetPath { get; set; } = "";
        public string WorkingDirectory { get; set; } = "";
        public string Arguments { get; set; } = "";
        public string Description { get; set; } = "";
        /// <summary>"file,index", as WSH takes it; a plain file means index 0.</summary>
        public string IconLocation { get; set; } = "";

        /// <summary>Writes the shortcut file, over any file already at FullName.</summary>
        public void Save()
        {
            string iconFile = IconLocation ?? "";
            int iconIndex = 0;
            int comma = iconFile.LastIndexOf(',');
            if (comma >= 0 && Int32.TryParse(iconFile.Substring(comma + 1), out iconIndex)) { iconFile = iconFile.Substring(0, comma); }

            uint flags = IS_UNICODE;
            if (!String.IsNullOrEmpty(TargetPath)) { flags |= HAS_LINK_INFO; }
            if (!String.IsNullOrEmpty(Description)) { flags |= HAS_NAME; }
            if (!String.IsNullOrEmpty(WorkingDirectory)) { flags |= HAS_WORKING_DIR; }
            if (!String.IsNullOrEmpty(Arguments)) { flags |= HAS_ARGUMENTS; }
            if (!String.IsNullOrEmpty(iconFile)) { flags |= HAS_ICON_LOCATION; }

            var target = String.IsNullOrEmpty(TargetPath) ? null : new FileInfo(TargetPath);
            bool targetExists = target != null && target.Exists;

            using (var w = new BinaryWriter(File.Create(FullName)))
            {
                // ShellLinkHeader
                w.Write(0x4C);
                w.Write(new Guid("00021401-0000-0000-C000-000000000046").ToByteArray());
                w.Write(flags);
                w.Write(targetExists ? (uint)target.Attributes : 0x80u);
                w.Write(targetExists ? target.CreationTimeUtc.ToFileTimeUtc() : 0L);
                w.Write(targetExists ? target.LastAccessTimeUtc.ToFileTimeUtc() : 0L);
                w.Write(targetExists ? target.LastWriteTimeUtc.ToFileTimeUtc() : 0L);
                w.Write(targetExists ? (uint)target.Length : 0u);
                w.Write(iconIndex);
                w.Write(1); // SW_SHOWNORMAL
                w.Write((ushort)0); // no hot key
                w.Write((ushort)0); w.Write(0); w.Write(0);

                if ((flags & HAS_LINK_INFO) != 0) { WriteLinkInfo(w, TargetPath); }

                // StringData, in the order the format fixes
                if ((flags & HAS_NAME) != 0) { WriteCountedString(w, Description); }
                if ((flags & HAS_WORKING_DIR) != 0) { WriteCountedString(w, WorkingDirectory); }
                if ((flags & HAS_ARGUMENTS) != 0) { WriteCountedString(w, Arguments); }
                if ((flags & HAS_ICON_LOCATION) != 0) { WriteCountedString(w, iconFile); }

                w.Write(0); // TerminalBlock
            }
        }

        /// <summary>LinkInfo with a fixed-drive VolumeID and the target as local base path (ANSI and Unicode).</summary>
        private static void WriteLinkInfo(BinaryWriter w, string path)
        {
            byte[] volumeId = new byte[17];
            BitConverter.GetBytes(17).CopyTo(volumeId, 0);
            BitConverter.GetBytes(3).CopyTo(volumeId, 4); // DRIVE_FIXED
            BitConverter.GetBytes(0x10).CopyTo(volumeId, 12); // empty label at offset 16
            byte[] ansiPath = Encoding.ASCII.GetBytes(path + "\0");
            byte[] unicodePath = Encoding.Unicode.GetBytes(path + "\0");
            const int headerSize = 0x24;

            int volumeIdOffset = headerSize;
            int basePathOffset = volumeIdOffset + volumeId.Length;
            int suffixOffset = basePathOffset + ansiPath.Length;
            int unicodeBasePathOffset = suffixOffset + 1;
            int unicodeSuffixOffset = unicodeBasePathOffset + unicodePath.Length;
            int size = unicodeSuffixOffset + 2;

            w.Write(size);
            w.Write(headerSize);
            w.Write(1); // VolumeIDAndLocalBasePath
            w.Write(volumeIdOffset);
            w.Write(basePathOffset);
            w.Write(0); // no network location
            w.Write(suffixOffset);
            w.Write(unicodeBasePathOffset);
            w.Write(unicodeSuffixOffset);
            w.Write(volumeId);
            w.Write(ansiPath);
            w.Write((byte)0); // empty common path suffix
            w.Write(unicodePath);
            w.Write((ushort)0);
        }

        private static void WriteCountedString(BinaryWriter w, string value)
        {
            w.Write((ushort)value.Length);
            w.Write(Encoding.Unicode.GetBytes(value));
        }
    }
}
