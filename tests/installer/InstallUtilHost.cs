// Host for the setup custom action under Mono, doing what .NET Framework's installutil does: it
// creates each [RunInstaller(true)] Installer of the assembly with an InstallContext holding the
// /Name=value arguments, then runs Install and Commit, or Uninstall with /u. Mono's own installutil
// gives the installer no Context (so no /TargetDir=) and runs Install for /u as well.
// Usage: mono InstallUtilHost.exe [/u] [/Name=value ...] Assembly.dll
using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.Linq;
using System.Reflection;

static class InstallUtilHost
{
	static int Main(string[] args)
	{
		bool uninstall = args.Contains("/u");
		string assemblyPath = args.Last();
		// Parsed as .NET's InstallContext does (name=value, a bare name is "true"); Mono's keeps the
		// leading / and lowercases the values.
		var context = new InstallContext();
		foreach (string arg in args.Take(args.Length - 1).Where(a => a != "/u"))
		{
			string[] pair = arg.TrimStart('/', '-').Split(new[] { '=' }, 2);
			context.Parameters[pair[0]] = pair.Length > 1 ? pair[1] : "true";
		}

		foreach (Type type in Assembly.LoadFrom(assemblyPath).GetTypes())
		{
			var run = (RunInstallerAttribute)Attribute.GetCustomAttribute(type, typeof(RunInstallerAttribute));
			if (run == null || !run.RunInstaller || !typeof(Installer).IsAssignableFrom(type)) { continue; }

			var installer = (Installer)Activator.CreateInstance(type);
			installer.Context = context;
			var state = new Hashtable();
			if (uninstall) { installer.Uninstall(state); }
			else { installer.Install(state); installer.Commit(state); }
			Console.WriteLine("{0} {1}: done", uninstall ? "Uninstall" : "Install", type.FullName);
		}
		return 0;
	}
}
