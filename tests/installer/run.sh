#!/usr/bin/env bash
# The setup custom action run in an installer host under Mono, on a HOME made for the run
# (Mono keeps its registry there and under MONO_REGISTRY_PATH). Checks Install, Uninstall, and an
# Install without TargetDir. Needs mono-devel and mono-csharp-shell (.ci/run installs them).
set -euo pipefail
cd "$(dirname "$0")/../.."
work=$(mktemp -d)
export HOME=$work/home MONO_REGISTRY_PATH=$work/machine-registry
unset XDG_CONFIG_HOME XDG_DATA_HOME
mkdir -p "$HOME" "$work/app"
touch "$work/app/FendaNor.exe"
dotnet build src/ServerInstallerCustomAction/ServerInstallerCustomAction.csproj --artifacts-path "$work/art" -v q -nologo >/dev/null
bin=$work/art/bin/ServerInstallerCustomAction/debug
# The host sits beside the custom action: late binding by ProgId looks there for the WScript.Shell stand-in.
mcs -r:System.Configuration.Install -out:"$bin/InstallUtilHost.exe" tests/installer/InstallUtilHost.cs
run() { (cd "$bin" && mono InstallUtilHost.exe "$@" ServerInstallerCustomAction.dll); }
log=$HOME/.config/SolnorixTech/Logs/Installer.log
lnk="$HOME/Desktop/ValnoRen Weld Analyser.lnk"
passed=0 failed=0
check() { if eval "$2"; then passed=$((passed+1)); else failed=$((failed+1)); echo "FAIL: $1"; fi; }
# keys: make the association keys (arg make, or other for extensions owned by another program) or count those left
keys() { KEYS=$1 csharp -e 'var cr = Microsoft.Win32.Registry.ClassesRoot; var cu = Microsoft.Win32.Registry.CurrentUser; var id = Environment.GetEnvironmentVariable("KEYS") == "other" ? "Other" : "Caldertech.FendaNor"; int left = 0; foreach (var e in new[]{".bin",".cvt",".czip",".dat",".old"}) { foreach (var k in new[]{ cr.OpenSubKey(e), cu.OpenSubKey("Software\\Classes\\" + e), cu.OpenSubKey("Software\\Classes\\Caldertech.FendaNor" + e) }) { if (k != null) left++; } if (Environment.GetEnvironmentVariable("KEYS") != "count") { cr.CreateSubKey(e).SetValue("", id + e); cu.CreateSubKey("Software\\Classes\\" + e).SetValue("", id + e); cu.CreateSubKey("Software\\Classes\\Caldertech.FendaNor" + e + "\\Shell\\Open\\Command").SetValue("", "FendaNor.exe \"%1\""); } } print(left);'; }
has_utf16() { python3 -c 'import sys; sys.exit(sys.argv[2].encode("utf-16-le") not in open(sys.argv[1], "rb").read())' "$1" "$2"; }

keys make >/dev/null
check "association keys made" '[ "$(keys count)" = 15 ]'
run /TargetDir="$work/app/"
check "install log lines" 'grep -q "\[INSTALL\] Install Started." "$log" && grep -q "installDir: $work/app\$" "$log" && grep -q "Putting shortcut completed." "$log" && grep -q "\[INSTALL\] Install Finished." "$log"'
check "shortcut to the target" '[ -f "$lnk" ] && has_utf16 "$lnk" "$work/app/FendaNor.exe"'
check "association keys removed by Install" '[ "$(keys count)" = 0 ]'

keys make >/dev/null
run /u
check "uninstall log lines" 'grep -q "Uninstall Started." "$log" && grep -q "Removing shortcut completed." "$log" && grep -q "Uninstall Finished." "$log"'
check "shortcut removed" '[ ! -e "$lnk" ]'
check "association keys removed by Uninstall" '[ "$(keys count)" = 0 ]'

keys other >/dev/null
: > "$log"
run
check "install without TargetDir logged and survived" 'grep -q "\[ERROR  \] Put shortcut on desktop failed." "$log" && grep -q "\[INSTALL\] Install Finished." "$log" && [ ! -e "$lnk" ]'
check "another program's extension keys kept by Install" '[ "$(keys count)" = 10 ]'

# Mono's own installutil loads the class too, but gives it no Context: the code logs that and survives.
: > "$log"
(cd "$bin" && mono /usr/lib/mono/4.5/installutil.exe ServerInstallerCustomAction.dll >/dev/null)
check "Mono installutil run logged and survived" 'grep -q "\[ERROR  \] Install failed." "$log"'

rm -rf "$work"
echo "installer: $passed passed, $failed failed"
[ "$failed" = 0 ]
