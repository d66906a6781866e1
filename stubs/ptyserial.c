/* Stand-in for the modem-control lines of a serial port, for the device stand-ins on
   pseudo-terminals: Mono's SerialPort sets DTR/RTS with TIOCMBIS/TIOCMBIC/TIOCMGET/TIOCMSET,
   which a pty refuses (ENOTTY). Preloaded into Mono (LD_PRELOAD), it answers those four requests
   with success when the real call refuses them (TIOCMGET: no line set) and passes every other
   call through. Build: gcc -shared -fPIC -o ptyserial.so ptyserial.c -ldl */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real)(int, unsigned long, ...);
    va_list ap;
    va_start(ap, request);
    void *arg = va_arg(ap, void *);
    va_end(ap);
    if (!real) real = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    int r = real(fd, request, arg);
    if (r == -1 && errno == ENOTTY &&
        (request == TIOCMBIS || request == TIOCMBIC || request == TIOCMGET || request == TIOCMSET)) {
        if (request == TIOCMGET) *(int *)arg = 0;
        errno = 0;
        return 0;
    }
    return r;
}
