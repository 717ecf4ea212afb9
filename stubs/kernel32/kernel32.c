/*
 * Stand-in for the few Windows console calls (kernel32.dll) of the batch program's
 * Batch.ConsoleEx, for Mono on Linux: it answers from the real terminal (isatty, TIOCGWINSZ).
 * Mapped to kernel32.dll by the <dllmap> in OKSTRA-Skript.exe.config. Not the Windows library.
 */
#include <fcntl.h>
#include <stdint.h>
#include <sys/ioctl.h>
#include <sys/stat.h>
#include <unistd.h>

typedef struct { short X, Y; } CoOrd;
typedef struct { short Left, Top, Right, Bottom; } SmallRect;
typedef struct {
    CoOrd dwSize;
    CoOrd dwCursorPosition;
    short wAttributes;
    SmallRect srWindow;
    CoOrd dwMaximumWindowSize;
} ConsoleScreenBufferInfo;

enum { FILE_TYPE_UNKNOWN, FILE_TYPE_DISK, FILE_TYPE_CHAR, FILE_TYPE_PIPE };

/* StdIn = -10, StdOut = -11, StdErr = -12 become the handles 1, 2, 3 (file descriptor + 1). */
intptr_t GetStdHandle(int nStdHandle)
{
    if (nStdHandle > -10 || nStdHandle < -12) return -1;
    return -10 - nStdHandle + 1;
}

int GetFileType(intptr_t hFile)
{
    struct stat st;
    int fd = (int)hFile - 1;
    if (fd < 0 || fstat(fd, &st) != 0) return FILE_TYPE_UNKNOWN;
    if (isatty(fd)) return FILE_TYPE_CHAR;
    if (S_ISREG(st.st_mode)) return FILE_TYPE_DISK;
    if (S_ISFIFO(st.st_mode) || S_ISSOCK(st.st_mode)) return FILE_TYPE_PIPE;
    return FILE_TYPE_UNKNOWN;
}

/* The size of the terminal the program runs in: the handle's own, else that of any standard
 * descriptor or of /dev/tty that is a terminal. Fails when there is none. */
int GetConsoleScreenBufferInfo(intptr_t hConsoleOutput, ConsoleScreenBufferInfo *info)
{
    struct winsize ws;
    int fds[] = { (int)hConsoleOutput - 1, 1, 2, 0 };
    int found = 0;
    for (unsigned i = 0; i < sizeof fds / sizeof fds[0] && !found; i++)
        found = fds[i] >= 0 && ioctl(fds[i], TIOCGWINSZ, &ws) == 0 && ws.ws_col > 0;
    if (!found) {
        int tty = open("/dev/tty", O_RDONLY);
        found = tty >= 0 && ioctl(tty, TIOCGWINSZ, &ws) == 0 && ws.ws_col > 0;
        if (tty >= 0) close(tty);
    }
    if (!found || info == 0) return 0;
    info->dwSize.X = (short)ws.ws_col;
    info->dwSize.Y = (short)ws.ws_row;
    info->dwCursorPosition.X = 0;
    info->dwCursorPosition.Y = 0;
    info->wAttributes = 0;
    info->srWindow.Left = 0;
    info->srWindow.Top = 0;
    info->srWindow.Right = (short)(ws.ws_col - 1);
    info->srWindow.Bottom = (short)(ws.ws_row - 1);
    info->dwMaximumWindowSize = info->dwSize;
    return 1;
}
