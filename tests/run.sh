#!/usr/bin/env bash
# End-to-end tests: each case runs the built launcher under Mono in a fresh folder beside the stand-in.
set -u
cd "$(dirname "$0")/.."
dotnet build src -o bin >/dev/null && dotnet build stubs -o bin >/dev/null || { echo "build failed"; exit 1; }
passed=0 failed=0 root=$(mktemp -d)
trap 'rm -rf "$root"' EXIT
check() { if eval "$2"; then passed=$((passed + 1)); else failed=$((failed + 1)); echo "FAIL: $1: $2"; fi; }
setup() { dir=$(mktemp -d -p "$root"); cp bin/AutoUpdateUtil.exe bin/DataRecovery.exe "$dir"; }
launch() { out=$(cd "$dir" && MONO_IOMAP=all mono AutoUpdateUtil.exe 2>&1); rc=$?; }
started='[[ $out == *"DataRecovery.exe started"* ]]'

setup; touch "$dir/update"; echo old > "$dir/lib.dll"; echo new > "$dir/lib.dll.upd.pending"
mkdir "$dir/sub"; echo deep > "$dir/sub/notes.txt.upd.pending"
launch
check update '[[ $(cat "$dir/lib.dll") == new && $(cat "$dir/sub/notes.txt") == deep ]]'
check update '[[ -z $(find "$dir" -name "*.upd.pending") && ! -e $dir/update ]]'
check update "$started"

setup; echo new > "$dir/a.txt.upd.pending"
launch
check "no marker" '[[ $(cat "$dir/a.txt.upd.pending") == new && ! -e $dir/a.txt ]]'
check "no marker" "$started"

setup; touch "$dir/update"; mkdir "$dir/taken"; echo new > "$dir/taken.upd.pending"
launch
check "failed swap" '[[ -e $dir/update && $rc == 0 ]]'
check "failed swap" "$started"

echo "$passed passed, $failed failed"
((failed == 0))
