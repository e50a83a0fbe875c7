#!/bin/bash
# ZASTĘPSTWO programu na komputerze restauracji, który wpisuje do bazy terminala adres serwera:
# kieruje SERVER_NAME, SERVER_MOBILE i BASE_PATH w USTAWIENIA na ten komputer i bazę zastępczą.
# Użycie: stubs/ustawienia.sh [plik bazy terminala]
BAZA=${1:-$(dirname "$0")/../src/bin/Debug/net48/CyvoNo.sdf}
sqlite3 "$BAZA" "update USTAWIENIA set SERVER_NAME = '127.0.0.1', SERVER_MOBILE = '127.0.0.1', BASE_PATH = '/var/lib/firebird/3.0/data/cyvono.fdb'"
