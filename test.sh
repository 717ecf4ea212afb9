#!/bin/bash
# Builds everything and runs the tests under Mono and Xvfb; ends with "N passed, N failed".
cd "$(dirname "$0")"
dotnet build OKSTRAWerkzeug.sln -nologo -v q || exit 1
runner="$(dotnet nuget locals global-packages -l | sed 's/^[^:]*: *//')/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
export MONO_IOMAP=all
# each run gets its own temp folder (program log) and the stand-in's default settings
export TMPDIR=$(mktemp -d)
rm -f ../TestResults.xml
# xdg-open stand-in first on PATH: files and URLs the programs open are recorded, not shown
export PATH="$PWD/stubs/xdg-open:$PATH"
cd bin
rm -f oklabi-einstellungen.ini
timeout 1800 xvfb-run -a mono "$runner" tests.dll -noshadow -parallel none -nologo -xml ../TestResults.xml
rc=$?
python3 - ../TestResults.xml <<'PY'
import sys, xml.etree.ElementTree as ET
try:
    a = ET.parse(sys.argv[1]).getroot().find('assembly')
    print(f"{int(a.get('passed'))} passed, {int(a.get('failed')) + int(a.get('errors', 0))} failed")
except Exception:
    print("0 passed, 1 failed")
PY
exit $rc
