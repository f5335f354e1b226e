/*
 * STAND-IN for the native CodeUtil2 reader driver (libCodeUtil2.so), which cannot be had here.
 * It simulates barcode readers plainly; no hardware is touched. It exports the 27 Code_* entry points
 * that RensaNor.CodeUtilSharp.Native.Legacy's CodeUtil2.cs imports, with the signatures its LibraryImports declare.
 *
 * Setting: environment variable CODEUTIL2_DEVICES lists the readers, entries separated by ';', each
 * "Type=path" with Type one of the XmlEnum names of CommunicationType (Serial_Port, Hid_Keyboard,
 * Hid_Vendor, Hid_BaseStation, Hid_BaseStationDevice, Serial_Port_CDC, Vcom_Port, Hid_KBBaseStation,
 * WebSocket_Port; a relay reader's path is its IP address). Unset, it is
 * "Hid_Vendor=usb-1;Serial_Port=/dev/ttyS0"; set but empty, no reader is listed. It is read again by
 * every Code_GetDeviceList / Code_DetectDevices: a listed reader keeps its handle, a new entry gets a
 * new handle, a reader no longer listed is gone (it can still be closed). Listing again leaves open
 * readers open.
 *
 * What the simulated readers do:
 * - Code_SendCommand queues the command; the stand-in's own thread answers at once through the
 *   receive-data callback (the command echoed back). ENIMPET{n} picks the image format (2 Pgm,
 *   3 Jpeg, 4 Bmp, else Raw), ENIMPJQ{n} the JPEG compression level (0..100, higher is coarser),
 *   CDTPPPF{n} the field (0 high density: the centre quarter of the picture), and CDTPXEV1 captures:
 *   image progress 20..100, then progress -1 with the <IMAGE> header and the picture's bytes.
 *   CMMOSCMUK turns a vendor reader into a keyboard reader.
 * - Code_SwitchHidKeyboardToHidVendor turns a keyboard reader into a vendor one. Both switches
 *   re-enumerate the reader under a new handle and send the new list to every Code_Init2 callback.
 * - Code_DownloadFile / Code_DownloadFirmware read the file (missing: negative result), report
 *   progress and finish with FileComplete; an empty file is refused by the reader (FileDownloadError
 *   through the callback). A firmware raises the reader's build number; other files join its file list.
 *   Transfers need an open reader; their progress comes on the caller's thread, as the call blocks.
 * - Info calls answer from the reader's state: Code_GetReaderInfo the <RD> record, the base station,
 *   Bluetooth and battery calls a <BT> record, Code_GetCommSettings what Code_SetCommSettings stored.
 * - Errors are negative results: -1 bad argument, -2 unknown handle, -3 not open, -4 reader gone,
 *   -5 file not found, -6 buffer too small, -7 wrong mode. Code_DestroyDevice forgets a handle.
 * Strings returned through out parameters are malloc'd; .NET frees them with free.
 */
#define _GNU_SOURCE
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <math.h>
#include <sys/stat.h>

#define EXPORT __attribute__((visibility("default")))
#define DEFAULT_DEVICES "Hid_Vendor=usb-1;Serial_Port=/dev/ttyS0"

enum { E_ARG = -1, E_HANDLE = -2, E_NOT_OPEN = -3, E_GONE = -4, E_FILE = -5, E_BUFFER = -6, E_MODE = -7 };
/* CodeFileDownloadStatus and FileType of RensaNor.CodeUtilSharp.Native.Legacy */
enum { FILE_ERROR = -1, FILE_DOWNLOADING = 0, FILE_INSTALLING, DEVICE_REBOOTING, DEVICE_DISCONNECTED,
       DEVICE_CONNECTED, FILE_COMPLETE, FILE_UPLOADING };
enum { TYPE_FIRMWARE = 0, TYPE_LICENSE = 1 };
enum { DATA_COMMAND_PACKET = 0 };

typedef int (*receive_cb)(intptr_t handle, int type, const uint8_t *buf, uint32_t len);
typedef int (*image_cb)(intptr_t handle, const uint8_t *hdr, uint32_t hdr_len, const uint8_t *img, uint32_t img_len, int progress);
typedef void (*notify_cb)(int status, const uint8_t *xml, uint32_t len);
typedef int (*progress_cb)(intptr_t handle, int status, int progress);

