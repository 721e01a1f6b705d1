#!/usr/bin/env bash
# Builds the suite with the dotnet SDK and runs it under Mono.
#   ./run.sh test          build, then run the tests
#   ./run.sh server        build, then run the licence server stand-in (port 5000)
#   ./run.sh licenseview   build, start the stand-in and LicenseView
#   ./run.sh example [silent]   build, start the stand-in and the CheckLicense example
set -euo pipefail
cd "$(dirname "$0")"
root=$PWD
out=$root/out
pf=$out/ProgramFiles
export MONO_IOMAP=all LD_LIBRARY_PATH="$root/stubs/winapi/bin${LD_LIBRARY_PATH:+:$LD_LIBRARY_PATH}"

build() {
    mkdir -p stubs/winapi/bin
    gcc -shared -fPIC -O2 -o stubs/winapi/bin/libkernel32.so stubs/winapi/winapi.c
    cp stubs/winapi/bin/libkernel32.so stubs/winapi/bin/libwininet.so
    dotnet build Security.sln -nologo -v q -clp:ErrorsOnly
    # Install layout: the library where CheckLicense loads it, the updater where the library starts it.
    mkdir -p "$pf/C.C.S/LicenseVerifierLibrary" "$pf/VELVORIX/LicenseTools"
    cp LicenseVerifierLibrary/bin/Debug/*.dll* "$pf/C.C.S/LicenseVerifierLibrary/"
    cp stubs/AutoUpdater/bin/Debug/AutoUpdater.exe "$pf/VELVORIX/LicenseTools/"
}

# Runs a program under Mono with ProgramFiles(x86) at the layout, under Xvfb when there is no display.
# Mono finds the dependencies of an assembly loaded from a backslash path only on MONO_PATH.
run() {
    local display=()
    [ -n "${DISPLAY:-}" ] || display=(xvfb-run -a -s "-screen 0 1280x1024x24")
    "${display[@]}" env "ProgramFiles(x86)=$pf" MONO_PATH="$pf/C.C.S/LicenseVerifierLibrary" mono "$@"
}

server() {
    mono stubs/LicenseServer/bin/Debug/LicenseServer.exe 5000 --updates "$out/updates" &
    trap 'kill $! 2>/dev/null' EXIT
    sleep 1
}

build
mkdir -p "$out/updates"
case "${1:-test}" in
test)
    xunit=$(find "$(dotnet nuget locals global-packages -l | sed 's/^[^:]*: //')" -path '*xunit.runner.console/2.9.3/tools/net48/xunit.console.exe')
    export HOME; HOME=$(mktemp -d)
    # Mono reads application settings from the entry assembly's config only, so the runner runs
    # beside the tests, in their domain, with their config.
    bin=tests/Security.Tests/bin/Debug
    cp "$(dirname "$xunit")"/xunit.* "$bin/"
    cp "$bin/Security.Tests.dll.config" "$bin/xunit.console.exe.config"
    status=0
    run "$bin/xunit.console.exe" "$bin/Security.Tests.dll" -noshadow -appdomains denied -xml "$out/tests.xml" || status=$?
    passed=$(grep -o 'passed="[0-9]*"' "$out/tests.xml" | head -1 | tr -dc 0-9)
    failed=$(grep -o 'failed="[0-9]*"' "$out/tests.xml" | head -1 | tr -dc 0-9)
    echo "$passed passed, $failed failed"
    exit $status ;;
server)
    exec mono stubs/LicenseServer/bin/Debug/LicenseServer.exe 5000 --updates "$out/updates" ;;
licenseview)
    server
    cp stubs/client.config LicenseView/bin/Debug/LicenseView.exe.config
    run LicenseView/bin/Debug/LicenseView.exe "${@:2}" ;;
example)
    server
    cp stubs/client.config examples/CheckLicenseExample/bin/Debug/CheckLicenseExample.exe.config
    run examples/CheckLicenseExample/bin/Debug/CheckLicenseExample.exe "${@:2}" ;;
esac
