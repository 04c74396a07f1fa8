#!/bin/sh
# Starts one program of the suite under Mono:  ./start.sh settings|system|phone [arguments]
# Builds it, creates the shared database from the schema when it is missing, starts the stand-in
# System Manager and licence server (stubs/SystemServer) for system and phone, and uses Xvfb when
# there is no display.
set -e
cd "$(dirname "$0")"
export MONO_IOMAP=all
DB="/usr/share/CALBEZA Software/CALBEZA.db"   # Mono's CommonApplicationData is /usr/share
program=$1
shift
case "$program" in
  settings) project=002_CALBEZASoftware/SettingsManager ;;
  system) project=003_CALBEZASoftware/SystemManager ;;
  phone) project=001_CALBEZASoftware/PhoneAssistant ;;
  *) echo "usage: $0 settings|system|phone [arguments]"; exit 1 ;;
esac
dotnet build -v q --nologo "$project.csproj" >/dev/null
dotnet build -v q --nologo stubs/SystemServer/SystemServer.csproj >/dev/null
if [ ! -f "$DB" ]; then
  mkdir -p "$(dirname "$DB")"
  sqlite3 "$DB" < 003_CALBEZASoftware/CALBEZA.sql
fi
if [ "$program" = phone ]; then
  # The licence server setting points at the stand-in on this machine.
  sqlite3 "$DB" "insert into tblSettings (appCode,user,key,value,type) select 10,'DEFAULT','LicenseServer','http://localhost:8080/v1/license','URL' where not exists (select 1 from tblSettings where appCode=10 and key='LicenseServer');"
fi
if [ "$program" != settings ] && ! curl -s http://localhost:8070/v1/user/version >/dev/null; then
  mono stubs/SystemServer/bin/Debug/net48/SystemServer.exe &
  sleep 2
fi
exe="$(dirname "$project")/bin/Debug/net48/$(basename "$project").exe"
if [ -z "$DISPLAY" ]; then
  exec xvfb-run -a mono "$exe" "$@"
fi
exec mono "$exe" "$@"
