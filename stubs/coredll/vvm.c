/* Stand-in for the phone's coredll: the functions 004_VVM imports.
   - CreateEvent / CloseHandle: a named event is the file <name>.event in the device folder, locked
     (flock) while a handle is open, so that a second open of the name, in this process or another,
     sets last error 183 (ERROR_ALREADY_EXISTS). Nothing here waits on or signals events.
   - CreateFile("BAG0:") / DeviceIoControl: the Bluetooth audio gateway. Opening (1) or closing (2)
     the audio link succeeds when state.txt says a hands-free device is connected
     (BluetoothStateHandsFreeControl=1 or BluetoothStateHandsFreeAudio=1), and then sets
     BluetoothStateHandsFreeAudio in state.txt to 1 or 0; each request is recorded in audio.txt.
   - waveOutMessage: records the request (the audio route) in audio.txt and reports success.
   - GetMessage / DispatchMessage / PostThreadMessage: a message queue per thread (thread id = the
     system's); there are no windows, so messages are thread messages and WM_QUIT ends GetMessage.
   - SystemIdleTimerReset: resets the display's screen-saver timer, the idle timer of this machine.
   Mono reads errno as the last error of SetLastError imports, so errno carries it. */
#define _GNU_SOURCE
#include <errno.h>
#include <pthread.h>
#include <string.h>
#include <sys/file.h>
#include <sys/syscall.h>
#include <time.h>
#include <unistd.h>
#include <X11/Xlib.h>
#include "device.h"

#define ERROR_FILE_NOT_FOUND 2
#define ERROR_INVALID_HANDLE 6
#define ERROR_ALREADY_EXISTS 183
#define IOCTL_AG_OPEN_AUDIO 1
#define IOCTL_AG_CLOSE_AUDIO 2
#define WM_QUIT 0x0012
#define QUEUE_SIZE 64

typedef struct { int gateway; FILE *name; } vvm_handle;

static int vvm_state_flag(const char *name)
{
    char line[1024];
    size_t length = strlen(name);
    int on = 0;
    FILE *f = device_open("state.txt", "r");
    if (!f)
        return 0;
    while (fgets(line, sizeof line, f))
        if (strncmp(line, name, length) == 0 && line[length] == '=')
            on = line[length + 1] == '1';
    fclose(f);
    return on;
}

/* Sets one Name=value line of state.txt (replaced whole, so readers never see half of it). */
static void vvm_set_state_flag(const char *name, int on)
{
    char line[1024], text[16384] = "", from[4096], to[4096];
    const char *dir = getenv("DEVICE_DIR");
    size_t length = strlen(name), used = 0;
    int found = 0;
    FILE *f = device_open("state.txt", "r");
    while (f && fgets(line, sizeof line, f) && used + sizeof line < sizeof text) {
        if (strncmp(line, name, length) == 0 && line[length] == '=')
            found = snprintf(line, sizeof line, "%s=%d\n", name, on);
        used += snprintf(text + used, sizeof text - used, "%s", line);
    }
    if (f)
        fclose(f);
    if (!found)
        snprintf(text + used, sizeof text - used, "%s=%d\n", name, on);
    if (!(f = device_open("state.txt.new", "w")))
        return;
    fputs(text, f);
    fclose(f);
    snprintf(from, sizeof from, "%s/state.txt.new", dir && *dir ? dir : ".");
    snprintf(to, sizeof to, "%s/state.txt", dir && *dir ? dir : ".");
    rename(from, to);
}

void *CreateEvent(void *attributes, int manualReset, int initialState, const char *name)
{
    char file[512];
    vvm_handle *h = calloc(1, sizeof *h);
    int exists = 0;
    if (name && *name) {
        snprintf(file, sizeof file, "%s.event", name);
        h->name = device_open(file, "ae"); /* not inherited by started programs */
        if (!h->name) {
            free(h);
            return NULL; /* errno tells why */
        }
        exists = flock(fileno(h->name), LOCK_EX | LOCK_NB) != 0;
    }
    errno = exists ? ERROR_ALREADY_EXISTS : 0;
    return h;
}

void *CreateFile(const char *name, unsigned access, unsigned share, void *attributes,
                 unsigned disposition, unsigned flags, void *templateFile)
{
    vvm_handle *h;
    if (!name || strcmp(name, "BAG0:") != 0) {
        errno = ERROR_FILE_NOT_FOUND;
        return (void *)-1; /* INVALID_HANDLE_VALUE: no other device here */
    }
    h = calloc(1, sizeof *h);
    h->gateway = 1;
    errno = 0;
    return h;
}

