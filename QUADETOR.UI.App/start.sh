#!/usr/bin/env bash
# Starts the driver's log app (QUADETOR.UI.App) as a user would: a display (Xvfb, unless DISPLAY is set) with a window
# manager, the web-service stand-in (stubs/services) on 127.0.0.1:8731 unless one already answers there, and the
# app from "out/Keller Mobile", whose recorder driver talks to the recorder stand-in (libEobrUsb.so beside it; its
# state and trip files in EOBR_STUB_DIR, default /tmp/eobr, shared with the other programs). Build first:
#   dotnet build QUADETOR.UI.App/QUADETOR.UI.App.csproj && dotnet build stubs/services/QUADETORServiceStub.csproj
set -u
root="$(cd "$(dirname "$0")/.." && pwd)"
app="$root/out/Keller Mobile"
pids=()
trap 'for p in "${pids[@]}"; do kill "$p" 2>/dev/null; done' EXIT

if [ -z "${DISPLAY:-}" ]; then
    export DISPLAY=":${QUADETOR_DISPLAY:-77}"
    Xvfb "$DISPLAY" -screen 0 640x480x24 -nolisten tcp & pids+=($!)
    sleep 1
fi
# Form.Activated, which starts the app, fires only with a window manager.
matchbox-window-manager -use_titlebar no & pids+=($!)

if ! (exec 3<>/dev/tcp/127.0.0.1/8731) 2>/dev/null; then
    mono "$root/stubs/services/bin/Debug/QUADETORServiceStub.exe" 8731 & pids+=($!)
    sleep 2
fi

export EOBR_STUB_DIR="${EOBR_STUB_DIR:-/tmp/eobr}"
mkdir -p "$EOBR_STUB_DIR"
[ -f "$EOBR_STUB_DIR/eobr_trip.csv" ] || cp "$app/eobr_trip.csv" "$EOBR_STUB_DIR/"
cd "$app"
MONO_IOMAP=all mono QUADETOR.UI.App.exe
