#!/usr/bin/env bash
# Creates the EDMS stand-in database (default 'delo') and its user (password login on 127.0.0.1) and
# loads stubs/EdmsClient/delo.sql; names and login come from stubs/EdmsClient/delo.env (environment
# variables override them). Starts MariaDB first if it is not running. Idempotent.
set -euo pipefail
cd "$(dirname "$0")/.."
while IFS='=' read -r k v; do
    [[ "$k" =~ ^DELO_ ]] && [ -z "${!k:-}" ] && export "$k=$v"
done < stubs/EdmsClient/delo.env

if ! mariadb -u root -e 'SELECT 1' >/dev/null 2>&1; then
    service mariadb start >/dev/null 2>&1 || (mkdir -p /run/mysqld && chown mysql:mysql /run/mysqld \
        && (mysqld_safe >/dev/null 2>&1 &))
    for i in $(seq 1 60); do
        mariadb -u root -e 'SELECT 1' >/dev/null 2>&1 && break
        sleep 1
    done
fi

mariadb -u root <<SQL
CREATE DATABASE IF NOT EXISTS \`$DELO_DB_NAME\` CHARACTER SET utf8mb4 COLLATE utf8mb4_unicode_ci;
CREATE USER IF NOT EXISTS '$DELO_DB_USER'@'127.0.0.1' IDENTIFIED BY '$DELO_DB_PASS';
CREATE USER IF NOT EXISTS '$DELO_DB_USER'@'localhost' IDENTIFIED BY '$DELO_DB_PASS';
GRANT ALL PRIVILEGES ON \`$DELO_DB_NAME\`.* TO '$DELO_DB_USER'@'127.0.0.1';
GRANT ALL PRIVILEGES ON \`$DELO_DB_NAME\`.* TO '$DELO_DB_USER'@'localhost';
FLUSH PRIVILEGES;
SQL
mariadb -u root "$DELO_DB_NAME" < stubs/EdmsClient/delo.sql
