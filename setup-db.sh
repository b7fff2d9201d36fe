#!/usr/bin/env bash
# Starts MariaDB if it is not up, then creates the database `eshop` (or $ESHOP_DB) anew, its user, and loads
# the schema: the UID procedures (001_EShopUIDLogin/sql) and the shop's tables and queries (002_C/sql).
set -euo pipefail
cd "$(dirname "$0")"
if ! mysqladmin ping --silent >/dev/null 2>&1; then
    service mariadb start >/dev/null 2>&1 || (mysqld_safe >/dev/null 2>&1 &)
    for i in $(seq 1 30); do mysqladmin ping --silent >/dev/null 2>&1 && break; sleep 1; done
fi
db=${ESHOP_DB:-eshop}
mysql -uroot <<SQL
DROP DATABASE IF EXISTS $db;
CREATE DATABASE $db CHARACTER SET utf8mb4;
CREATE USER IF NOT EXISTS 'eshop'@'localhost' IDENTIFIED BY 'eshop';
CREATE USER IF NOT EXISTS 'eshop'@'127.0.0.1' IDENTIFIED BY 'eshop';
GRANT ALL ON $db.* TO 'eshop'@'localhost';
GRANT ALL ON $db.* TO 'eshop'@'127.0.0.1';
SQL
for f in 001_EShopUIDLogin/sql/*.sql 002_C/sql/*.sql; do
    mysql -uroot "$db" < "$f"
done
echo "database $db loaded"
