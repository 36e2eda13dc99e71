using System;
using System.Data.SQLite;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace FendaNor.Model
{
    /// <summary>
    /// System.Data.SQLite loads the native library "e_sqlite3" and calls sqlite3_key for the
    /// Password= of the records database connection strings (WeldDb.open, ShellViewModel).
    /// That library comes here from SQLite3MC.PCLRaw.lib as "sqlite3mc" (SQLite with encryption,
    /// built for x86, x64 and Arm), so the name is pointed at it before the first connection.
    /// </summary>
    internal static class SQLiteNative
    {
        [ModuleInitializer]
        internal static void Init()
        {
            NativeLibrary.SetDllImportResolver(typeof(SQLiteConnection).Assembly, (name, assembly, path) =>
                name == "e_sqlite3" ? NativeLibrary.Load("sqlite3mc", assembly, path) : IntPtr.Zero);
        }
    }
}
