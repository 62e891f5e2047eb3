#!/usr/bin/env bash
# 安装构建、测试和运行所需的 Debian 软件包（已装则跳过）
set -euo pipefail
pkgs="mono-complete xvfb xauth mariadb-server python3-aiosmtpd fonts-wqy-microhei"
missing=""
for p in $pkgs; do
  dpkg -s "$p" >/dev/null 2>&1 || missing="$missing $p"
done
if [ -n "$missing" ]; then
  sudo=""; [ "$(id -u)" -eq 0 ] || sudo="sudo"
  $sudo apt-get update -q
  DEBIAN_FRONTEND=noninteractive $sudo apt-get install -y -q $missing
fi
