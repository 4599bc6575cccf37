#!/usr/bin/env bash
# Runs RegKey against a temporary Mono machine store.
set -u
dotnet build -o out -v q -nologo || exit 1
export MONO_REGISTRY_PATH=$(mktemp -d)
trap 'rm -rf "$MONO_REGISTRY_PATH"' EXIT
software=$MONO_REGISTRY_PATH/LocalMachine/software
vendor=$software/mellador
pass=0 fail=0

# Takes a name, a check, and the keys to lay under the vendor key in an empty store.
run_case()
{
    rm -rf "$software"
    mkdir -p "$software"
    for key in "${@:3}"; do mkdir -p "$vendor/$key"; done
    if mono out/RegKey.exe && eval "$2"; then pass=$((pass + 1)); else fail=$((fail + 1)); echo "FAIL: $1"; fi
}

run_case "only another product's key stays" '[ "$(ls "$vendor")" = other ]' \
    spmstoragemodule/a "storage provisioning manager/b" other
run_case "an emptied vendor key goes" '[ ! -e "$vendor" ]' spmstoragemodule/a
run_case "no vendor key: nothing is made" '[ -z "$(ls "$software")" ]'
echo "$pass passed, $fail failed"
[ "$fail" = 0 ]
