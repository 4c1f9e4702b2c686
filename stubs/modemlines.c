/*
 * Stand-in help for Mono's SerialPort on a pseudo-terminal, loaded with LD_PRELOAD.
 * 1. A pseudo-terminal has no modem lines: the ioctls that read or set them fail, and Mono's
 *    SerialPort.Open gives up ("Inappropriate ioctl for device"). On a terminal this library
 *    answers them as a port whose lines are up.
 * 2. Mono's SerialPort.ReadExisting reads BytesToRead bytes, and when that is 0 it still waits
 *    for input (up to ReadTimeout, forever by default) before it reads nothing. A wait on a
 *    terminal right after its byte count was read as 0 in the same thread returns at once.
 * Every other call goes to the C library unchanged.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <poll.h>
#include <stdarg.h>
#include <sys/ioctl.h>
#include <unistd.h>

static __thread int empty_terminal = -1;

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, ...);
    va_list args;
    void *arg;
    int result;

    va_start(args, request);
    arg = va_arg(args, void *);
    va_end(args);
    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");

    empty_terminal = -1;
    result = real_ioctl(fd, request, arg);
    if (result == 0 && request == FIONREAD && *(int *)arg == 0 && isatty(fd))
        empty_terminal = fd;
    if (result == -1 && (errno == ENOTTY || errno == EINVAL) && isatty(fd)) {
        switch (request) {
        case TIOCMGET:
            *(int *)arg = TIOCM_DTR | TIOCM_RTS | TIOCM_CTS | TIOCM_DSR | TIOCM_CAR;
            return 0;
        case TIOCMSET:
        case TIOCMBIS:
        case TIOCMBIC:
            return 0;
        }
    }
    return result;
}

int poll(struct pollfd *fds, nfds_t count, int timeout)
{
    static int (*real_poll)(struct pollfd *, nfds_t, int);
    int empty = empty_terminal;

    if (!real_poll)
        real_poll = (int (*)(struct pollfd *, nfds_t, int))dlsym(RTLD_NEXT, "poll");
    empty_terminal = -1;
    if (count == 1 && fds[0].fd == empty && (fds[0].events & POLLIN)) {
        fds[0].revents = POLLIN;
        return 1;
    }
    return real_poll(fds, count, timeout);
}