typedef struct file { char name[256]; long size; struct file *next; } file_t;

typedef struct reader {
    intptr_t handle;
    char origin[300];   /* the setting's entry this reader came from */
    char type[32], path[256];
    int listed, open, seen;
    receive_cb on_data;
    image_cb on_image;
    int format, level, field, build;
    char comm[256];
    file_t *files;
    struct reader *next;
} reader_t;

typedef struct event { intptr_t handle; char *text; int notify; struct event *next; } event_t;

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static pthread_cond_t queued = PTHREAD_COND_INITIALIZER, idle = PTHREAD_COND_INITIALIZER;
static pthread_once_t worker_once = PTHREAD_ONCE_INIT;
static pthread_t worker_thread;
static reader_t *readers;
static event_t *queue_head;
static intptr_t next_handle = 0x100, busy; /* busy: handle whose event runs now, -1 a notification */
static notify_cb *notifiers;   /* Code_Init2 callbacks; NULL where Code_UnInit removed one */
static int notifier_count;

static const char *types[] = { "Serial_Port", "Hid_Keyboard", "Hid_Vendor", "Hid_BaseStation",
    "Hid_BaseStationDevice", "Serial_Port_CDC", "Vcom_Port", "Hid_KBBaseStation", "WebSocket_Port" };

/* ---- readers and the device list (call with lock held) ---- */

static reader_t *find(intptr_t handle)
{
    for (reader_t *r = readers; r; r = r->next)
        if (r->handle == handle) return r;
    return NULL;
}

static reader_t *add_reader(const char *origin, const char *type, const char *path)
{
    reader_t *r = calloc(1, sizeof *r), **tail = &readers;
    r->handle = next_handle++;
    snprintf(r->origin, sizeof r->origin, "%s", origin);
    snprintf(r->type, sizeof r->type, "%s", type);
    snprintf(r->path, sizeof r->path, "%s", path);
    snprintf(r->comm, sizeof r->comm, "115200,8,N,1");
    r->listed = 1;
    r->format = 1;
    r->field = 2;
    while (*tail) tail = &(*tail)->next;
    *tail = r;
    return r;
}

static void refresh(void)
{
    const char *setting = getenv("CODEUTIL2_DEVICES");
    char *list = strdup(setting ? setting : DEFAULT_DEVICES), *save = NULL;
    for (reader_t *r = readers; r; r = r->next) r->seen = 0;
    for (char *entry = strtok_r(list, ";", &save); entry; entry = strtok_r(NULL, ";", &save)) {
        char *eq = strchr(entry, '=');
        size_t known = 0;
        if (!eq) continue;
        *eq = 0;
        while (known < sizeof types / sizeof *types && strcmp(types[known], entry)) known++;
        if (known == sizeof types / sizeof *types) {
            fprintf(stderr, "CodeUtil2 stand-in: unknown reader type '%s' skipped\n", entry);
            continue;
        }
        char origin[300];
        snprintf(origin, sizeof origin, "%s=%s", entry, eq + 1);
        reader_t *r = readers;
        while (r && !(r->listed && !r->seen && !strcmp(r->origin, origin))) r = r->next;
        if (!r) r = add_reader(origin, entry, eq + 1);
        r->seen = 1;
    }
    for (reader_t *r = readers; r; r = r->next)
        if (!r->seen) r->listed = 0;
    free(list);
}

static char *device_list(void)
{
    size_t cap = 256, len;
    char *xml = malloc(cap);
    len = (size_t)sprintf(xml, "<CodeDevices>");
    for (reader_t *r = readers; r; r = r->next) {
        if (!r->listed) continue;
        size_t need = strlen(r->type) + strlen(r->path) + 128;
        if (len + need > cap) xml = realloc(xml, cap = (len + need) * 2);
        len += (size_t)sprintf(xml + len, "<device><type>%s</type><path>%s</path><devHandle>%lX</devHandle></device>",
                               r->type, r->path, (unsigned long)r->handle);
    }
    xml = realloc(xml, len + 32);
    strcpy(xml + len, "</CodeDevices>");
    return xml;
}

static int put_text(uint8_t *buf, uint32_t cap, const char *text)
{
    if (!buf || !cap) return E_ARG;
    if (strlen(text) + 1 > cap) { buf[0] = 0; return E_BUFFER; }
    strcpy((char *)buf, text);
    return 0;
}

