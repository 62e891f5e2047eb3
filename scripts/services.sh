#!/usr/bin/env bash
# 本机服务：MariaDB（自有数据目录，127.0.0.1:3307）与云端平台替身（stubs/cloud）。由 test.sh 与 start.sh 引入（source）。
ROOT="$(cd "$(dirname "${BASH_SOURCE[0]}")/.." && pwd)"
RUN_DIR="${RUN_DIR:-$ROOT/.run}"
DB_DIR="$RUN_DIR/db"
DB_SOCKET="$DB_DIR/mariadb.sock"

db() { mariadb --socket="$DB_SOCKET" -uroot "$@"; }

start_mariadb() {
  mkdir -p "$DB_DIR"
  if mariadb-admin --socket="$DB_SOCKET" -uroot ping >/dev/null 2>&1; then return 0; fi
  local user=()
  if [ "$(id -u)" -eq 0 ]; then user=(--user=mysql); chown mysql:mysql "$DB_DIR"; fi
  if [ ! -d "$DB_DIR/data/mysql" ]; then
    mariadb-install-db --datadir="$DB_DIR/data" "${user[@]}" --auth-root-authentication-method=socket >"$RUN_DIR/mariadb-install.log" 2>&1
  fi
  mariadbd --datadir="$DB_DIR/data" --socket="$DB_SOCKET" --port=3307 --bind-address=127.0.0.1 \
    --pid-file="$DB_DIR/mariadb.pid" --log-error="$DB_DIR/mariadb.err" --old-mode=NO_NULL_COLLATION_IDS "${user[@]}" &
  for _ in $(seq 60); do
    if mariadb-admin --socket="$DB_SOCKET" -uroot ping >/dev/null 2>&1; then break; fi
    sleep 1
  done
  db -e "CREATE USER IF NOT EXISTS 'k12'@'localhost' IDENTIFIED BY 'k12'; GRANT ALL ON *.* TO 'k12'@'localhost';"
}

# start_cloud PORT：在 127.0.0.1:PORT 启动云端平台替身，等它应答；CLOUD_PID 为其进程号
start_cloud() {
  mkdir -p "$RUN_DIR"
  python3 "$ROOT/stubs/cloud/server.py" --port "$1" --uploads "$RUN_DIR/uploads-$1.jsonl" >"$RUN_DIR/cloud-$1.log" 2>&1 &
  CLOUD_PID=$!
  for _ in $(seq 30); do
    if python3 -c "import urllib.request; urllib.request.urlopen('http://127.0.0.1:$1/api/version')" 2>/dev/null; then return 0; fi
    sleep 0.5
  done
  echo "cloud stand-in did not start on port $1" >&2; return 1
}
