#!/usr/bin/env bash
# Builds every project and runs all tests under Xvfb and Mono.
set -e
cd "$(dirname "$0")"
dotnet build tests/ParticleGenerator.Tests/ParticleGenerator.Tests.csproj
export APPDATA="$PWD/.appdata" MONO_IOMAP=all
mkdir -p "$APPDATA/ShowDirector"
packages=$(dotnet nuget locals global-packages --list | sed 's/^global-packages: //')
xvfb-run -a mono "$packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" \
  tests/ParticleGenerator.Tests/bin/Debug/net48/ParticleGenerator.Tests.dll -parallel none
