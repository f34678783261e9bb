#!/usr/bin/env bash
# Loads what the EDMS web-API stand-in (stubs/DeloWebApi) reads beyond the EDMS client's tables into the
# 'delo' database, after .ci/delo.sh (which starts MariaDB and creates the database). Idempotent.
set -euo pipefail
cd "$(dirname "$0")/.."
bash .ci/delo.sh
DELO_DB_NAME="${DELO_DB_NAME:-$(sed -n 's/^DELO_DB_NAME=//p' stubs/EdmsClient/delo.env)}"
mariadb -u root "$DELO_DB_NAME" < stubs/DeloWebApi/webapi.sql
