/*
 * Stand-in for coredll.dll, the Windows CE system library, for Mono on Linux (loaded as libcoredll.so):
 * the named mutex that GameForm.StartGame takes so that one copy of the game runs at a time.
 * CreateMutex takes a lock on a file named after the mutex in the temp folder, held until
 * ReleaseMutex or the process's exit; when another process holds it, the last error
 * (errno, which Mono hands to Marshal.GetLastWin32Error) is ERROR_ALREADY_EXISTS.
 */
#include <errno.h>
#include <fcntl.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <sys/file.h>
#include <unistd.h>

#define ERROR_ALREADY_EXISTS 183

intptr_t CreateMutex(void *attributes, int initialOwner, const char *name)
{
    const char *folder = getenv("TMPDIR");
    char path[4096];
    snprintf(path, sizeof path, "%s/%s.mutex", folder ? folder : "/tmp", name);
    int handle = open(path, O_RDWR | O_CREAT, 0600);
    if (handle >= 0)
        errno = flock(handle, LOCK_EX | LOCK_NB) == 0 ? 0 : ERROR_ALREADY_EXISTS;
    return handle;
}

int ReleaseMutex(intptr_t handle)
{
    return close((int)handle) == 0;
}
