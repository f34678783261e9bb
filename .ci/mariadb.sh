#!/usr/bin/env bash
# Starts MariaDB (Debian's mariadb-server, installed by .ci/run) if it is not running, creates the
# database 'melvilia' and its user (password login on 127.0.0.1) and loads the schema from 003.
# Idempotent: the schema script only creates the tables that are missing.
set -euo pipefail
cd "$(dirname "$0")/.."
DB_USER="${MELVILIA_DB_USER:-melvilia}"
DB_PASS="${MELVILIA_DB_PASS:-melvilia}"

if ! mariadb -u root -e 'SELECT 1' >/dev/null 2>&1; then
    service mariadb start >/dev/null 2>&1 || (mkdir -p /run/mysqld && chown mysql:mysql /run/mysqld \
        && (mysqld_safe >/dev/null 2>&1 &))
    for i in $(seq 1 60); do
        mariadb -u root -e 'SELECT 1' >/dev/null 2>&1 && break
        sleep 1
    done
fi

mariadb -u root <<SQL
CREATE DATABASE IF NOT EXISTS melvilia CHARACTER SET utf8mb4 COLLATE utf8mb4_unicode_ci;
CREATE USER IF NOT EXISTS '$DB_USER'@'127.0.0.1' IDENTIFIED BY '$DB_PASS';
CREATE USER IF NOT EXISTS '$DB_USER'@'localhost' IDENTIFIED BY '$DB_PASS';
GRANT ALL PRIVILEGES ON melvilia.* TO '$DB_USER'@'127.0.0.1';
GRANT ALL PRIVILEGES ON melvilia.* TO '$DB_USER'@'localhost';
FLUSH PRIVILEGES;
SQL
mariadb -u root melvilia < 003_MELVILIAAISDatabase/sql/melvilia.sql
