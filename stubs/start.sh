#!/bin/sh
# Starts the program as its users run it, against the SOAP service stand-in: builds both, starts
# stubs/ServiceStandIn on 127.0.0.1:$PORT (8731 by default) with the data folder standin-data beside the
# program (first copied from stubs/example), points Settings.xml at it (and, while userid is empty, sets the
# example's user), then runs the program under Xvfb with the arguments given, e.g. -config or -inviaora.
set -e
root=$(cd "$(dirname "$0")/.." && pwd)
port=${PORT:-8731}
dotnet build "$root/stubs/ServiceStandIn" -v q -nologo
dotnet build "$root/src/WSValvalixConsole" -v q -nologo
cd "$root/src/WSValvalixConsole/bin/Debug/net48"
[ -d standin-data ] || cp -r "$root/stubs/example" standin-data
sed -i -e "s|\"WsValvalix\" value=\"[^\"]*\"|\"WsValvalix\" value=\"http://127.0.0.1:$port/TransferFiles.asmx\"|" \
       -e "s|\"WsValvalixUpdate\" value=\"[^\"]*\"|\"WsValvalixUpdate\" value=\"http://127.0.0.1:$port/UpdateService.asmx\"|" \
       -e "s|\"userid\" value=\"\"|\"userid\" value=\"F0001\"|" -e "s|\"pwd\" value=\"\"|\"pwd\" value=\"segreta\"|" Settings.xml
mono "$root/stubs/ServiceStandIn/bin/Debug/net48/ServiceStandIn.exe" "$port" standin-data &
standin=$!
trap 'kill $standin' EXIT
sleep 2
xvfb-run -a mono WSValvalixConsole.exe "$@"
