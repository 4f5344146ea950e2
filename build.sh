#!/usr/bin/env bash
# Builds everything: the two native plug-in stand-ins (cmake, into build/native/) and the solution.
# With "test" it then runs the tests.
set -euo pipefail
cd "$(dirname "$0")"
for lib in NetWrapper DOC2009Plugin; do
	cmake -S stubs/$lib -B build/$lib -DCMAKE_BUILD_TYPE=Release >/dev/null
	cmake --build build/$lib >/dev/null
done
dotnet build Games.sln -nologo -v:q
if [ "${1:-}" = test ]; then
	dotnet test Games.sln --no-build -nologo
fi
