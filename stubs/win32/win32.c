/*
 * Stand-in for the Windows libraries user32.dll, setupapi.dll, hid.dll and kernel32.dll, and for
 * the optical touch device behind them, so the program runs on Linux under Mono. It answers only
 * the functions the program calls, with their Windows signatures and values. Built into one
 * shared library that is installed as libuser32.so, libsetupapi.so, libhid.so and
 * libkernel32.so (links to one file, so they share one state).
 *
 * HIDSP15_STUB_DEVICE   model of the device: 0501 (SP15, default), 0404 (SP12) or none; read at
 *                       each enumeration and read. A HID keyboard of another vendor is always
 *                       listed first.
 * HIDSP15_STUB_CORNERS  the screen corners the auto calibration finds, "x0 y0 x1 y1 x2 y2 x3 y3"
 *                       in camera space, clockwise from top-left; "none" makes it fail.
 * HIDSP15_STUB_TOUCH    a file of touches, one "x y" line each; lines added later are read too.
 *                       A line "unplug" pulls the device out (HIDSP15_STUB_DEVICE becomes none).
 * HIDSP15_STUB_LOG      every call is appended to this file with its arguments.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <pthread.h>
#include <stdarg.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

typedef int BOOL;
typedef uint32_t DWORD;
typedef uint16_t WCHAR;
typedef void *HANDLE;
typedef struct { uint32_t Data1; uint16_t Data2, Data3; uint8_t Data4[8]; } GUID;
typedef struct { DWORD cbSize; GUID InterfaceClassGuid; DWORD Flags; uintptr_t Reserved; } SP_DEVICE_INTERFACE_DATA;
typedef struct { uint32_t Size; uint16_t VendorID, ProductID, VersionNumber; } HIDD_ATTRIBUTES;
typedef struct {
    WCHAR dmDeviceName[32];
    int16_t dmSpecVersion, dmDriverVersion, dmSize, dmDriverExtra;
    DWORD dmFields;
    int32_t dmPositionX, dmPositionY;
    DWORD dmDisplayOrientation, dmDisplayFixedOutput;
    int16_t dmColor, dmDuplex, dmYResolution, dmTTOption, dmCollate;
    WCHAR dmFormName[32];
    uint16_t dmLogPixels;
    DWORD dmBitsPerPel, dmPelsWidth, dmPelsHeight, dmDisplayFlags, dmDisplayFrequency;
    DWORD dmICMMethod, dmICMIntent, dmMediaType, dmDitherType, dmReserved1, dmReserved2, dmPanningWidth, dmPanningHeight;
} DEVMODEW;

#define INVALID_HANDLE_VALUE ((HANDLE)(intptr_t)-1)
#define REPORT 65
#define MAX_DEVICES 2
#define MAX_HANDLES 256
#define MAX_HOTKEYS 64

static const GUID hid_guid = { 0x4d1e55b2, 0xf16f, 0x11cf, { 0x88, 0xcb, 0x00, 0x11, 0x11, 0x00, 0x00, 0x30 } };
static const char *keyboard_path = "\\\\?\\hid#vid_046d&pid_c31c&mi_00#7&2a1b3c4d&0&0000#{4d1e55b2-f16f-11cf-88cb-001111000030}";
static const char *device_path = "\\\\?\\hid#vid_1c4d&pid_%s&mi_01#8&1f2e3d4c&0&0000#{4d1e55b2-f16f-11cf-88cb-001111000030}";

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;

/* The device's state: what the set commands stored. */
static uint8_t cmos_mode, output_mode = 2, image_mode, exposure = 200, source;
static uint8_t parameters[4] = { 150, 200, 120, 6 }, saved_parameters[4];
static uint8_t region_gain[8192];
static float calibration[9] = { 1, 0, 0, 0, 1, 0, 0, 0, 1 };
static long touch_offset;
static char touch_name[256];

/* One open handle: which device (0 keyboard, 1 touch device) and the reply it reads back. */
static struct { int used, device; uint8_t reply[REPORT]; } handles[MAX_HANDLES];
static struct { unsigned modifiers, vk; } hotkeys[MAX_HOTKEYS];
static int hotkey_count;

typedef struct { int count; char paths[MAX_DEVICES][128]; } DEVINFO;

static void trace(const char *format, ...)
{
    const char *name = getenv("HIDSP15_STUB_LOG");
    FILE *f = name ? fopen(name, "a") : NULL;
    if (!f)
        return;
    va_list args;
    va_start(args, format);
    vfprintf(f, format, args);
    va_end(args);
    fputc('\n', f);
    fclose(f);
}

