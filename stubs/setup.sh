#!/usr/bin/env bash
# Sets up this machine's stand-ins for what the MX phone system provides (see README.md, "Stand-ins").
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
bash "$here/tz/windows-zones.sh"
bash "$here/db/start.sh"
bash "$here/mx/start.sh"
