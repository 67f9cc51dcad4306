#!/usr/bin/env bash
# Builds DLInstaller with its stand-ins (stubs/), then runs the tests or starts the program.
#   bash dlinstaller.sh test        build everything and run the tests
#   bash dlinstaller.sh [ARGS...]   build, then start DLInstaller.exe with ARGS (none: the window)
set -eu
root=$(cd "$(dirname "$0")" && pwd)
make -s -C "$root/stubs"
build=$(mktemp)
dotnet build -nologo "$root/DLInstaller.slnx" > "$build" || { cat "$build"; exit 1; }

# Mono maps the backslash paths of the code, finds the native stand-ins and the notepad stand-in.
export MONO_IOMAP=all
export LD_LIBRARY_PATH="$root/stubs/bin${LD_LIBRARY_PATH:+:$LD_LIBRARY_PATH}"
export PATH="$root/stubs:$PATH"
display=()
[ -n "${DISPLAY:-}" ] || display=(xvfb-run -a -s "-screen 0 1024x768x24")

if [ "${1:-}" = test ]; then
    # The tests get a registry and a temp folder of their own; they make their Windows folders.
    tmp=$(mktemp -d)
    export MONO_REGISTRY_PATH="$tmp/registry" TMPDIR="$tmp"
    exec "${display[@]}" dotnet test --no-build "$root/tests/DLInstaller.Tests"
fi
exec "${display[@]}" mono "$root/Zennefen/bin/Debug/net48/DLInstaller.exe" "$@"
