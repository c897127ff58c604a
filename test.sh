#!/usr/bin/env bash
# Builds the solution and runs the xunit tests under Mono; the last line is "N passed, N failed".
set -uo pipefail
cd "$(dirname "$0")"
dotnet build BoostDesign.sln -nologo -v q -clp:ErrorsOnly || { echo "0 passed, 1 failed"; exit 1; }
# Mono has no WPF: build the run-time-only stand-ins (stubs/Wpf, never referenced at build time)
# and put them beside the test and host binaries so that every type of the add-in loads.
dotnet build stubs/Wpf/PresentationFramework/PresentationFramework.csproj -nologo -v q -clp:ErrorsOnly || { echo "0 passed, 1 failed"; exit 1; }
for dir in tests/BoostDesign.Tests/bin/Debug/net48 stubs/Host/bin/Debug/net48; do
    cp stubs/Wpf/PresentationFramework/bin/Debug/net48/{PresentationFramework,PresentationCore}.dll "$dir"/ || { echo "0 passed, 1 failed"; exit 1; }
done
runner=$(ls "${NUGET_PACKAGES:-$HOME/.nuget/packages}"/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
out=tests/BoostDesign.Tests/bin/Debug/net48
export MONO_IOMAP=all
rm -f "$out/results.xml"
xvfb-run -a mono "$runner" "$out/BoostDesign.Tests.dll" -xml "$out/results.xml" -noshadow
code=$?
python3 - "$out/results.xml" <<'PY'
import sys, xml.etree.ElementTree as ET
try:
    a = ET.parse(sys.argv[1]).getroot().find("assembly")
    print(f"{a.get('passed', '0')} passed, {int(a.get('failed', '0')) + int(a.get('errors', '0'))} failed")
except Exception:
    print("0 passed, 1 failed")
PY
exit $code
