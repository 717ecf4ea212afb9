#!/bin/bash
# Builds everything and runs the tests under Mono and Xvfb; ends with "N passed, N failed".
# Each test class runs in its own process: the program and the stand-in keep settings, the program
# log and registered message sinks per process, as a started program does.
cd "$(dirname "$0")"
dotnet build OKSTRAWerkzeug.sln -nologo -v q || exit 1
runner="$(dotnet nuget locals global-packages -l | sed 's/^[^:]*: *//')/xunit.runner.console/2.9.3/tools/net48"
# the runner is linked into bin and started there, so the program folder (Application.StartupPath) is bin,
# as for the programs (VersionInfo.txt, help page, OKSTRA-Profileditor.exe beside them)
ln -sf "$runner"/xunit.console.exe* "$runner"/xunit.runner.*.dll bin/
export MONO_IOMAP=all
# xdg-open stand-in first on PATH: files and URLs the programs open are recorded, not shown
export PATH="$PWD/stubs/xdg-open:$PATH"
rm -rf TestResults && mkdir TestResults
rc=0
for klasse in $(grep -ho "^\s*public class \w*" tests/*.cs | awk '{print $3}'); do
    # each run gets its own temp folder (program log) and the stand-in's default settings
    export TMPDIR=$(mktemp -d)
    (cd bin && rm -f oklabi-einstellungen.ini &&
     timeout 900 xvfb-run -a mono xunit.console.exe tests.dll -noshadow -parallel none -nologo \
        -class "OKSTRAWerkzeug.Tests.$klasse" -xml "../TestResults/$klasse.xml") || rc=1
done
python3 - TestResults/*.xml <<'PY'
import sys, xml.etree.ElementTree as ET
passed = failed = 0
for f in sys.argv[1:]:
    try:
        a = ET.parse(f).getroot().find('assembly')
        passed += int(a.get('passed')); failed += int(a.get('failed')) + int(a.get('errors', 0))
    except Exception:
        failed += 1
print(f"{passed} passed, {failed} failed")
PY
exit $rc
