#!/usr/bin/env python3
"""Stand-in for the D-Meter instrument on a serial port.

It opens a pseudo-terminal, links the port name (e.g. COM5) in the working directory to its
slave side, prints one line when it is ready, and answers the meter's serial protocol on the
master side, printing each command it gets:
  STX 01 ETX   -> STX 55 AA ETX                  handshake
  STX 10 ETX   -> STX ,reading ,reading ... , ETX  every stored reading, block by block
  STX 20 n ETX -> STX 'O' 'K' ETX after erasing block n (0..9); any other n gets STX 'N' 'G' ETX
Frames are read by their length, never by looking for ETX, since block numbers 2 and 3 are the
bytes of STX and ETX. The memory is up to 10 blocks, one line of the data file each, readings
such as 01A1234 separated by spaces; an erase writes the memory back to the data file.
"""
import argparse
import os
import signal
import sys
import termios
import tty

STX, ETX = 0x02, 0x03
LENGTHS = {0x01: 3, 0x10: 3, 0x20: 4}
BLOCKS = 10


def load(path):
    with open(path, encoding='ascii') as f:
        return [line.split() for line in f.read().splitlines()[:BLOCKS]]


def save(path, memory):
    with open(path, 'w', encoding='ascii') as f:
        f.writelines(' '.join(block) + '\n' for block in memory)


def answer(command, memory, options):
    """Returns the reply to one whole frame, or None for no reply."""
    code = command[1]
    if code == 0x01:
        return bytes([STX, 0x55, 0xAA, ETX])
    if code == 0x10:
        if options.no_read_reply:
            return None
        readings = b''.join(b',' + r.encode('ascii') for block in memory for r in block)
        return bytes([STX]) + readings + b',' + bytes([ETX])
    block = command[2]
    if options.erase_ng or block >= BLOCKS:
        return bytes([STX]) + b'NG' + bytes([ETX])
    if block < len(memory):
        memory[block] = []
        save(options.data, memory)
    return bytes([STX]) + b'OK' + bytes([ETX])


def main():
    parser = argparse.ArgumentParser(description='D-Meter stand-in on a pseudo-terminal')
    parser.add_argument('port', help='port name linked in the working directory, e.g. COM5')
    parser.add_argument('data', help='data file: one block of readings a line')
    parser.add_argument('--no-read-reply', action='store_true', help='leave the read command unanswered')
    parser.add_argument('--erase-ng', action='store_true', help='answer every erase with NG')
    options = parser.parse_args()
    memory = load(options.data)
    signal.signal(signal.SIGTERM, lambda *_: sys.exit(0))

    master, slave = os.openpty()
    tty.setraw(slave, termios.TCSANOW)
    if os.path.lexists(options.port):
        os.remove(options.port)
    os.symlink(os.ttyname(slave), options.port)
    print(f'ready: {options.port} -> {os.ttyname(slave)}', flush=True)

    pending = b''
    try:
        while True:
            pending += os.read(master, 4096)
            while pending:
                if pending[0] != STX or (len(pending) > 1 and pending[1] not in LENGTHS):
                    pending = pending[1:]          # not the start of a known frame: resync
                    continue
                if len(pending) < 2 or len(pending) < LENGTHS[pending[1]]:
                    break                          # wait for the rest of the frame
                length = LENGTHS[pending[1]]
                command, pending = pending[:length], pending[length:]
                if command[-1] != ETX:
                    pending = command[1:] + pending
                    continue
                print('command: ' + ' '.join(f'{b:02X}' for b in command), flush=True)
                reply = answer(command, memory, options)
                if reply is not None:
                    os.write(master, reply)
    except KeyboardInterrupt:
        pass
    finally:
        os.remove(options.port)


if __name__ == '__main__':
    sys.exit(main())
