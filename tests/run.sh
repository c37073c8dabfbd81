#!/usr/bin/env bash
# Runs the built watchdog under Mono as a user does, with a fresh data folder a case,
# reads its log and settings file, and ends every process it started by its PID.
set -u
bin=$(dirname "$0")/../src/bin/Debug/net48
passed=0 failed=0

check() {
    if eval "$2"; then passed=$((passed + 1)); else failed=$((failed + 1)); echo "FAILED: $1"; fi
}

# Starts the watchdog found in $1 with dynamic wallpaper set to $2 (no settings file when empty).
start() {
    export XDG_DATA_HOME=$(mktemp -d)
    data=$XDG_DATA_HOME/IXVEVO/DynamicWallpaper log=$data/Watchdog.log
    mkdir -p "$data"
    [ -z "$2" ] || echo "<DynamicWallpaperAppData><IsDynamicWallpaperOn>$2</IsDynamicWallpaperOn></DynamicWallpaperAppData>" > "$data/AppData.xml"
    mono "$1/IXVEVO.DynamicWallpaperWatchdog.exe" & watchdog=$!
}

# Waits up to 20 s for the log to hold $1 lines that match $2.
logged() {
    for _ in $(seq 100); do [ "$(cat "$log" 2>/dev/null | grep -c "$2")" -ge "$1" ] && return; sleep 0.2; done; false
}

exited() {
    for _ in $(seq 100); do kill -0 $watchdog 2>/dev/null || return 0; sleep 0.2; done; false
}

pids() { grep -o 'PID=[0-9]*' "$log" | cut -d= -f2 | sed -n "$1"; }

stop() { kill $watchdog $(pids p) 2>/dev/null; }

start "$bin" true
check "a. starts the background program" 'logged 1 Started && kill -0 $(pids 1p)'
check "a. starts it again once killed" 'kill $(pids 1p) && logged 2 Started'
check "b. stops after a second kill within 15 s" 'kill $(pids 2p) && logged 1 "excessive restarts" && exited'
check "b. turns dynamic wallpaper off" 'grep -q ">false<" "$data/AppData.xml"'
stop

dir=$(mktemp -d)
cp "$bin/IXVEVO.DynamicWallpaperWatchdog.exe" "$dir"
start "$dir" true
check "c. logs the missing background program and exits" 'logged 1 "ERROR: .* not found" && exited'
stop

start "$bin" ""
check "d. starts nothing with dynamic wallpaper off, and exits" 'exited && ! grep -q Started "$log"'
stop

echo "$passed passed, $failed failed"
[ $failed -eq 0 ]