/* ---- the stand-in's own thread: answers commands, sends notifications ---- */

static void run_event(event_t *ev);

static void *worker(void *arg)
{
    (void)arg;
    pthread_mutex_lock(&lock);
    for (;;) {
        while (!queue_head) pthread_cond_wait(&queued, &lock);
        event_t *ev = queue_head;
        queue_head = ev->next;
        busy = ev->notify ? -1 : ev->handle;
        pthread_mutex_unlock(&lock);
        run_event(ev);
        free(ev->text);
        free(ev);
        pthread_mutex_lock(&lock);
        busy = 0;
        pthread_cond_broadcast(&idle);
    }
    return NULL;
}

static void start_worker(void)
{
    pthread_create(&worker_thread, NULL, worker, NULL);
    pthread_detach(worker_thread);
}

static void enqueue(intptr_t handle, char *text, int notify)
{
    pthread_once(&worker_once, start_worker);
    event_t *ev = calloc(1, sizeof *ev), **tail = &queue_head;
    ev->handle = handle;
    ev->text = text;
    ev->notify = notify;
    while (*tail) tail = &(*tail)->next;
    *tail = ev;
    pthread_cond_signal(&queued);
}

/* Drops the queued events of a handle and waits until none of its callbacks runs (lock held). */
static void quiesce(intptr_t handle)
{
    for (event_t **p = &queue_head; *p;) {
        event_t *ev = *p;
        if (!ev->notify && ev->handle == handle) { *p = ev->next; free(ev->text); free(ev); }
        else p = &ev->next;
    }
    if (pthread_equal(pthread_self(), worker_thread)) return;
    while (busy == handle) pthread_cond_wait(&idle, &lock);
}

/* Re-enumerates a reader under a new handle and type, and tells every Init2 callback (lock held). */
static void switch_reader(reader_t *r, const char *type)
{
    r->listed = 0;
    add_reader(r->origin, type, r->path);
    enqueue(0, device_list(), 1);
}

/* ---- pictures ---- */

static uint8_t *picture(int field, int *w, int *h)
{
    static const char bars[] = "2112132211312231121132213";
    int fw = 160, fh = 120, x0 = 0, y0 = 0;
    *w = fw; *h = fh;
    if (field == 0) { *w = fw / 2; *h = fh / 2; x0 = fw / 4; y0 = fh / 4; }
    uint8_t *px = malloc((size_t)*w * *h);
    for (int y = 0; y < *h; y++)
        for (int x = 0; x < *w; x++) {
            int X = x + x0, Y = y + y0, v = 150 + X / 4, pos = 30, dark = 1;
            if (X >= 24 && X < 136 && Y >= 30 && Y < 90) {
                v = 235;
                for (const char *b = bars; *b && pos <= X; b++, dark = !dark) {
                    pos += (*b - '0') * 2;
                    if (X < pos && Y < 80) { v = dark ? 20 : 235; break; }
                }
            }
            px[y * *w + x] = (uint8_t)v;
        }
    return px;
}

typedef struct { uint8_t *data; size_t len, cap; uint32_t bits; int nbits; } out_t;

static void put(out_t *o, const void *src, size_t n)
{
    if (o->len + n > o->cap) o->data = realloc(o->data, o->cap = (o->len + n) * 2 + 256);
    memcpy(o->data + o->len, src, n);
    o->len += n;
}

static void put_bits(out_t *o, uint32_t value, int count)
{
    for (int i = count - 1; i >= 0; i--) {
        o->bits = (o->bits << 1) | ((value >> i) & 1);
        if (++o->nbits == 8) {
            uint8_t b = (uint8_t)o->bits, zero = 0;
            put(o, &b, 1);
            if (b == 0xFF) put(o, &zero, 1);
            o->bits = 0; o->nbits = 0;
        }
    }
}

static int category(int v) { int n = 0; for (v = abs(v); v; v >>= 1) n++; return n; }

static void put_value(out_t *o, int v, int size)
{
    if (size) put_bits(o, (uint32_t)(v < 0 ? v + (1 << size) - 1 : v), size);
}

