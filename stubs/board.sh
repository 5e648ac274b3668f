#!/usr/bin/env bash
# Stand-in for the board running AppendageStepper, on a socat pty (default /tmp/ttyArduino):
# OK to MV and eight whole numbers, else ERR; each line to stderr.
[ "$1" = --answer ] || exec socat pty,raw,echo=0,link="${1:-/tmp/ttyArduino}" EXEC:"$0 --answer"
while read -r line; do
  echo "$line" >&2
  [[ $line =~ ^MV(,-?[0-9]+){8}$ ]] && printf 'OK\r\n' || printf 'ERR\r\n'
done
