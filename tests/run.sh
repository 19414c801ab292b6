#!/usr/bin/env bash
# Builds GlobalizerCmd and runs the built program as a user does, with and without the
# Globalizer.exe stand-in beside it.
cd "$(dirname "$0")/.."
out=$(mktemp -d)
dotnet build src -o "$out" >"$out/build.log" || { cat "$out/build.log"; echo "0 passed, 1 failed"; exit 1; }
work=$(mktemp -d)
cd "$work"
touch "in put.txt"
passed=0
failed=0

# check NAME CODE TEXT ARGS...: the program exits with CODE and prints exactly TEXT, or holds
# TEXT where part=1 is set.
check() {
    local name=$1 code=$2 text=$3
    shift 3
    local got rc
    got=$("$out/GlobalizerCmd" "$@")
    rc=$?
    if [ "$rc" = "$code" ] && { [ "$got" = "$text" ] || { [ -n "$part" ] && [[ "$got" == *"$text"* ]]; }; }; then
        passed=$((passed + 1))
    else
        failed=$((failed + 1))
        echo "FAIL $name: exit $rc, output:"
        echo "$got"
    fi
}

part=1 check "no arguments" 1 "GlobalizerCmd <input file> [options]"
check "tool missing" 1 "Globalizer.exe was not found at $out/Globalizer.exe" "in put.txt"

cp "$OLDPWD/stubs/Globalizer.exe" "$out/"
check "build" 0 $'in put.txt\n/build\nd\\\n-v\nx y' "in put.txt" /BUILD 'd\' -v "x y"
check "tool's exit code" 2 $'none.txt\n/build\nInput file not found: none.txt' none.txt
check "help" 0 "/?" "/?" more

chmod -x "$out/Globalizer.exe"
part=1 check "failed start" 1 "System.ComponentModel.Win32Exception: An error occurred trying to start process" "in put.txt"

echo "$passed passed, $failed failed"
[ "$failed" = 0 ]