/* Baseline grayscale JPEG with one flat quantiser and plain fixed-length Huffman codes. */
static void jpeg(out_t *o, const uint8_t *px, int w, int h, int level)
{
    int q = 1 + level / 2, zigzag[64], n = 0, prev_dc = 0;
    uint8_t ac_symbols[162], ac_code[256];
    for (int s = 0; s < 15; s++)
        for (int i = 0; i < 8; i++) {
            int row = s % 2 ? i : 7 - i, col = s - row;
            if (col >= 0 && col < 8) zigzag[n++] = row * 8 + col;
        }
    n = 0;
    ac_symbols[n++] = 0x00;
    ac_symbols[n++] = 0xF0;
    for (int run = 0; run < 16; run++)
        for (int size = 1; size <= 10; size++) ac_symbols[n++] = (uint8_t)(run << 4 | size);
    for (int i = 0; i < n; i++) ac_code[ac_symbols[i]] = (uint8_t)i;

    uint8_t hdr[] = { 0xFF, 0xD8, 0xFF, 0xDB, 0, 67, 0 };
    put(o, hdr, sizeof hdr);
    for (int i = 0; i < 64; i++) { uint8_t b = (uint8_t)q; put(o, &b, 1); }
    uint8_t sof[] = { 0xFF, 0xC0, 0, 11, 8, (uint8_t)(h >> 8), (uint8_t)h, (uint8_t)(w >> 8), (uint8_t)w, 1, 1, 0x11, 0 };
    put(o, sof, sizeof sof);
    uint8_t dht_dc[31 + 2] = { 0xFF, 0xC4, 0, 31, 0x00 };
    dht_dc[5 + 3] = 12;
    for (int i = 0; i < 12; i++) dht_dc[21 + i] = (uint8_t)i;
    put(o, dht_dc, sizeof dht_dc);
    uint8_t dht_ac[21] = { 0xFF, 0xC4, 0, 181, 0x10 };
    dht_ac[5 + 7] = 162;
    put(o, dht_ac, sizeof dht_ac);
    put(o, ac_symbols, 162);
    uint8_t sos[] = { 0xFF, 0xDA, 0, 8, 1, 1, 0x00, 0, 63, 0 };
    put(o, sos, sizeof sos);

    for (int by = 0; by < h; by += 8)
        for (int bx = 0; bx < w; bx += 8) {
            double f[64];
            int c[64];
            for (int y = 0; y < 8; y++)
                for (int x = 0; x < 8; x++) {
                    int sx = bx + x < w ? bx + x : w - 1, sy = by + y < h ? by + y : h - 1;
                    f[y * 8 + x] = px[sy * w + sx] - 128.0;
                }
            for (int v = 0; v < 8; v++)
                for (int u = 0; u < 8; u++) {
                    double sum = 0;
                    for (int y = 0; y < 8; y++)
                        for (int x = 0; x < 8; x++)
                            sum += f[y * 8 + x] * cos((2 * x + 1) * u * M_PI / 16) * cos((2 * y + 1) * v * M_PI / 16);
                    sum *= (u ? 1 : M_SQRT1_2) * (v ? 1 : M_SQRT1_2) / 4;
                    c[v * 8 + u] = (int)lround(sum / q);
                }
            int dc = c[0], diff = dc - prev_dc, run = 0;
            prev_dc = dc;
            put_bits(o, (uint32_t)category(diff), 4);
            put_value(o, diff, category(diff));
            for (int k = 1; k < 64; k++) {
                int v = c[zigzag[k]];
                if (!v) { run++; continue; }
                for (; run >= 16; run -= 16) put_bits(o, ac_code[0xF0], 8);
                put_bits(o, ac_code[run << 4 | category(v)], 8);
                put_value(o, v, category(v));
                run = 0;
            }
            if (run) put_bits(o, ac_code[0x00], 8);
        }
    if (o->nbits) put_bits(o, 0x7F, 8 - o->nbits);
    uint8_t eoi[] = { 0xFF, 0xD9 };
    put(o, eoi, sizeof eoi);
}

