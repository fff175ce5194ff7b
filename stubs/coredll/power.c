/* Stand-in for the phone's coredll: power management.
   SetSystemPowerState cannot reset this machine; it records the request in power.txt
   of the device folder, one line per call, and reports success. */
#include "device.h"

int SetSystemPowerState(const char *state, int flags, int options)
{
    FILE *f = device_open("power.txt", "a");
    if (!f)
        return 0;
    fprintf(f, "SetSystemPowerState state=%s flags=0x%08X options=%d\n", state ? state : "(null)", flags, options);
    fclose(f);
    return 1;
}
