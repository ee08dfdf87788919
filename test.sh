#!/usr/bin/env bash
# Runs the test suite.
set -euo pipefail
cd "$(dirname "$0")"
dotnet test BackEnd.slnx
