#!/usr/bin/env python3
"""robot.py - stand-in for the Melvivex robot (the device pupils program), reached
by Melvivex over a serial port. It stands in for the robot's firmware and, unless
--usb is given, for the Bluetooth serial adapter in front of it (GDH / E,0,<mac> /
I / K).

Mono's SerialPort opens its port name as a path relative to the working directory,
so this opens a pseudo-terminal and makes a symlink DIR/PORT (default ./COM3)
pointing at its slave side; the symlink is removed on SIGTERM/SIGINT.

Lines from the program end in "\r" (some in nothing: "#800", "#902,dddd"; a pause of
50 ms or a following '#' also ends a command). Replies end in "\r\n". Every request
and reply is logged on stderr. The state (LEDs, 7 servos and their home offsets and
offset pulses, motor power and its limit, battery, sensors, mic settings) is kept
here and replies are computed from it. Mono needs stubs/robot/libptymodem.so
preloaded to open a pseudo-terminal (see ptymodem.c).

Requests -> replies
  Bluetooth adapter (not with --usb):
    GDH -> <MAC>   (--usb: 000000000000)
    E,0,<MAC> -> AOK, then 0.2 s later Connected   (another address: AOK only)
    I -> MLDP (data mode; ERR before E,0)      K -> ignored in data mode,
    "Connection End" when connected in command mode, else ERR
    any #command before I -> ERR
  Robot:
    #800 -> BLT,OK | USB,OK          #805 -> SDH,<name>,<company>,<firmware>,<MAC>
    #804 -> INI,<7 home offsets>     #811 -> INI,<7 offset pulses>
    #806 -> INM,<release time>,<mic number>   #807 -> MPL,<limit, 4 digits>
    #130 -> MON (MOF if battery < limit), then End,130    #131 -> MOF, then End,131
    #200 -> nothing; the commands up to #201 are kept; #201 runs them -> status
    #134, #201 -> status once the motion has ended (at most --max-wait)
    #110, #111, #121 -> status once the sound would have ended (at most --max-wait)
    every other #command, unknown ones too -> status line:
    S,<distance cm>,<mic 0..1023>,<LED bits R=1 B=2 G=4>,<7 servo angles>,
      <motor power limit>,<battery, 10 mV units>,<motor power 1/0>,E

Runtime control: lines on stdin such as "distance 12", "mic 800", "battery 5900",
"state" change or show the sensor readings and the battery.
Python 3 standard library only.
"""
import argparse
import os
import random
import re
import select
import signal
import sys
import termios
import time
import tty

SERVOS = 7          # part numbers 0..6; 9 means all of them
ALL_PARTS = 9
IDLE_END = 0.05     # seconds of silence that end a command sent without "\r"


def log(msg):
    sys.stderr.write("[robot %s] %s\n" % (time.strftime("%H:%M:%S"), msg))
    sys.stderr.flush()


def version_tuple(text):
    return tuple(int(p) if p.isdigit() else 0 for p in text.split("."))


class Servo:
    """One servo: moves linearly from start to target over duration seconds."""

    def __init__(self, angle):
        self.start = self.target = float(angle)
        self.t0 = 0.0
        self.duration = 0.0
        self.move_ms = 500          # time for the next move, set by #133

    def position(self, now):
        if self.duration <= 0 or now >= self.t0 + self.duration:
            return self.target
        frac = (now - self.t0) / self.duration
        return self.start + (self.target - self.start) * frac

    def move_to(self, angle, ms, now):
        self.start = self.position(now)
        self.target = float(max(0, min(180, angle)))
        self.t0 = now
        self.duration = max(0, ms) / 1000.0

    def remaining(self, now):
        return max(0.0, self.t0 + self.duration - now)


