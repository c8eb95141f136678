/*
 * ptymodem.c - stand-in for the modem-control lines (RTS, DTR, CTS, DSR, CD) of a
 * real serial port, for the pseudo-terminal the robot stand-in (robot.py) offers.
 *
 * Melvivex sets SerialPort.RtsEnable = true before Open(). Mono then calls
 * ioctl(TIOCMGET / TIOCMSET) on the port, which a Linux pseudo-terminal refuses
 * with ENOTTY ("Inappropriate ioctl for device"), so Open() fails. Preloaded
 * into Mono, this library answers those ioctls for pseudo-terminal slaves
 * (/dev/pts/N) only: it keeps the RTS/DTR bits each open port sets and reports
 * CTS, DSR and CD as on (the robot is there). Every other ioctl, and these on
 * any other device, go to the C library unchanged.
 *
 * Build:  gcc -shared -fPIC -o libptymodem.so ptymodem.c -ldl
 * Use:    LD_PRELOAD=/path/to/libptymodem.so mono Melvivex.exe
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>
#include <sys/stat.h>
#include <sys/sysmacros.h>

#define MAX_FDS 1024

static int line_bits[MAX_FDS];   /* RTS/DTR as set through TIOCMSET/BIS/BIC */

typedef int (*ioctl_fn)(int, unsigned long, ...);

static int is_pty_slave(int fd)
{
    struct stat st;
    if (fstat(fd, &st) != 0 || !S_ISCHR(st.st_mode))
        return 0;
    unsigned int major_no = major(st.st_rdev);
    return major_no >= 136 && major_no <= 143;   /* Unix98 pty slaves */
}

int ioctl(int fd, unsigned long request, ...)
{
    static ioctl_fn real_ioctl = 0;
    if (real_ioctl == 0)
        real_ioctl = (ioctl_fn)dlsym(RTLD_NEXT, "ioctl");

    va_list ap;
    va_start(ap, request);
    void *arg = va_arg(ap, void *);
    va_end(ap);

    int ret = real_ioctl(fd, request, arg);
    if (ret == 0 || (errno != ENOTTY && errno != EINVAL))
        return ret;
    if (request != TIOCMGET && request != TIOCMSET && request != TIOCMBIS && request != TIOCMBIC)
        return ret;
    if (fd < 0 || fd >= MAX_FDS || arg == 0 || !is_pty_slave(fd))
        return ret;

    int *bits = (int *)arg;
    int settable = TIOCM_RTS | TIOCM_DTR;
    switch (request) {
    case TIOCMGET:
        *bits = line_bits[fd] | TIOCM_CTS | TIOCM_DSR | TIOCM_CD;
        break;
    case TIOCMSET:
        line_bits[fd] = *bits & settable;
        break;
    case TIOCMBIS:
        line_bits[fd] |= *bits & settable;
        break;
    case TIOCMBIC:
        line_bits[fd] &= ~*bits;
        break;
    }
    errno = 0;
    return 0;
}
