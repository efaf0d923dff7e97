#!/usr/bin/env bash
# Starts the vehicle stand-in on one end of a pseudo-terminal pair made by socat; the other end is
# linked as /dev/ttyUSB<n>, where the program's serial scan finds it.
# Usage: stubs/vehicle.sh [n] [--armed] [--log FILE]   (n defaults to 0; Ctrl+C or kill stops both)
set -eu
n=0
if [ $# -gt 0 ] && [[ $1 =~ ^[0-9]+$ ]]; then n=$1; shift; fi
here=$(cd "$(dirname "$0")" && pwd)
exe=$here/VehicleStandIn/bin/Debug/net48/VehicleStandIn.exe
[ -f "$exe" ] || dotnet build "$here/VehicleStandIn/VehicleStandIn.csproj" >/dev/null
dir=$(mktemp -d)
socat PTY,link=/dev/ttyUSB$n,raw,echo=0 PTY,link=$dir/vehicle,raw,echo=0 &
socat=$!
vehicle=
trap 'kill $vehicle $socat 2>/dev/null; rm -rf "$dir"' EXIT
trap 'exit 130' INT TERM
while [ ! -e "$dir/vehicle" ] || [ ! -e /dev/ttyUSB$n ]; do sleep 0.1; done
echo "Vehicle link: /dev/ttyUSB$n"
mono "$exe" "$dir/vehicle" "$@" &
vehicle=$!
wait $vehicle
