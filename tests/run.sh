#!/bin/bash
# Installs what is missing, builds the solution and runs every test under Mono in an Xvfb display.
cd "$(dirname "$0")/.." || exit 1
missing=""
for package in mono-devel libgdiplus xvfb xauth; do
  dpkg -s "$package" >/dev/null 2>&1 || missing="$missing $package"
done
if [ -n "$missing" ]; then
  apt-get update && DEBIAN_FRONTEND=noninteractive apt-get install -y $missing || exit 1
fi
dotnet build Karvonite.sln || exit 1
packages=$(dotnet nuget locals global-packages --list | sed 's/^global-packages: *//')
results=$(mktemp)
xvfb-run -a timeout 1500 mono "$packages/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe" \
  tests/bin/Debug/net48/Karvonite.Tests.dll -noshadow -xml "$results"
code=$?
python3 - "$results" <<'PY' || exit 1
import sys, xml.etree.ElementTree as ET
try:
    runs = ET.parse(sys.argv[1]).getroot().findall("assembly")
except Exception:
    sys.exit("no results from the test runner")
total = lambda key: sum(int(a.get(key, 0)) for a in runs)
print("%d passed, %d failed" % (total("passed"), total("failed") + total("errors")))
PY
exit $code