class Robot:
    def __init__(self, opt):
        self.opt = opt
        self.usb = opt.usb
        self.mac = opt.mac.upper()
        self.decimal = version_tuple(opt.firmware) >= (1, 20)   # tenth-degree firmware
        self.rng = random.Random()
        self.leds = {1: False, 2: False, 3: False}               # 1=R 2=B 3=G
        self.motor_on = False
        self.servos = [Servo(a) for a in (0, 90, 90, 90, 90, 90, 180)]
        base = 900 if self.decimal else 90
        self.home = [base] * SERVOS          # #900 / #804
        self.offset_pulse = [0] * SERVOS     # #812 / #811
        self.mic_stored = (500, 4)           # #901 / #806: release time, mic number
        self.mic_active = self.mic_stored    # #951 changes only this
        self.power_limit = opt.power_limit   # #902 / #807, in 10 mV
        self.battery_mv = float(opt.battery)
        self.distance = opt.distance         # ultrasonic, cm
        self.mic_level = opt.mic             # microphone, raw 0..1023
        self.voice_speed = 100
        self.sensing = {"rip": False, "mic": False}
        self.bg_servo = True
        self.sequence = None                 # commands between #200 and #201
        self.link = "none"                   # Bluetooth adapter: none / connected / mldp
        self.last_tick = time.monotonic()

    # ---------------------------------------------------------------- state
    def tick(self, now):
        minutes = (now - self.last_tick) / 60.0
        self.last_tick = now
        rate = self.opt.drain * (3 if self.motor_on else 1)
        self.battery_mv = max(0.0, self.battery_mv - rate * minutes)

    def battery_field(self):
        mv = int(self.battery_mv)
        return mv if self.opt.battery_units == "mv" else mv // 10

    def battery_cv(self):
        return int(self.battery_mv) // 10

    def read_distance(self):
        return max(0, self.distance + self.rng.randint(-1, 1))

    def read_mic(self):
        return max(0, min(1023, self.mic_level + self.rng.randint(-5, 5)))

    def status(self, now):
        led_bits = sum(1 << (n - 1) for n, on in self.leds.items() if on)
        fields = ["S", str(self.read_distance()), str(self.read_mic()), str(led_bits)]
        fields += [str(int(round(s.position(now)))) for s in self.servos]
        fields += [str(self.power_limit), str(self.battery_field()),
                   "1" if self.motor_on else "0", "E"]
        return ",".join(fields)

    def parts(self, text):
        p = int(text)
        if p == ALL_PARTS:
            return list(range(SERVOS))
        if 0 <= p < SERVOS:
            return [p]
        raise ValueError("part %d" % p)

    def move(self, part, angle, ms, now):
        if not self.motor_on:
            log("motor power is off: servo %d not moved" % part)
            return
        self.servos[part].move_to(angle, ms, now)

    def busy_for(self, now):
        return min(max(s.remaining(now) for s in self.servos), self.opt.max_wait / 1000.0)

    # ------------------------------------------------------------- commands
    def handle(self, line, now):
        """Returns a list of (delay_seconds, reply_line)."""
        self.tick(now)
        if line.startswith("#"):
            if not self.usb and self.link != "mldp":
                log("adapter not connected to the robot (send GDH, E,0,<mac>, I first)")
                return [(0, "ERR")]
            return self.robot_command(line, now)
        return self.adapter_command(line)

    def adapter_command(self, line):
        if self.usb:
            if line == "GDH":
                return [(0, "000000000000")]     # no Bluetooth adapter on USB
            log("ignored on USB: %r" % line)
            return []
        if line == "GDH":
            return [(0, self.mac)]
        if line.startswith("E,0,"):
            if line[4:].upper() != self.mac:
                log("E,0: unknown address %s (robot is %s)" % (line[4:], self.mac))
                return [(0, "AOK")]           # connecting to nothing: no "Connected"
            if self.link == "none":
                self.link = "connected"
            return [(0, "AOK"), (0.2, "Connected")]
        if line == "I":
            if self.link == "none":
                return [(0, "ERR")]
            self.link = "mldp"
            return [(0, "MLDP")]
        if line == "K":
            if self.link == "mldp":
                log("K in data mode: passed to the robot, which ignores it")
                return []
            if self.link == "connected":
                self.link = "none"
                return [(0, "Connection End")]
            return [(0, "ERR")]
        return [(0, "ERR")]

    def robot_command(self, line, now):
        if self.sequence is not None and not line.startswith("#201"):
            self.sequence.append(line)       # recorded; run by #201
            return []
        code, _, rest = line[1:].partition(",")
        args = rest.split(",") if rest else []
        try:
            return self.run(code, args, now)
        except (ValueError, IndexError) as e:
            log("bad arguments in %r (%s): answering with the status line" % (line, e))
            return [(0, self.status(now))]

    def run(self, code, args, now):
        st = lambda delay=0: [(delay, self.status(now + delay))]
        if code == "100":                                   # LED on (",2" = off)
            self.leds[int(args[0])] = not (len(args) > 1 and args[1] == "2")
            return st()
        if code == "101":                                   # LED off
            self.leds[int(args[0])] = False
            return st()
        if code == "110":                                   # tone: Hz, ms
            int(args[0])
            return st(min(int(args[1]), self.opt.max_wait) / 1000.0)
        if code == "111":                                   # note: octave, scale, ms
            int(args[0]), int(args[1])
            return st(min(int(args[2]), self.opt.max_wait) / 1000.0)
        if code == "120":                                   # voice speed
            self.voice_speed = max(1, int(args[0]))
            return st()
        if code == "121":                                   # speak text
            text = ",".join(args)
            ms = len(text) * 80 * 100 // self.voice_speed
            return st(min(ms, self.opt.max_wait) / 1000.0)
        if code in ("130", "131"):                          # motor power on / off
            if code == "130" and self.battery_cv() >= self.power_limit:
                self.motor_on = True
            else:
                if code == "130":
                    log("battery %d mV below limit %d0 mV: motor stays off"
                        % (self.battery_mv, self.power_limit))
                self.motor_on = False
            return [(0, "MON" if self.motor_on else "MOF"), (0.02, "End," + code)]
        if code == "132":                                   # part, angle
            for p in self.parts(args[0]):
                self.move(p, int(args[1]), self.servos[p].move_ms, now)
            return st()
        if code == "133":                                   # part (or empty = all), ms
            for p in (self.parts(args[0]) if args[0] else range(SERVOS)):
                self.servos[p].move_ms = int(args[1])
            return st()
        if code == "134":                                   # wait for the motion to end
            return st(self.busy_for(now))
        if code == "136":                                   # 7 angles
            for p in range(SERVOS):
                self.move(p, int(args[p]), self.servos[p].move_ms, now)
            return st()
        if code in ("137", "152"):                          # part, +/-ddd [, ms]
            for p in self.parts(args[0]):
                ms = int(args[2]) if code == "152" else self.servos[p].move_ms
                self.move(p, self.servos[p].target + int(args[1]), ms, now)
            return st()
        if code in ("135", "140", "141", "142"):            # angle / distance / mic / all
            return st()
        if code in ("143", "144"):                          # sensing start(1) / end(2)
            self.sensing["rip" if code == "143" else "mic"] = args[0] == "1"
            return st()
        if code == "150":                                   # part, angle, ms
            for p in self.parts(args[0]):
                self.move(p, int(args[1]), int(args[2]), now)
            return st()
        if code == "151":                                   # 7 angles, ms
            for p in range(SERVOS):
                self.move(p, int(args[p]), int(args[7]), now)
            return st()
        if code == "200":                                   # start recording a motion
            self.sequence = []
            return []
        if code == "201":                                   # run the recorded motion
            steps, self.sequence = self.sequence or [], None
            for step in steps:
                c, _, r = step[1:].partition(",")
                try:
                    self.run(c, r.split(",") if r else [], now)
                except (ValueError, IndexError) as e:
                    log("bad step %r in motion (%s)" % (step, e))
            return st(self.busy_for(now))
        if code == "800":                                   # connection check
            return [(0, ("USB" if self.usb else "BLT") + ",OK")]
        if code in ("802", "803"):                          # background servo start / stop
            self.bg_servo = code == "802"
            return st()
        if code == "804":                                   # home offsets
            width = 4 if self.decimal else 3
            return [(0, "INI," + ",".join("%0*d" % (width, v) for v in self.home))]
        if code == "805":                                   # robot info
            return [(0, "SDH,%s,%s,%s,%s" % (self.opt.name, self.opt.company,
                                             self.opt.firmware, self.mac))]
        if code == "806":                                   # stored mic settings
            return [(0, "INM,%03d,%03d" % self.mic_stored)]
        if code == "807":                                   # motor power limit
            return [(0, "MPL,%04d" % self.power_limit)]
        if code == "810":                                   # servo, tenth degrees
            p = self.parts(args[0])[0]
            self.move(p, int(args[1]) / 10.0, self.servos[p].move_ms, now)
            return st()
        if code == "811":                                   # offset pulses
            return [(0, "INI," + ",".join("%04d" % v for v in self.offset_pulse))]
        if code == "812":
            self.offset_pulse = [max(0, min(200, int(a))) for a in args[:SERVOS]]
            return st()
        if code == "900":
            self.home = [int(a) for a in args[:SERVOS]]
            if len(self.home) != SERVOS:
                raise ValueError("7 offsets expected")
            return st()
        if code in ("901", "951"):                          # mic release time, number
            self.mic_active = (int(args[0]), int(args[1]))
            if code == "901":
                self.mic_stored = self.mic_active
            return st()
        if code == "902":
            self.power_limit = int(args[0])
            return st()
        if code == "999":                                   # reset
            for n in self.leds:
                self.leds[n] = False
            self.motor_on = False
            self.sequence = None
            return st()
        log("unknown command #%s: answering with the status line" % code)
        return st()

    def control(self, text):
        """A line typed on stdin."""
        words = text.split()
        if len(words) == 2 and words[0] in ("distance", "mic", "battery") and words[1].isdigit():
            value = int(words[1])
            if words[0] == "distance":
                self.distance = value
            elif words[0] == "mic":
                self.mic_level = max(0, min(1023, value))
            else:
                self.battery_mv = float(value)
        elif words != ["state"]:
            log("stdin: use 'distance CM', 'mic 0..1023', 'battery MV' or 'state'")
            return
        now = time.monotonic()
        self.tick(now)
        log("state: link=%s motor=%s leds=%s battery=%d mV status=%s" % (
            "usb" if self.usb else self.link, self.motor_on, self.leds,
            self.battery_mv, self.status(now)))


