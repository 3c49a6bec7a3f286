#!/usr/bin/env bash
# Stand-in for the Windows time-zone registry: Mono on Linux finds a zone by id only as a file
# /usr/share/zoneinfo/<id>, so TimeZoneManager's Windows ids ("Eastern Standard Time", ...) are made
# links to the region zone of each id's territory-"001" row of the table in TimeZoneManager.cs.
# Existing names (e.g. "UTC") are left alone. Needs write access to the zoneinfo folder.
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
table="$here/../../Cyronex/src/Utils/TimeZoneManager.cs"
zoneinfo=${ZONEINFO_DIR:-/usr/share/zoneinfo}

grep -oE '\{ "[^"]+", "001", "[^"]+" \}' "$table" | sed -E 's/\{ "([^"]+)", "001", "([^"]+)" \}/\1\t\2/' |
while IFS=$'\t' read -r win region; do
  if [ -e "$zoneinfo/$win" ]; then
    continue
  elif [ -f "$zoneinfo/$region" ]; then
    ln -s "$region" "$zoneinfo/$win"
  else
    echo "windows-zones: no zone file for $region ($win)" >&2
  fi
done
