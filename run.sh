#!/bin/bash
# bash run.sh test ：安装缺少的 Mono、Xvfb 和中文字体，编译，启动替身服务器，运行测试
# bash run.sh start：同样安装所缺，编译，启动替身服务器和程序（有显示器时用它，否则在 Xvfb 中）；程序退出后替身服务器随之停止
set -e
cd "$(dirname "$0")"
# 缺少 Mono、Xvfb 或中文字体（fc-list :lang=zh 无输出）时安装，否则界面上的中文显示为方框
pkgs=""
command -v mono >/dev/null && command -v xvfb-run >/dev/null || pkgs="mono-complete xvfb xauth"
[ -n "$(fc-list :lang=zh 2>/dev/null)" ] || pkgs="$pkgs fonts-wqy-microhei"
if [ -n "$pkgs" ]; then
    apt-get update && DEBIAN_FRONTEND=noninteractive apt-get install -y $pkgs
fi
if [ "$1" = "start" ]; then dotnet build src; else dotnet build tests; fi
dotnet build stubs/StubServer
dotnet build stubs/RankingReal
# Ranking.Real 的替身放在程序旁边（测试时程序目录为测试输出目录）
for dir in src/bin/Debug/net48 tests/bin/Debug/net48; do
    if [ -d $dir ]; then cp stubs/RankingReal/bin/Debug/net48/Ranking.Real.exe $dir/; fi
done
mono stubs/StubServer/bin/Debug/net48/StubServer.exe stubs > stubs/StubServer/bin/StubServer.log 2>&1 &
trap "kill $!" EXIT
for i in $(seq 60); do (echo > /dev/tcp/127.0.0.1/80) 2>/dev/null && break; sleep 0.5; done
# 发往其他网站的请求（搜索引擎）经替身服务器，本机地址不经代理
export http_proxy=http://127.0.0.1:80
if [ "$1" = "start" ]; then
    cd src/bin/Debug/net48
    if [ -n "$DISPLAY" ]; then mono Company.cube.exe; else xvfb-run -a mono Company.cube.exe; fi
else
    xvfb-run -a dotnet test tests --no-build
fi
