#!/usr/bin/env bash
# Installs Mono when missing, starts PostgreSQL, and creates the role, the database and the tables when missing.
set -e
cd "$(dirname "$0")"
command -v mono >/dev/null || { apt-get update && apt-get install -y mono-complete; }
service postgresql start
psql_postgres() { su postgres -c "psql -tAc \"$1\""; }
[ "$(psql_postgres "SELECT 1 FROM pg_roles WHERE rolname = 'nornelia'")" = 1 ] || psql_postgres "CREATE ROLE nornelia LOGIN PASSWORD 'nornelia'"
[ "$(psql_postgres "SELECT 1 FROM pg_database WHERE datname = 'nornelia'")" = 1 ] || psql_postgres "CREATE DATABASE nornelia OWNER nornelia"
PGOPTIONS="-c client_min_messages=warning" PGPASSWORD=nornelia psql -q -h localhost -U nornelia -d nornelia -v ON_ERROR_STOP=1 -f src/schema.sql