int CloseHandle(void *handle)
{
    vvm_handle *h = handle;
    if (!h || handle == (void *)-1) {
        errno = ERROR_INVALID_HANDLE;
        return 0;
    }
    if (h->name)
        fclose(h->name); /* releases the event's name */
    free(h);
    errno = 0;
    return 1;
}

int DeviceIoControl(void *device, int code, void *in, int inSize, void *out, int outSize,
                    int *bytesReturned, void *overlapped)
{
    vvm_handle *h = device;
    int connected;
    FILE *f;
    if (!h || device == (void *)-1 || !h->gateway || (code != IOCTL_AG_OPEN_AUDIO && code != IOCTL_AG_CLOSE_AUDIO))
        return 0;
    connected = vvm_state_flag("BluetoothStateHandsFreeControl") || vvm_state_flag("BluetoothStateHandsFreeAudio");
    if ((f = device_open("audio.txt", "a"))) {
        fprintf(f, "Bluetooth %s audio: %s\n", code == IOCTL_AG_OPEN_AUDIO ? "open" : "close",
                connected ? "done" : "failed, no hands-free device connected");
        fclose(f);
    }
    if (connected)
        vvm_set_state_flag("BluetoothStateHandsFreeAudio", code == IOCTL_AG_OPEN_AUDIO);
    if (bytesReturned)
        *bytesReturned = 0;
    return connected;
}

int waveOutMessage(unsigned device, int message, int param1, int param2)
{
    FILE *f = device_open("audio.txt", "a");
    if (f) {
        /* 0x044A is the Samsung routing message: 1, 1 = earpiece, 0, 0 = speaker. */
        fprintf(f, "waveOutMessage device=%u message=0x%04X param1=%d param2=%d%s\n", device, message, param1, param2,
                message != 0x044A ? "" : param1 ? " (route: earpiece)" : " (route: speaker)");
        fclose(f);
    }
    return 0;
}

typedef struct { void *hwnd; unsigned message; int wParam; int lParam; unsigned time; int x, y; } vvm_msg;
typedef struct vvm_queue { long thread; vvm_msg messages[QUEUE_SIZE]; int first, count; struct vvm_queue *next; } vvm_queue;
static pthread_mutex_t vvm_lock = PTHREAD_MUTEX_INITIALIZER;
static pthread_cond_t vvm_posted = PTHREAD_COND_INITIALIZER;
static vvm_queue *vvm_queues;

static vvm_queue *vvm_queue_of(long thread, int create)
{
    vvm_queue *q;
    for (q = vvm_queues; q; q = q->next)
        if (q->thread == thread)
            return q;
    if (!create)
        return NULL;
    q = calloc(1, sizeof *q);
    q->thread = thread;
    q->next = vvm_queues;
    vvm_queues = q;
    return q;
}

/* Waits for the next message posted to the calling thread; 0 for WM_QUIT. hwnd and the filter are
   not used: there are only thread messages. */
int GetMessage(vvm_msg *msg, int hwnd, unsigned filterMin, unsigned filterMax)
{
    vvm_queue *q;
    pthread_mutex_lock(&vvm_lock);
    q = vvm_queue_of(syscall(SYS_gettid), 1);
    while (q->count == 0)
        pthread_cond_wait(&vvm_posted, &vvm_lock);
    *msg = q->messages[q->first];
    q->first = (q->first + 1) % QUEUE_SIZE;
    q->count--;
    pthread_mutex_unlock(&vvm_lock);
    return msg->message != WM_QUIT;
}

/* Thread messages have no window to go to. */
int DispatchMessage(vvm_msg *msg)
{
    return 0;
}

/* Fails (0) when the thread has no queue yet, i.e. has not called GetMessage, or its queue is full. */
int PostThreadMessage(int thread, unsigned message, unsigned wParam, unsigned lParam)
{
    struct timespec now;
    vvm_queue *q;
    vvm_msg *m;
    int posted = 0;
    pthread_mutex_lock(&vvm_lock);
    q = vvm_queue_of(thread, 0);
    if (q && q->count < QUEUE_SIZE) {
        clock_gettime(CLOCK_MONOTONIC, &now);
        m = &q->messages[(q->first + q->count++) % QUEUE_SIZE];
        memset(m, 0, sizeof *m);
        m->message = message;
        m->wParam = (int)wParam;
        m->lParam = (int)lParam;
        m->time = (unsigned)(now.tv_sec * 1000 + now.tv_nsec / 1000000);
        pthread_cond_broadcast(&vvm_posted);
        posted = 1;
    }
    pthread_mutex_unlock(&vvm_lock);
    return posted;
}

void SystemIdleTimerReset(void)
{
    Display *display = XOpenDisplay(NULL);
    if (display) {
        XResetScreenSaver(display);
        XCloseDisplay(display);
    }
}
