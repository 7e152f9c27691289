/*
 * STAND-IN for Windows itself: the few kernel32.dll / coredll.dll entry points the programs
 * P/Invoke and Mono lacks (CreateMutex, ReleaseMutex, SetSystemTime; GetSystemTime to read back).
 * Built into libwin32stand.so (stubs/win32/Win32.targets) and mapped with a Mono <dllmap> in the
 * program's .config. Not project code.
 *
 * CreateMutex: a named mutex is an flock()ed file /tmp/<name>.<display>.mutex held for the life of
 * the process; a second CreateMutex of the same name (this or another process) returns a handle
 * with the last error ERROR_ALREADY_EXISTS (183), as Windows does. Names are per X display, as
 * Windows names are per session. Mono's SetLastError reads errno.
 * SetSystemTime never changes this machine's clock: it keeps the requested UTC time (as an offset
 * from the real clock) and GetSystemTime returns the kept time as it runs on.
 */
#include <errno.h>
#include <fcntl.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/file.h>
#include <sys/time.h>
#include <time.h>
#include <unistd.h>

#define ERROR_INVALID_HANDLE 6
#define ERROR_INVALID_PARAMETER 87
#define ERROR_ALREADY_EXISTS 183

typedef struct
{
    short wYear, wMonth, wDayOfWeek, wDay, wHour, wMinute, wSecond, wMilliseconds;
} SYSTEMTIME;

/* milliseconds added to the real clock by SetSystemTime */
static long long clock_offset_ms = 0;

static long long now_ms(void)
{
    struct timeval tv;
    gettimeofday(&tv, NULL);
    return (long long)tv.tv_sec * 1000 + tv.tv_usec / 1000;
}

void *CreateMutex(void *attributes, int initialOwner, const char *name)
{
    char path[512];
    int fd;
    int lastError = 0;
    const char *display = getenv("DISPLAY");

    (void)attributes;
    (void)initialOwner;
    snprintf(path, sizeof(path), "/tmp/%s.%s.mutex", name != NULL ? name : "unnamed",
             display != NULL ? display : "");
    fd = open(path, O_RDWR | O_CREAT | O_CLOEXEC, 0666);
    if (fd < 0)
    {
        errno = ERROR_INVALID_PARAMETER;
        return NULL;
    }
    if (name != NULL && flock(fd, LOCK_EX | LOCK_NB) != 0)
    {
        lastError = ERROR_ALREADY_EXISTS;
    }
    errno = lastError;
    return (void *)(long)(fd + 1);
}

int ReleaseMutex(void *handle)
{
    /* The name stays taken while the handle is open, as on Windows. */
    errno = handle != NULL ? 0 : ERROR_INVALID_HANDLE;
    return handle != NULL;
}

int SetSystemTime(const SYSTEMTIME *st)
{
    struct tm tm;
    time_t seconds;

    if (st == NULL || st->wMonth < 1 || st->wMonth > 12 || st->wDay < 1 || st->wDay > 31 ||
        st->wHour < 0 || st->wHour > 23 || st->wMinute < 0 || st->wMinute > 59 ||
        st->wSecond < 0 || st->wSecond > 59 || st->wMilliseconds < 0 || st->wMilliseconds > 999)
    {
        errno = ERROR_INVALID_PARAMETER;
        return 0;
    }
    memset(&tm, 0, sizeof(tm));
    tm.tm_year = st->wYear - 1900;
    tm.tm_mon = st->wMonth - 1;
    tm.tm_mday = st->wDay;
    tm.tm_hour = st->wHour;
    tm.tm_min = st->wMinute;
    tm.tm_sec = st->wSecond;
    seconds = timegm(&tm);
    clock_offset_ms = (long long)seconds * 1000 + st->wMilliseconds - now_ms();
    errno = 0;
    return 1;
}

void GetSystemTime(SYSTEMTIME *st)
{
    long long ms = now_ms() + clock_offset_ms;
    time_t seconds = (time_t)(ms / 1000);
    struct tm tm;

    gmtime_r(&seconds, &tm);
    st->wYear = (short)(tm.tm_year + 1900);
    st->wMonth = (short)(tm.tm_mon + 1);
    st->wDayOfWeek = (short)tm.tm_wday;
    st->wDay = (short)tm.tm_mday;
    st->wHour = (short)tm.tm_hour;
    st->wMinute = (short)tm.tm_min;
    st->wSecond = (short)tm.tm_sec;
    st->wMilliseconds = (short)(ms % 1000);
}
