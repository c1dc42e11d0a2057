#!/usr/bin/env bash
# Builds every project and runs all tests under Mono inside Xvfb, then prints "N passed, N failed".
# The program's settings, cache, log, power and browser records go to a fresh temporary folder.
set -uo pipefail
cd "$(dirname "$0")/.."
dotnet build DordaVel.sln -nologo -v q || exit 1
gecici=$(mktemp -d)
export XDG_DATA_HOME=$gecici/veri XDG_CONFIG_HOME=$gecici/ayar WPC_KAYIT=$gecici/wpc.log TARAYICI_KAYDI=$gecici/tarayici.txt
export PATH="$PWD/stubs/tarayici:$PATH"
paketler=$(dotnet nuget locals global-packages -l | sed 's/^global-packages: //')
calistirici="$paketler/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe"
xvfb-run -a -s "-screen 0 1366x768x24" mono "$calistirici" tests/DordaVel.Tests/bin/Debug/net48/DordaVel.Tests.dll \
  -parallel none -noappdomain -xml "$gecici/sonuc.xml"
durum=$?
gecen=$(grep -o 'passed="[0-9]*"' "$gecici/sonuc.xml" | head -1 | tr -dc 0-9)
kalan=$(grep -o 'failed="[0-9]*"' "$gecici/sonuc.xml" | head -1 | tr -dc 0-9)
echo "${gecen:-0} passed, ${kalan:-0} failed"
exit $durum