/* The product id of the present device, or NULL when none is plugged in. */
static const char *model(void)
{
    const char *m = getenv("HIDSP15_STUB_DEVICE");
    if (!m || !*m)
        return "0501";
    return strcmp(m, "0501") == 0 || strcmp(m, "0404") == 0 ? m : NULL;
}

static void narrow(const WCHAR *wide, char *out, size_t size)
{
    size_t i = 0;
    for (; wide && wide[i] && i + 1 < size; i++)
        out[i] = (char)wide[i];
    out[i] = 0;
}

static int handle_index(HANDLE h)
{
    intptr_t i = (intptr_t)h - 0x100;
    return i >= 0 && i < MAX_HANDLES && handles[i].used ? (int)i : -1;
}

int GetSystemMetrics(int index)
{
    int present = model() != NULL, value = 0;
    if (index == 94)        /* SM_DIGITIZER: NID_READY | NID_MULTI_INPUT | NID_INTEGRATED_TOUCH */
        value = present ? 0x80 | 0x40 | 0x01 : 0;
    else if (index == 95)   /* SM_MAXIMUMTOUCHES */
        value = present ? 10 : 0;
    trace("GetSystemMetrics(%d) = %d", index, value);
    return value;
}

BOOL RegisterHotKey(HANDLE hwnd, int id, unsigned modifiers, unsigned vk)
{
    BOOL ok = 1;
    pthread_mutex_lock(&lock);
    for (int i = 0; i < hotkey_count; i++)
        if (hotkeys[i].modifiers == modifiers && hotkeys[i].vk == vk)
            ok = 0;
    if (ok && hotkey_count < MAX_HOTKEYS) {
        hotkeys[hotkey_count].modifiers = modifiers;
        hotkeys[hotkey_count++].vk = vk;
    }
    pthread_mutex_unlock(&lock);
    trace("RegisterHotKey(hwnd=%p, id=%d, modifiers=0x%x, vk=0x%x) = %d", hwnd, id, modifiers, vk, ok);
    return ok;
}

int ChangeDisplaySettingsW(DEVMODEW *mode, DWORD flags)
{
    trace("ChangeDisplaySettingsW(size=%d, fields=0x%x, %ux%u@%u, flags=0x%x) = 0", mode->dmSize, mode->dmFields,
          mode->dmPelsWidth, mode->dmPelsHeight, mode->dmDisplayFrequency, flags);
    return 0;   /* DISP_CHANGE_SUCCESSFUL */
}

void HidD_GetHidGuid(GUID *guid)
{
    *guid = hid_guid;
    trace("HidD_GetHidGuid()");
}

HANDLE SetupDiGetClassDevsW(const GUID *guid, const WCHAR *enumerator, HANDLE parent, DWORD flags)
{
    DEVINFO *set = calloc(1, sizeof(DEVINFO));
    const char *m = model();
    snprintf(set->paths[set->count++], 128, "%s", keyboard_path);
    if (m)
        snprintf(set->paths[set->count++], 128, device_path, m);
    trace("SetupDiGetClassDevsW(flags=0x%x) = %d interfaces, device %s", flags, set->count, m ? m : "none");
    return set;
}

BOOL SetupDiEnumDeviceInterfaces(HANDLE set, void *info, const GUID *guid, DWORD index, SP_DEVICE_INTERFACE_DATA *data)
{
    DEVINFO *devices = set;
    BOOL ok = data->cbSize == sizeof(SP_DEVICE_INTERFACE_DATA) && index < (DWORD)devices->count;
    if (ok) {
        data->InterfaceClassGuid = *guid;
        data->Flags = 1;    /* SPINT_ACTIVE */
        data->Reserved = index;
    }
    trace("SetupDiEnumDeviceInterfaces(index=%u) = %d", index, ok);
    return ok;
}

BOOL SetupDiGetDeviceInterfaceDetailW(HANDLE set, SP_DEVICE_INTERFACE_DATA *data, void *detail, DWORD size, DWORD *required, void *info)
{
    const char *path = ((DEVINFO *)set)->paths[data->Reserved];
    DWORD need = 4 + (DWORD)(strlen(path) + 1) * 2;
    BOOL ok = detail && size >= need && *(DWORD *)detail == (sizeof(void *) == 8 ? 8 : 6);
    if (required)
        *required = need;
    if (ok) {
        WCHAR *out = (WCHAR *)((char *)detail + 4);
        for (size_t i = 0; i <= strlen(path); i++)
            out[i] = (unsigned char)path[i];
    }
    trace("SetupDiGetDeviceInterfaceDetailW(size=%u) = %d, %s", size, ok, ok ? path : "buffer too small");
    return ok;
}

