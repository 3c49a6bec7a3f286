#!/usr/bin/env bash
# Stands in for the FTP server a scheduler task delivers its reports to: Debian's python3-pyftpdlib
# serving <folder> on 127.0.0.1:<port> to one user with write access.
# Usage: serve.sh <port> <folder> <user> <password>
exec /usr/bin/python3 -m pyftpdlib -i 127.0.0.1 -p "$1" -d "$2" -u "$3" -P "$4" -w