class Port:
    """The pseudo-terminal and the symlink the program opens."""

    def __init__(self, link_path):
        self.master, slave = os.openpty()
        tty.setraw(slave)
        attrs = termios.tcgetattr(slave)
        attrs[3] &= ~termios.ECHO
        termios.tcsetattr(slave, termios.TCSANOW, attrs)
        self.slave_name = os.ttyname(slave)
        # Not kept open here: when the program closes the port, the kernel then drops
        # what was still unread, as a real port closing would.
        os.close(slave)
        self.link_path = link_path
        if os.path.islink(link_path):
            os.unlink(link_path)
        elif os.path.exists(link_path):
            raise SystemExit("robot: %s exists and is not a symlink" % link_path)
        os.symlink(self.slave_name, link_path)

    def write_line(self, text):
        data = (text + "\r\n").encode("shift_jis", "replace")
        while data:
            try:
                n = os.write(self.master, data)
            except OSError as e:
                log("write failed (%s): %r dropped" % (e, text))
                return
            data = data[n:]

    def close(self):
        try:
            if os.path.islink(self.link_path) and os.readlink(self.link_path) == self.slave_name:
                os.unlink(self.link_path)
        finally:
            os.close(self.master)


def serve(robot, port):
    running = [True]

    def stop(signum, frame):
        running[0] = False

    signal.signal(signal.SIGTERM, stop)
    signal.signal(signal.SIGINT, stop)

    poller = select.poll()
    poller.register(port.master, select.POLLIN)
    try:
        poller.register(sys.stdin.fileno(), select.POLLIN)
    except (ValueError, OSError, AttributeError):
        pass                      # no stdin: runtime control is off

    buf = ""
    stdin_buf = ""
    last_byte = 0.0
    commands = []        # complete lines waiting for the robot
    replies = []         # (due time, line) of the command being answered
    opened = False

    def finish(line):
        line = line.strip("\r\n\0")
        if line:
            commands.append(line)

    while running[0]:
        now = time.monotonic()
        if replies:
            timeout = max(0.0, replies[0][0] - now)
        elif buf:
            timeout = max(0.0, last_byte + IDLE_END - now)
        else:
            timeout = 0.5
        try:
            events = poller.poll(timeout * 1000)
        except InterruptedError:
            continue
        now = time.monotonic()
        for fd, ev in events:
            if fd == port.master:
                if ev & select.POLLHUP and not ev & select.POLLIN:
                    if opened:
                        log("port closed by the program")
                        opened = False
                        buf, commands[:], replies[:] = "", [], []
                    time.sleep(0.05)      # nobody has the port open
                    continue
                try:
                    data = os.read(port.master, 4096)
                except OSError:
                    continue
                if not opened:
                    log("port opened by the program")
                    opened = True
                for ch in data.decode("shift_jis", "replace"):
                    if ch in "\r\n":
                        finish(buf)
                        buf = ""
                    elif ch == "#" and buf.startswith("#"):
                        finish(buf)       # a command sent without "\r"
                        buf = ch
                    else:
                        buf += ch
                last_byte = now
            else:
                data = os.read(fd, 4096)
                if not data:
                    poller.unregister(fd)
                stdin_buf += data.decode("utf-8", "replace")
                while "\n" in stdin_buf:
                    text, stdin_buf = stdin_buf.split("\n", 1)
                    robot.control(text.strip())
        if buf and now - last_byte >= IDLE_END:
            finish(buf)
            buf = ""
        # replies of the command in progress, in order
        while replies and replies[0][0] <= now:
            _, text = replies.pop(0)
            log("-> %s" % text)
            port.write_line(text)
        # the robot takes the next command only when the previous one is answered
        while commands and not replies:
            line = commands.pop(0)
            log("<- %s" % line)
            now = time.monotonic()
            answer = robot.handle(line, now)
            if not answer:
                log("   (no reply)")
            replies = [(now + delay, text) for delay, text in answer]
            while replies and replies[0][0] <= now:
                _, text = replies.pop(0)
                log("-> %s" % text)
                port.write_line(text)


