#!/usr/bin/env bash
# Stand-in for the instrument's firmware at the far end of the serial line.
# Reads commands ended by a carriage return and answers each with one line ended
# by a carriage return: a command but "?" answers OK and makes the instrument busy
# for the next two "?", which answer BUSY; after that "?" answers READY and the last command.
busy=0
last=""
while IFS= read -r -d $'\r' command; do
    if [ "$command" != "?" ]; then
        last=$command
        busy=2
        printf 'OK\r'
    elif [ $busy -gt 0 ]; then
        busy=$((busy - 1))
        printf 'BUSY\r'
    else
        printf 'READY %s\r' "$last"
    fi
done