BOOL SetupDiDestroyDeviceInfoList(HANDLE set)
{
    free(set);
    trace("SetupDiDestroyDeviceInfoList()");
    return 1;
}

HANDLE CreateFileW(const WCHAR *name, DWORD access, DWORD share, void *security, DWORD creation, DWORD flags, HANDLE template)
{
    char path[256], present[128];
    const char *m = model();
    int device = -1;
    narrow(name, path, sizeof path);
    if (m)
        snprintf(present, sizeof present, device_path, m);
    if (strcmp(path, keyboard_path) == 0)
        device = 0;
    else if (m && strcmp(path, present) == 0)
        device = 1;
    HANDLE h = INVALID_HANDLE_VALUE;
    pthread_mutex_lock(&lock);
    for (int i = 0; device >= 0 && i < MAX_HANDLES; i++)
        if (!handles[i].used) {
            handles[i].used = 1;
            handles[i].device = device;
            memset(handles[i].reply, 0, REPORT);
            h = (HANDLE)(intptr_t)(0x100 + i);
            break;
        }
    pthread_mutex_unlock(&lock);
    trace("CreateFileW(%s, access=0x%x, share=0x%x, flags=0x%x) = %p", path, access, share, flags, h);
    return h;
}

BOOL CloseHandle(HANDLE h)
{
    pthread_mutex_lock(&lock);
    int i = handle_index(h);
    if (i >= 0)
        handles[i].used = 0;
    pthread_mutex_unlock(&lock);
    trace("CloseHandle(%p) = %d", h, i >= 0);
    return i >= 0;
}

BOOL HidD_GetAttributes(HANDLE h, HIDD_ATTRIBUTES *attributes)
{
    int i = handle_index(h);
    const char *m = model();
    if (i >= 0) {
        attributes->VendorID = handles[i].device ? 0x1c4d : 0x046d;
        attributes->ProductID = handles[i].device ? (uint16_t)strtol(m ? m : "0", NULL, 16) : 0xc31c;
        attributes->VersionNumber = 0x0100;
    }
    trace("HidD_GetAttributes(%p) = %d", h, i >= 0);
    return i >= 0;
}

static void read_corners(int corners[8])
{
    static const int found[8] = { 1200, 900, 9000, 1000, 9200, 6800, 1000, 6700 };
    const char *text = getenv("HIDSP15_STUB_CORNERS");
    memcpy(corners, found, sizeof found);
    if (text && sscanf(text, "%d %d %d %d %d %d %d %d", &corners[0], &corners[1], &corners[2], &corners[3],
                       &corners[4], &corners[5], &corners[6], &corners[7]) != 8)
        corners[0] = -1;
}

/* Carries out one command report and leaves the device's answer in reply. */
static void command(const uint8_t *report, uint8_t *reply)
{
    const uint8_t *data = report + 5;
    uint8_t *out = reply + 5;
    int offset = report[3] | report[4] << 8;
    memcpy(reply, report, REPORT);
    switch (report[1]) {
    case 0x10: { static const uint8_t version[6] = { 3, 2, 0, 1, 5, 2 }; memcpy(out, version, 6); break; }
    case 0x11: out[0] = model() && strcmp(model(), "0404") == 0 ? 0 : 1; break;   /* curtain: SP12 CT, SP15 EDI */
    case 0x12: out[0] = 1; break;                                        /* HDMI3 input present */
    case 0x13: source = report[2]; out[0] = source; break;
    case 0x20: cmos_mode = data[0]; break;
    case 0x21: out[0] = cmos_mode; break;
    case 0x22: output_mode = data[0]; break;
    case 0x23: out[0] = output_mode; break;
    case 0x24: memcpy(parameters, data, 4); break;
    case 0x25: memcpy(out, parameters, 4); break;
    case 0x26: memcpy(saved_parameters, parameters, 4); break;
    case 0x27: image_mode = data[0]; break;
    case 0x28: exposure = data[0]; break;
    case 0x30: {
        int corners[8];
        read_corners(corners);
        memset(out, 0, REPORT - 5);
        out[0] = corners[0] >= 0;
        for (int i = 0; out[0] && i < 8; i++) {
            out[1 + 2 * i] = (uint8_t)corners[i];
            out[2 + 2 * i] = (uint8_t)(corners[i] >> 8);
        }
        break;
    }
    case 0x31: memcpy(calibration, data, sizeof calibration); break;
    case 0x32:
        /* The nine points: the camera's quarter grid mapped onto the screen by the calibration. */
        for (int i = 0; i < 9; i++) {
            float x = 2560.0f * (1 + i % 3), y = 1920.0f * (1 + i / 3);
            float w = calibration[6] * x + calibration[7] * y + calibration[8];
            int16_t sx = (int16_t)((calibration[0] * x + calibration[1] * y + calibration[2]) / w);
            int16_t sy = (int16_t)((calibration[3] * x + calibration[4] * y + calibration[5]) / w);
            memcpy(out + 4 * i, &sx, 2);
            memcpy(out + 4 * i + 2, &sy, 2);
        }
        break;
    case 0x33:
        if (offset < (int)sizeof region_gain)
            memcpy(region_gain + offset, data, offset + 60 <= (int)sizeof region_gain ? 60 : sizeof region_gain - offset);
        break;
    }
}

