/*
 * Stand-in for a serial device's modem lines, used with a linked pseudo-terminal pair from socat
 * as the cable. A pty has no modem lines and no break, so the ioctls that read and set them fail,
 * and Mono's SerialPort cannot open it. Loaded with LD_PRELOAD, this library answers those ioctls
 * when the device itself refuses them: it keeps the DTR/RTS bits and the break state of each file
 * descriptor. Every other ioctl, and every one the device answers, goes to the real ioctl.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

#define MAX_FDS 1024

static int modem_bits[MAX_FDS];
static int break_on[MAX_FDS];

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, ...);
    va_list args;
    void *arg;
    int ret;

    va_start(args, request);
    arg = va_arg(args, void *);
    va_end(args);

    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    ret = real_ioctl(fd, request, arg);
    if (ret == 0 || fd < 0 || fd >= MAX_FDS || (errno != EINVAL && errno != ENOTTY))
        return ret;

    switch (request)
    {
    case TIOCMGET:
        *(int *)arg = modem_bits[fd];
        return 0;
    case TIOCMSET:
        modem_bits[fd] = *(int *)arg;
        return 0;
    case TIOCMBIS:
        modem_bits[fd] |= *(int *)arg;
        return 0;
    case TIOCMBIC:
        modem_bits[fd] &= ~*(int *)arg;
        return 0;
    case TIOCSBRK:
        break_on[fd] = 1;
        return 0;
    case TIOCCBRK:
        break_on[fd] = 0;
        return 0;
    }
    return ret;
}
