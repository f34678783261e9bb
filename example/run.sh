#!/usr/bin/env bash
# The example in one command, after the build of README step 3: its setup (example/setup.sh), the archive's
# integration-service stand-in on the example's address, then the example; the stand-in is stopped by its
# process id and the example's exit code is this script's.
set -euo pipefail
cd "$(dirname "$0")/.."
port=8731
bash example/setup.sh
export AVCM_STORE="${AVCM_STORE:-/tmp/backend-example/avcm}"
mono stubs/IntegrationService/bin/Debug/net48/IntegrationService.exe "http://127.0.0.1:$port/" &
service=$!
trap 'kill $service' EXIT
for i in $(seq 100); do
    (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null && break
    sleep 0.1
done
cd example/bin/Debug/net48
code=0
mono Example.exe "http://127.0.0.1:$port/" || code=$?
exit $code
