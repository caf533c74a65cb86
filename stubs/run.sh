#!/usr/bin/env bash
# Builds the program and the stand-ins of this folder, then starts the program with them on this
# Linux machine (under Xvfb where there is no display). Arguments go to the program:
#   bash stubs/run.sh             the user page
#   bash stubs/run.sh -engineer   with the engineering page
# HIDSP15_BUILD_ONLY=1 builds and stops; HIDSP15_SKIP_BUILD=1 starts what was built.
# The stand-in device is set by HIDSP15_STUB_DEVICE, HIDSP15_STUB_CORNERS, HIDSP15_STUB_TOUCH
# and HIDSP15_STUB_LOG (see win32/win32.c).
set -euo pipefail
root=$(cd "$(dirname "$0")/.." && pwd)
out="$root/src/bin/Debug/net48"
if [ "${HIDSP15_SKIP_BUILD:-}" != 1 ]; then
    dotnet build "$root/src/HIDSP15.csproj" -nologo -v q >&2
    gcc -shared -fPIC -O2 -o "$root/stubs/win32/libwin32stub.so" "$root/stubs/win32/win32.c" -lpthread
    for name in user32 setupapi hid kernel32; do
        ln -sf libwin32stub.so "$root/stubs/win32/lib$name.so"
    done
    mcs -target:library -nologo -out:"$out/System.Management.dll" "$root/stubs/System.Management/System.Management.cs"
fi
[ "${HIDSP15_BUILD_ONLY:-}" = 1 ] && exit 0
export LD_LIBRARY_PATH="$root/stubs/win32${LD_LIBRARY_PATH:+:$LD_LIBRARY_PATH}"
export MONO_PATH="$out"
# Windows always has a user culture; a bare Linux shell has none, so English stands in for it.
case "${LANG:-C}" in C | C.* | POSIX) export LANG=en_US.UTF-8 ;; esac
if [ -z "${DISPLAY:-}" ]; then
    exec xvfb-run -a -s "-screen 0 1920x1080x24" mono "$out/HIDSP15.exe" "$@"
fi
exec mono "$out/HIDSP15.exe" "$@"
