#!/usr/bin/env bash
# 安装缺少的软件包，构建并运行全部测试
set -euo pipefail
cd "$(dirname "$0")"
scripts/install.sh
source scripts/services.sh
start_mariadb
db -e "DROP DATABASE IF EXISTS k12smartlesson_test"
start_cloud 5081
trap 'kill $CLOUD_PID' EXIT
dotnet build K12SmartLessonIClicker.sln
xvfb-run -a -s "-screen 0 1920x1080x24" dotnet test K12SmartLessonIClicker.sln --no-build
