#!/bin/bash
# bash run.sh test ：安装缺少的 Mono 和 Xvfb，编译并运行测试
# bash run.sh start：编译并启动程序（有显示器时用它，否则在 Xvfb 中）
set -e
cd "$(dirname "$0")"
if ! command -v mono >/dev/null || ! command -v xvfb-run >/dev/null; then
    apt-get update && DEBIAN_FRONTEND=noninteractive apt-get install -y mono-complete xvfb xauth
fi
dotnet build src
if [ "$1" = "start" ]; then
    cd src/bin/Debug/net48
    if [ -n "$DISPLAY" ]; then mono Company.cube.exe; else xvfb-run -a mono Company.cube.exe; fi
else
    xvfb-run -a dotnet test tests
fi
