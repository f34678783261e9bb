#!/usr/bin/env bash
# Creates the EDMS stand-in database (default 'delo') and its user (password login on 127.0.0.1) and
# loads stubs/EdmsClient/delo.sql; names and login come from stubs/EdmsClient/delo.env (environment
# variables override them). Runs .ci/mariadb.sh first, which starts MariaDB. Idempotent.
set -euo pipefail
cd "$(dirname "$0")/.."
while IFS='=' read -r k v; do
    [[ "$k" =~ ^DELO_ ]] && [ -z "${!k:-}" ] && export "$k=$v"
done < stubs/EdmsClient/delo.env

# MariaDB itself (started if it is not running), with the database 'melvilia'.
bash .ci/mariadb.sh

mariadb -u root <<SQL
CREATE DATABASE IF NOT EXISTS \`$DELO_DB_NAME\` CHARACTER SET utf8mb4 COLLATE utf8mb4_unicode_ci;
CREATE USER IF NOT EXISTS '$DELO_DB_USER'@'127.0.0.1' IDENTIFIED BY '$DELO_DB_PASS';
CREATE USER IF NOT EXISTS '$DELO_DB_USER'@'localhost' IDENTIFIED BY '$DELO_DB_PASS';
GRANT ALL PRIVILEGES ON \`$DELO_DB_NAME\`.* TO '$DELO_DB_USER'@'127.0.0.1';
GRANT ALL PRIVILEGES ON \`$DELO_DB_NAME\`.* TO '$DELO_DB_USER'@'localhost';
FLUSH PRIVILEGES;
SQL
mariadb -u root "$DELO_DB_NAME" < stubs/EdmsClient/delo.sql
