/* Stand-in helper: the phone's state lives in the device folder named by $DEVICE_DIR
   (the start script sets it up; the current folder when unset). */
#ifndef DEVICE_H
#define DEVICE_H
#include <stdio.h>
#include <stdlib.h>

static FILE *device_open(const char *name, const char *mode)
{
    char path[4096];
    const char *dir = getenv("DEVICE_DIR");
    snprintf(path, sizeof path, "%s/%s", dir && *dir ? dir : ".", name);
    return fopen(path, mode);
}
#endif