BOOL HidD_SetFeature(HANDLE h, void *buffer, DWORD length)
{
    uint8_t *report = buffer;
    pthread_mutex_lock(&lock);
    int i = handle_index(h);
    BOOL ok = i >= 0 && handles[i].device == 1 && length == REPORT;
    if (ok)
        command(report, handles[i].reply);
    pthread_mutex_unlock(&lock);
    trace("HidD_SetFeature(%p, command=0x%02x, sub=%u, offset=%u, data=%u %u %u %u) = %d", h, report[1], report[2],
          report[3] | report[4] << 8, report[5], report[6], report[7], report[8], ok);
    return ok;
}

BOOL HidD_GetFeature(HANDLE h, void *buffer, DWORD length)
{
    uint8_t *reply = buffer;
    pthread_mutex_lock(&lock);
    int i = handle_index(h);
    BOOL ok = i >= 0 && handles[i].device == 1 && length == REPORT;
    if (ok)
        memcpy(reply + 1, handles[i].reply + 1, REPORT - 1);
    pthread_mutex_unlock(&lock);
    trace("HidD_GetFeature(%p, command=0x%02x) = %d, data=%u %u %u %u", h, ok ? reply[1] : 0, ok, ok ? reply[5] : 0,
          ok ? reply[6] : 0, ok ? reply[7] : 0, ok ? reply[8] : 0);
    return ok;
}

/* The next whole "x y" line of the touch file, if one has come. */
static int next_touch(int *x, int *y)
{
    const char *name = getenv("HIDSP15_STUB_TOUCH");
    FILE *f = name ? fopen(name, "r") : NULL;
    char line[64];
    int found = 0;
    if (!f)
        return 0;
    if (strcmp(name, touch_name) != 0) {   /* a new file starts from its first line */
        snprintf(touch_name, sizeof touch_name, "%s", name);
        touch_offset = 0;
    }
    if (fseek(f, touch_offset, SEEK_SET) == 0 && fgets(line, sizeof line, f) && strchr(line, '\n')) {
        touch_offset += (long)strlen(line);
        if (strncmp(line, "unplug", 6) == 0)   /* the device is pulled out */
            setenv("HIDSP15_STUB_DEVICE", "none", 1);
        found = sscanf(line, "%d %d", x, y) == 2;
    }
    fclose(f);
    return found;
}

/* Waits for the next touch, as a read of the device waits for its next report; fails at once
 * when the handle is not the device's or the device is gone. It also gives up when Mono shuts
 * down: Mono's Environment.Exit waits for every thread in a native call to return, while Windows
 * ends the process whatever a thread waits on. */
BOOL ReadFile(HANDLE h, void *buffer, DWORD length, DWORD *read, void *overlapped)
{
    uint8_t *report = buffer;
    int x = 0, y = 0, found = 0, present = 1;
    static int (*shutting_down)(void);
    if (!shutting_down)
        shutting_down = (int (*)(void))dlsym(RTLD_DEFAULT, "mono_runtime_is_shutting_down");
    *read = 0;
    while (!found && present && !(shutting_down && shutting_down())) {
        pthread_mutex_lock(&lock);
        int i = handle_index(h);
        present = i >= 0 && handles[i].device == 1 && model() && length >= REPORT;
        found = present && next_touch(&x, &y);
        pthread_mutex_unlock(&lock);
        if (!found && present)
            usleep(10000);
    }
    if (!found)
        return 0;
    memset(report, 0, REPORT);
    report[1] = 1;      /* tip switch */
    report[2] = (uint8_t)x;
    report[3] = (uint8_t)(x >> 8);
    report[4] = (uint8_t)y;
    report[5] = (uint8_t)(y >> 8);
    *read = REPORT;
    trace("ReadFile(%p) = 1, touch %d %d", h, x, y);
    return 1;
}
