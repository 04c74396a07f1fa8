#!/bin/sh
# Installs the Debian packages the suite needs when they are missing, builds everything and runs
# the tests under Mono and Xvfb.
set -e
cd "$(dirname "$0")"
packages="mono-complete libmono-sqlite4.0-cil xvfb xauth libgdiplus sqlite3 curl ffmpeg vorbis-tools speex flac sox python3-aiosmtpd"
missing=$(for p in $packages; do dpkg -s "$p" >/dev/null 2>&1 || echo "$p"; done)
if [ -n "$missing" ]; then
  sudo=$( [ "$(id -u)" = 0 ] || echo sudo )
  $sudo apt-get update -q
  DEBIAN_FRONTEND=noninteractive $sudo apt-get install -y -q --no-install-recommends $missing
fi
dotnet build -v q --nologo -clp:ErrorsOnly tests/Tests.csproj
runner=$(find "${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3" -name xunit.console.exe -path "*net48*" | head -1)
MONO_IOMAP=all xvfb-run -a mono "$runner" tests/bin/Debug/net48/Tests.dll "$@"