static void encode(out_t *o, const uint8_t *px, int w, int h, int format, int level, const char **name)
{
    char text[64];
    switch (format) {
    case 2:
        *name = "Pgm";
        put(o, text, (size_t)sprintf(text, "P5\n%d %d\n255\n", w, h));
        put(o, px, (size_t)w * h);
        break;
    case 3:
        *name = "Jpeg";
        jpeg(o, px, w, h, level);
        break;
    case 4: {
        *name = "Bmp";
        uint32_t stride = ((uint32_t)w * 3 + 3) & ~3u, size = 54 + stride * (uint32_t)h;
        uint32_t fields[] = { size, 0, 54, 40, (uint32_t)w, (uint32_t)h };
        uint16_t planes[] = { 1, 24 };
        uint32_t rest[] = { 0, stride * (uint32_t)h, 2835, 2835, 0, 0 };
        put(o, "BM", 2); put(o, fields, sizeof fields); put(o, planes, sizeof planes); put(o, rest, sizeof rest);
        for (int y = h - 1; y >= 0; y--) {
            uint8_t row[1024] = { 0 };
            for (int x = 0; x < w; x++) memset(row + x * 3, px[y * w + x], 3);
            put(o, row, stride);
        }
        break;
    }
    default:
        *name = "Raw";
        put(o, px, (size_t)w * h);
    }
}

/* ---- command handling on the stand-in's thread ---- */

/* Callbacks of an open reader, read under the lock (0 when it is no longer open). */
static int callbacks(intptr_t handle, receive_cb *on_data, image_cb *on_image)
{
    pthread_mutex_lock(&lock);
    reader_t *r = find(handle);
    int open = r && r->open;
    if (open) { *on_data = r->on_data; *on_image = r->on_image; }
    pthread_mutex_unlock(&lock);
    return open;
}

static void run_event(event_t *ev)
{
    if (ev->notify) {
        pthread_mutex_lock(&lock);
        int count = notifier_count;
        notify_cb *copy = malloc(sizeof *copy * (size_t)(count + 1));
        memcpy(copy, notifiers, sizeof *copy * (size_t)count);
        pthread_mutex_unlock(&lock);
        for (int i = 0; i < count; i++)
            if (copy[i]) copy[i](0, (const uint8_t *)ev->text, (uint32_t)strlen(ev->text));
        free(copy);
        return;
    }
    const char *cmd = ev->text;
    receive_cb on_data;
    image_cb on_image;
    int format = 1, level = 0, field = 2;
    pthread_mutex_lock(&lock);
    reader_t *r = find(ev->handle);
    if (r && r->open) {
        if (!strncmp(cmd, "ENIMPET", 7)) r->format = atoi(cmd + 7);
        else if (!strncmp(cmd, "ENIMPJQ", 7)) r->level = atoi(cmd + 7);
        else if (!strncmp(cmd, "CDTPPPF", 7)) r->field = atoi(cmd + 7);
        format = r->format; level = r->level; field = r->field;
    }
    pthread_mutex_unlock(&lock);

    if (!callbacks(ev->handle, &on_data, &on_image)) return;
    on_data(ev->handle, DATA_COMMAND_PACKET, (const uint8_t *)cmd, (uint32_t)strlen(cmd));

    if (!strcmp(cmd, "CDTPXEV1")) {
        int w, h;
        const char *name;
        char header[160];
        out_t o = { 0 };
        uint8_t *px = picture(field, &w, &h);
        encode(&o, px, w, h, format, level, &name);
        free(px);
        for (int p = 20; p <= 100; p += 20)
            if (callbacks(ev->handle, &on_data, &on_image)) on_image(ev->handle, NULL, 0, NULL, 0, p);
        snprintf(header, sizeof header, "<IMAGE><TYPE>%s</TYPE><WIDTH>%d</WIDTH><HEIGHT>%d</HEIGHT></IMAGE>", name, w, h);
        if (callbacks(ev->handle, &on_data, &on_image))
            on_image(ev->handle, (const uint8_t *)header, (uint32_t)strlen(header), o.data, (uint32_t)o.len, -1);
        free(o.data);
    } else if (!strcmp(cmd, "CMMOSCMUK")) {
        pthread_mutex_lock(&lock);
        r = find(ev->handle);
        if (r && r->listed && !strcmp(r->type, "Hid_Vendor")) switch_reader(r, "Hid_Keyboard");
        pthread_mutex_unlock(&lock);
    }
}

/* ---- file transfers (callbacks on the caller's thread, as the call blocks) ---- */

