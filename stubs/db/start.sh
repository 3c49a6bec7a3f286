#!/usr/bin/env bash
# Stand-in for the MX's database server: starts a local MariaDB on 127.0.0.1:${MXREPORT_DB_PORT:-3306}
# with a data folder of its own (${MXREPORT_DB_DIR:-/tmp/mxreport-mariadb}) and loads stubs/db/schema.sql.
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
port=${MXREPORT_DB_PORT:-3306}
dir=${MXREPORT_DB_DIR:-/tmp/mxreport-mariadb}
sock="$dir/mysqld.sock"
if ! mariadb-admin --socket="$sock" -uroot ping >/dev/null 2>&1; then
  if [ ! -d "$dir/data/mysql" ]; then
    mkdir -p "$dir/data"
    mariadb-install-db --user=root --datadir="$dir/data" --auth-root-authentication-method=socket >/dev/null
  fi
  mariadbd --user=root --datadir="$dir/data" --socket="$sock" --port="$port" --bind-address=127.0.0.1 \
    --pid-file="$dir/mysqld.pid" --log-error="$dir/error.log" --skip-name-resolve >/dev/null 2>&1 &
  for _ in $(seq 1 60); do
    mariadb-admin --socket="$sock" -uroot ping >/dev/null 2>&1 && break
    sleep 1
  done
  # Named session time zones (SET @@session.time_zone = 'America/New_York') need the zone tables.
  mariadb-tzinfo-to-sql /usr/share/zoneinfo 2>/dev/null | mariadb --socket="$sock" -uroot mysql
fi
for f in "$here"/schema*.sql; do
  mariadb --socket="$sock" -uroot < "$f"
done
echo "MariaDB stand-in ready on 127.0.0.1:$port (socket $sock)"
