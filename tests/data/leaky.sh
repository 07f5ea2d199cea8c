#!/bin/sh
# A program for the engine stand-in's tests: reports its allocations to "$DELEAKER_EVENTS" (see README).
# Prints its arguments and folder; the first argument chooses: slow (runs ~3 s, freeing on the way),
# crash [dir] (SIGSEGV, after taking the dump name <pid>_0.dmp in dir).
for a in "$@"; do echo "arg: [$a]"; done
echo "pwd: $(pwd)"
ev() { printf "$@" >> "$DELEAKER_EVENTS"; }
alloc() { ev 'alloc\t%s\t%s\t%s\t/lib/libc.so.6|malloc||-1\t/opt/leaky/leaky|%s|/src/leaky.c|%s\t/opt/leaky/leaky|main|/src/leaky.c|50\n' "$@"; }
case "$1" in
slow)
  alloc OBJECT_TYPE_MEMORY 0x10 16 make_buffer 12
  alloc OBJECT_TYPE_MEMORY 0x20 16 make_buffer 12
  sleep 1.5
  ev 'free\t0x10\n'
  sleep 1.5
  ev 'free\t0x20\n' ;;
crash)
  [ -n "$2" ] && : > "$2/$$_0.dmp"
  alloc OBJECT_TYPE_MEMORY 0x10 16 make_buffer 12
  kill -SEGV $$ ;;
*)
  alloc OBJECT_TYPE_MEMORY 0x10 16 make_buffer 12
  alloc OBJECT_TYPE_MEMORY 0x20 32 make_buffer 12
  alloc OBJECT_TYPE_HANDLE 0x30 - open_file 20
  alloc OBJECT_TYPE_MEMORY 0x40 8 make_buffer 12
  ev 'free\t0x40\n'
  ev 'clr\tSystem.String\t28\tLeaky.Program.Main()\n' ;;
esac