static int transfer(intptr_t handle, const char *file_name, int file_type, progress_cb progress, int need_handle)
{
    struct stat st;
    pthread_mutex_lock(&lock);
    reader_t *r = find(handle);
    int status = !need_handle ? 0 : !r ? E_HANDLE : !r->listed ? E_GONE : !r->open ? E_NOT_OPEN : 0;
    pthread_mutex_unlock(&lock);
    if (status) return status;
    if (!file_name || stat(file_name, &st) || !progress) return !progress ? E_ARG : E_FILE;
    if (st.st_size == 0) {
        progress(handle, FILE_ERROR, 0);
        return 0;
    }
    for (int p = 25; p < 100; p += 25) progress(handle, FILE_DOWNLOADING, p);
    if (file_type == TYPE_FIRMWARE) progress(handle, FILE_INSTALLING, 90);
    pthread_mutex_lock(&lock);
    if (need_handle && (r = find(handle)) != NULL) {
        if (file_type == TYPE_FIRMWARE) r->build++;
        else {
            const char *base = strrchr(file_name, '/');
            file_t *f = calloc(1, sizeof *f);
            snprintf(f->name, sizeof f->name, "%s", base ? base + 1 : file_name);
            f->size = (long)st.st_size;
            f->next = r->files;
            r->files = f;
        }
    }
    pthread_mutex_unlock(&lock);
    progress(handle, FILE_COMPLETE, 100);
    return 0;
}

/* ---- exports ---- */

EXPORT int Code_Init(void) { return 0; }

EXPORT int Code_Init2(notify_cb handler)
{
    if (!handler) return E_ARG;
    pthread_mutex_lock(&lock);
    notifiers = realloc(notifiers, sizeof *notifiers * (size_t)(notifier_count + 1));
    notifiers[notifier_count++] = handler;
    pthread_mutex_unlock(&lock);
    return 0;
}

EXPORT int Code_UnInit(notify_cb handler)
{
    int result = E_ARG;
    pthread_mutex_lock(&lock);
    for (int i = 0; i < notifier_count; i++)
        if (handler && notifiers[i] == handler) { notifiers[i] = NULL; result = 0; }
    if (!pthread_equal(pthread_self(), worker_thread))
        while (busy == -1) pthread_cond_wait(&idle, &lock);
    pthread_mutex_unlock(&lock);
    return result;
}

EXPORT int Code_GetDeviceList(uint8_t *buffer, uint32_t size)
{
    pthread_mutex_lock(&lock);
    refresh();
    char *xml = device_list();
    pthread_mutex_unlock(&lock);
    int result = put_text(buffer, size, xml);
    free(xml);
    return result;
}

EXPORT int Code_DetectDevices(uint8_t *buffer, uint32_t size, notify_cb handler)
{
    pthread_mutex_lock(&lock);
    refresh();
    char *xml = device_list();
    pthread_mutex_unlock(&lock);
    int result = put_text(buffer, size, xml);
    if (handler) handler(0, (const uint8_t *)xml, (uint32_t)strlen(xml));
    free(xml);
    return result;
}

EXPORT int Code_OpenDevice(intptr_t handle, receive_cb on_data, image_cb on_image)
{
    pthread_mutex_lock(&lock);
    reader_t *r = find(handle);
    int result = !r ? E_HANDLE : !r->listed ? E_GONE : !on_data || !on_image ? E_ARG : 0;
    if (!result) { r->on_data = on_data; r->on_image = on_image; r->open = 1; }
    pthread_mutex_unlock(&lock);
    return result;
}

EXPORT int Code_CloseDevice(intptr_t handle)
{
    pthread_mutex_lock(&lock);
    reader_t *r = find(handle);
    int result = !r ? E_HANDLE : !r->open ? E_NOT_OPEN : 0;
    if (!result) {
        quiesce(handle);
        r->open = 0;
        r->on_data = NULL;
        r->on_image = NULL;
    }
    pthread_mutex_unlock(&lock);
    return result;
}

EXPORT int Code_DestroyDevice(intptr_t handle)
{
    pthread_mutex_lock(&lock);
    reader_t **p = &readers;
    while (*p && (*p)->handle != handle) p = &(*p)->next;
    reader_t *r = *p;
    if (r) {
        quiesce(handle);
        *p = r->next;
        while (r->files) { file_t *f = r->files; r->files = f->next; free(f); }
        free(r);
    }
    pthread_mutex_unlock(&lock);
    return r ? 0 : E_HANDLE;
}

