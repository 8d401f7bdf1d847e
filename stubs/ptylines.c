/* Stand-in for a serial cable's modem lines, loaded with LD_PRELOAD.
 * Mono's SerialPort.Open() sets DTR through ioctl TIOCMGET/TIOCMSET, which a
 * pseudo-terminal answers with ENOTTY. For those two ioctls only, where the real
 * call fails with ENOTTY, the lines that TIOCMSET sets are kept and TIOCMGET
 * returns them; every other call goes through unchanged. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <stddef.h>
#include <sys/ioctl.h>

/* modem lines last set */
static int lines = 0;

/* ioctl, with modem lines kept here where the device has none */
int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, ...) = NULL;
    va_list ap;
    void *arg;
    int result;

    va_start(ap, request);
    arg = va_arg(ap, void *);
    va_end(ap);
    if (real_ioctl == NULL)
        real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    result = real_ioctl(fd, request, arg);
    if (result == -1 && errno == ENOTTY && (request == TIOCMGET || request == TIOCMSET))
    {
        if (request == TIOCMSET)
            lines = *(int *)arg;
        else
            *(int *)arg = lines;
        return 0;
    }
    return result;
}
