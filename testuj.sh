#!/bin/bash
# Instaluje, czego brakuje (Mono, Xvfb, SQLite, Firebird, czcionka Tahoma), uruchamia zastępczy
# serwer Firebird, buduje program i przechodzi testy.
set -e
cd "$(dirname "$0")"
brak=""
for pakiet in mono-complete xvfb xauth libsqlite3-0 sqlite3 firebird3.0-server \
    fonts-wine; do
    dpkg -s $pakiet >/dev/null 2>&1 || brak="$brak $pakiet"
done
if [ -n "$brak" ]; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y $brak
fi
# Formularze mają czcionkę Tahoma; fonts-wine trzyma ją poza katalogami, które widzi fontconfig.
if ! fc-match Tahoma | grep -q tahoma; then
    mkdir -p /usr/local/share/fonts/tahoma
    ln -sf /usr/share/wine/fonts/tahoma*.ttf /usr/local/share/fonts/tahoma/
    fc-cache -f
fi
bash stubs/firebird/serwer.sh
LANG=pl_PL.UTF-8 DOTNET_CLI_UI_LANGUAGE=en timeout 1800 xvfb-run -a dotnet test tests