EXPORT int Code_SendCommand(intptr_t handle, const char *cmd, uint32_t size)
{
    pthread_mutex_lock(&lock);
    reader_t *r = find(handle);
    int result = !r ? E_HANDLE : !r->listed ? E_GONE : !r->open ? E_NOT_OPEN : !cmd || !size ? E_ARG : 0;
    if (!result) enqueue(handle, strndup(cmd, size), 0);
    pthread_mutex_unlock(&lock);
    return result;
}

EXPORT int Code_SwitchHidKeyboardToHidVendor(intptr_t handle)
{
    pthread_mutex_lock(&lock);
    reader_t *r = find(handle);
    int result = !r ? E_HANDLE : !r->listed ? E_GONE : strcmp(r->type, "Hid_Keyboard") ? E_MODE : 0;
    if (!result) switch_reader(r, "Hid_Vendor");
    pthread_mutex_unlock(&lock);
    return result;
}

EXPORT int Code_DownloadFile(intptr_t handle, const char *file_name, uint32_t name_len, int file_type,
                             progress_cb progress, int auto_switch)
{
    (void)name_len; (void)auto_switch;
    return transfer(handle, file_name, file_type, progress, 1);
}

EXPORT int Code_DownloadFirmware(intptr_t handle, const uint8_t *file_name, uint32_t name_len, progress_cb progress)
{
    char *name = file_name ? strndup((const char *)file_name, name_len) : NULL;
    int result = transfer(handle, name, TYPE_FIRMWARE, progress, 1);
    free(name);
    return result;
}

EXPORT int Code_PerformDFU(intptr_t handle, const char *file_dir, progress_cb progress)
{
    return transfer(handle, file_dir, TYPE_FIRMWARE, progress, 1);
}

EXPORT int Code_PerformDFURecovery(const char *com_port, const char *file_dir, progress_cb progress)
{
    return com_port ? transfer(0, file_dir, TYPE_FIRMWARE, progress, 0) : E_ARG;
}

EXPORT int Code_GetDFUDevices(uint8_t *buffer, uint32_t size)
{
    return put_text(buffer, size, "<CodeDevices></CodeDevices>");
}

EXPORT int Code_UploadFile(intptr_t handle, const uint8_t *file_name, int name_len, const uint8_t *data, int data_len,
                           progress_cb progress)
{
    (void)data;
    pthread_mutex_lock(&lock);
    reader_t *r = find(handle);
    int result = !r ? E_HANDLE : !r->listed ? E_GONE : !r->open ? E_NOT_OPEN : !file_name || name_len <= 0 ? E_ARG : 0;
    if (!result) {
        file_t *f = calloc(1, sizeof *f);
        snprintf(f->name, sizeof f->name, "%.*s", name_len, (const char *)file_name);
        f->size = data_len;
        f->next = r->files;
        r->files = f;
    }
    pthread_mutex_unlock(&lock);
    if (!result && progress) {
        progress(handle, FILE_UPLOADING, 50);
        progress(handle, FILE_COMPLETE, 100);
    }
    return result;
}

EXPORT int Code_GetFileList(intptr_t handle, const uint8_t *options, uint32_t options_len, uint8_t *buffer, uint32_t size)
{
    (void)options; (void)options_len;
    char list[8192];
    size_t len = 0;
    pthread_mutex_lock(&lock);
    reader_t *r = find(handle);
    if (r) {
        len = (size_t)snprintf(list, sizeof list, "<FILES>");
        for (file_t *f = r->files; f && len < sizeof list; f = f->next)
            len += (size_t)snprintf(list + len, sizeof list - len, "<FILE NAME=\"%s\" SIZE=\"%ld\"/>", f->name, f->size);
        if (len < sizeof list) snprintf(list + len, sizeof list - len, "</FILES>");
    }
    pthread_mutex_unlock(&lock);
    return r ? put_text(buffer, size, list) : E_HANDLE;
}

EXPORT int Code_EraseFile(intptr_t handle, const uint8_t *file_name, uint32_t name_len)
{
    int result = E_HANDLE;
    pthread_mutex_lock(&lock);
    reader_t *r = find(handle);
    if (r) {
        result = E_FILE;
        for (file_t **p = &r->files; *p; p = &(*p)->next)
            if (strlen((*p)->name) == name_len && !memcmp((*p)->name, file_name, name_len)) {
                file_t *f = *p;
                *p = f->next;
                free(f);
                result = 0;
                break;
            }
    }
    pthread_mutex_unlock(&lock);
    return result;
}