def main():
    ap = argparse.ArgumentParser(description="Stand-in for the Melvivex robot on a serial port.")
    ap.add_argument("--port", default="COM3", help="port name = symlink name (default COM3)")
    ap.add_argument("--dir", default=".", help="where the symlink goes (default: current dir)")
    ap.add_argument("--usb", action="store_true",
                    help="act as a robot on USB (no Bluetooth adapter; #800 answers USB)")
    ap.add_argument("--mac", default="001EC0A7B2C4", help="robot address, 12 hex digits")
    ap.add_argument("--firmware", default="2.01.05", help="firmware version (default 2.01.05)")
    ap.add_argument("--name", default="Melvivex", help="robot name reported by #805")
    ap.add_argument("--company", default="Melvivex", help="maker reported by #805")
    ap.add_argument("--battery", type=int, default=6400, help="battery at start, mV (default 6400)")
    ap.add_argument("--battery-units", choices=("10mv", "mv"), default="10mv",
                    help="unit of the battery field in status lines (default 10mv, e.g. 640)")
    ap.add_argument("--drain", type=float, default=5.0,
                    help="battery drain, mV per minute (x3 while motor power is on)")
    ap.add_argument("--power-limit", type=int, default=600,
                    help="motor power limit, 10 mV units (default 600; #902 changes it)")
    ap.add_argument("--distance", type=int, default=30, help="ultrasonic reading, cm")
    ap.add_argument("--mic", type=int, default=520, help="microphone reading, 0..1023")
    ap.add_argument("--max-wait", type=int, default=1500,
                    help="longest a reply waits for a motion or sound, ms (default 1500)")
    opt = ap.parse_args()
    if not re.fullmatch(r"[0-9A-Fa-f]{12}", opt.mac):
        ap.error("--mac needs 12 hex digits")
    for name in ("name", "company", "firmware"):
        if "," in getattr(opt, name):
            ap.error("--%s must not contain ','" % name)

    robot = Robot(opt)
    port = Port(os.path.join(opt.dir, opt.port))
    log("%s robot %s (firmware %s, MAC %s) on %s -> %s, pid %d" % (
        "USB" if opt.usb else "Bluetooth", opt.name, opt.firmware, robot.mac,
        port.link_path, port.slave_name, os.getpid()))
    log("Mono needs LD_PRELOAD=%s to open it (the program sets RtsEnable)"
        % os.path.join(os.path.dirname(os.path.abspath(__file__)), "libptymodem.so"))
    try:
        serve(robot, port)
    finally:
        port.close()
        log("stopped, %s removed" % port.link_path)


if __name__ == "__main__":
    main()
