#!/usr/bin/env bash
# Runs the test suite. The stored-procedure tests need a local MariaDB server: this script
# installs mariadb-server where it is missing, starts it where it is not running, creates the
# test database and user, and passes their connection string in MARIADB_TEST_CONNECTION.
set -euo pipefail
cd "$(dirname "$0")"

if ! command -v mariadbd >/dev/null 2>&1 && ! command -v mysqld >/dev/null 2>&1; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y mariadb-server
fi

if ! mariadb-admin --protocol=socket ping >/dev/null 2>&1; then
    mkdir -p /run/mysqld
    chown mysql:mysql /run/mysqld 2>/dev/null || true
    (mysqld_safe --bind-address=127.0.0.1 >/dev/null 2>&1 &)
    for _ in $(seq 1 60); do
        mariadb-admin --protocol=socket ping >/dev/null 2>&1 && break
        sleep 1
    done
fi

mariadb --protocol=socket <<'SQL'
CREATE DATABASE IF NOT EXISTS backend_test;
CREATE USER IF NOT EXISTS 'backend'@'localhost' IDENTIFIED BY 'backend';
CREATE USER IF NOT EXISTS 'backend'@'127.0.0.1' IDENTIFIED BY 'backend';
GRANT ALL PRIVILEGES ON backend_test.* TO 'backend'@'localhost';
GRANT ALL PRIVILEGES ON backend_test.* TO 'backend'@'127.0.0.1';
SQL

export MARIADB_TEST_CONNECTION="Server=127.0.0.1;Port=3306;Database=backend_test;User ID=backend;Password=backend"
dotnet test BackEnd.slnx