EXPORT int Code_SetCommSettings(intptr_t handle, const uint8_t *settings, uint32_t len)
{
    pthread_mutex_lock(&lock);
    reader_t *r = find(handle);
    if (r) snprintf(r->comm, sizeof r->comm, "%.*s", (int)len, settings ? (const char *)settings : "");
    pthread_mutex_unlock(&lock);
    return r ? 0 : E_HANDLE;
}

/* Answers a text that the reader makes from its own state (or the comm settings). */
static int reader_text(intptr_t handle, uint8_t *buffer, uint32_t size, char kind)
{
    char text[2048];
    pthread_mutex_lock(&lock);
    reader_t *r = find(handle);
    unsigned serial = 0;
    for (const char *c = r ? r->origin : ""; *c; c++) serial = serial * 31 + (unsigned char)*c;
    serial %= 100000000;
    if (r && kind == 'C')
        snprintf(text, sizeof text, "%s", r->comm);
    else if (r && kind == 'R')
        snprintf(text, sizeof text,
                 "<RD><FW MJ=\"1\" MN=\"0\" BU=\"%d\" OP=\"0\" VS=\"1.0.%d\" BV=\"1.0\" TY=\"APP\" DV=\"0\" FT=\"0\"/>"
                 "<CP RV=\"A\" SN=\"C%08u\"/>"
                 "<RR SN=\"S%08u\" ID=\"%ld\" HR=\"1\" MD=\"SIM-%s\" MT=\"0\" IS=\"0\" DD=\"2024-01-01\" PN=\"SIM-0001\"/>"
                 "<QD S0=\"0\" N1=\"0\" L1=\"0\" N0=\"0\" L0=\"0\" RS=\"0\" US=\"0\" TG=\"0\" LD=\"0\" IL=\"0\" SP=\"0\" SD=\"0\""
                 " TR=\"0\" B1=\"0\" B2=\"0\" BL=\"0\" AF=\"0\" WT=\"0\" BT=\"0\" DL=\"0\" WL=\"0\" C0=\"0\" C1=\"0\" BA=\"0\""
                 " F0=\"\" P0=\"\" F1=\"\" P1=\"\"/><TC MD=\"0\" T1=\"0\" T2=\"0\" T3=\"0\"/></RD>",
                 r->build, r->build, serial, serial, (long)r->handle, r->type);
    else if (r)
        snprintf(text, sizeof text,
                 "<BT><BR SN=\"B%08u\" BA=\"100\"/><MI SN=\"S%08u\" MJ=\"1\" MN=\"0\" VS=\"1.0.%d\" MD=\"SIM-%s\"/></BT>",
                 serial, serial, r->build, r->type);
    pthread_mutex_unlock(&lock);
    return r ? put_text(buffer, size, text) : E_HANDLE;
}

EXPORT int Code_GetCommSettings(intptr_t handle, uint8_t *buffer, uint32_t size) { return reader_text(handle, buffer, size, 'C'); }
EXPORT int Code_GetReaderInfo(intptr_t handle, uint8_t *buffer, uint32_t size) { return reader_text(handle, buffer, size, 'R'); }
EXPORT int Code_GetReaderBtInfo(intptr_t handle, uint8_t *buffer, uint32_t size) { return reader_text(handle, buffer, size, 'B'); }
EXPORT int Code_GetBaseStationInfo(intptr_t handle, uint8_t *buffer, uint32_t size) { return reader_text(handle, buffer, size, 'B'); }
EXPORT int Code_GetBtBatteryInfo(intptr_t handle, uint8_t *buffer, uint32_t size) { return reader_text(handle, buffer, size, 'B'); }

static int version(char **out, uint32_t *len, const char *text)
{
    if (!out || !len) return E_ARG;
    *out = strdup(text);
    *len = (uint32_t)strlen(text);
    return 0;
}

EXPORT int Code_GetVersion(char **out, uint32_t *len) { return version(out, len, "2.0.0"); }
EXPORT int Code_GetVersionDate(char **out, uint32_t *len) { return version(out, len, __DATE__); }
EXPORT int Code_GetVersionString(char **out, uint32_t *len) { return version(out, len, "CodeUtil2 stand-in 2.0.0 (simulated readers)"); }
