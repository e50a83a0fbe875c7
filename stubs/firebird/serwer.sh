#!/bin/bash
# ZASTĘPSTWO serwera restauracji: instaluje Firebird 3 z Debiana (gdy go nie ma), ustawia hasło
# SYSDBA, którego używa program (masterkey), uruchamia serwer i tworzy od nowa bazę z gastro.sql.
set -e
cd "$(dirname "$0")"
if ! command -v isql-fb >/dev/null; then
    DEBIAN_FRONTEND=noninteractive apt-get install -y firebird3.0-server
fi
. /etc/firebird/3.0/SYSDBA.password
/etc/init.d/firebird3.0 start || /etc/init.d/firebird3.0 restart
sleep 1
if [ "$ISC_PASSWORD" != masterkey ]; then
    gsec -user sysdba -password "$ISC_PASSWORD" -modify sysdba -pw masterkey
    sed -i 's/^ISC_PASSWORD=.*/ISC_PASSWORD="masterkey"/' /etc/firebird/3.0/SYSDBA.password
fi
rm -f /var/lib/firebird/3.0/data/cyvono.fdb
isql-fb -q -i gastro.sql
