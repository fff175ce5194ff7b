/* Stand-in for the phone's MMS composer, MMSLite.dll, whose export #3 opens a new MMS with an
   attachment, a subject and a body. Here the composed message is recorded in mms.txt of the
   device folder ($DEVICE_DIR). Returns 0, or 2 (file not found) when the attachment is missing. */
#include <unistd.h>
#include "../coredll/device.h"

int LaunchByCommand(const char *filePath, const char *subject, const char *body)
{
    FILE *f;
    if (!filePath || access(filePath, R_OK) != 0)
        return 2;
    f = device_open("mms.txt", "a");
    if (!f)
        return 3;
    fprintf(f, "attachment=%s\nsubject=%s\nbody=%s\n\n", filePath, subject ? subject : "", body ? body : "");
    fclose(f);
    return 0;
}
