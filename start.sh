#!/usr/bin/env bash
# 启动本机服务（MariaDB、云端平台替身、邮件接收）后在 Mono 下运行程序；没有显示器时在 Xvfb 中运行
set -euo pipefail
cd "$(dirname "$0")"
scripts/install.sh
source scripts/services.sh
start_mariadb
start_cloud 5080
/usr/bin/python3 -m aiosmtpd -n -l 127.0.0.1:2525 >"$RUN_DIR/mail.log" 2>&1 &
MAIL_PID=$!
trap 'kill $CLOUD_PID $MAIL_PID' EXIT
dotnet build K12SmartLessonIClicker.Forms
exe=K12SmartLessonIClicker.Forms/bin/Debug/net48/K12SmartLessonIClicker.Forms.exe
if [ -n "${DISPLAY:-}" ]; then
  mono "$exe"
else
  xvfb-run -a -s "-screen 0 1920x1080x24" mono "$exe"
fi
