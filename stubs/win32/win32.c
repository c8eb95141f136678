/*
 * win32.c - stand-in for the Windows API functions Melvivex P/Invokes from
 * "user32.dll", "gdi32.dll" and "kernel32.dll", for running under Mono on Linux.
 * Build:  gcc -shared -fPIC -o libwin32stub.so win32.c
 * Use:    <dllmap dll="user32.dll"   target="libwin32stub.so"/>
 *         <dllmap dll="gdi32.dll"    target="libwin32stub.so"/>
 *         <dllmap dll="kernel32.dll" target="libwin32stub.so"/>
 *
 * There are no windows here, so every function gives the plain "nothing there"
 * or "success" answer a Windows caller can cope with.
 *
 * Exports (plain names; the ...A / ...W spellings are aliases of the same code,
 * the W ones take UTF-16 buffers):
 *   user32:   FindWindow, FindWindowEx                                -> NULL
 *             GetForegroundWindow -> a fixed handle for this process's own window
 *             (every window here is the calling process's own)
 *             SendMessage -> 0, PostMessage -> TRUE
 *             GetWindowLong, GetWindowTextLength -> 0
 *             GetWindowText, GetClassName  -> write "" and return 0
 *             GetWindowThreadProcessId     -> 0 (writes the calling process's pid
 *             when given, 0 for a NULL window)
 *             SetWindowsHookEx -> fake handle, UnhookWindowsHookEx -> TRUE,
 *             CallNextHookEx -> 0
 *             HideCaret -> TRUE
 *             GetDC -> fake DC, ReleaseDC -> 1, UpdateLayeredWindow -> TRUE
 *             ShowWindow -> 0 (was not visible), SetForegroundWindow -> TRUE,
 *             GetWindowRect -> TRUE with an all-zero RECT, IsIconic/IsZoomed -> FALSE
 *   gdi32:    CreateCompatibleDC -> fake DC, DeleteDC -> TRUE,
 *             SelectObject -> object previously selected into that DC,
 *             DeleteObject -> TRUE
 *   kernel32: SetDllDirectory -> TRUE
 *
 * Types follow the C# declarations: IntPtr -> intptr_t, int -> int32_t,
 * uint -> uint32_t, bool -> int32_t (Windows BOOL), string -> const char*
 * (Mono on Unix marshals CharSet.Auto/Ansi as UTF-8), StringBuilder -> char*.
 * SendMessage/PostMessage use the Windows WPARAM/LPARAM/LRESULT widths: the
 * program declares them both with int and with uint arguments, and pointer-sized
 * register arguments accept either.
 */
#include <stdint.h>
#include <stddef.h>
#include <unistd.h>

#define EXPORT __attribute__((visibility("default")))
#define ALIAS(name) __attribute__((alias(#name), visibility("default")))
#define W32_TRUE 1
#define W32_FALSE 0

typedef int32_t BOOL32;
typedef uint16_t WCHAR16;

/* Fake handles: distinct non-zero values from one counter, so no two callers
 * ever get the same handle. Even values only, never NULL. */
static intptr_t next_fake = 0x10000;
static intptr_t new_fake_handle(void)
{
    next_fake += 0x10;
    return next_fake;
}

/* ------------------------------------------------------------------ windows */

EXPORT intptr_t FindWindow(const char *class_name, const char *window_name)
{
    (void)class_name; (void)window_name;
    return 0;
}
EXPORT intptr_t FindWindowA(const char *c, const char *w) ALIAS(FindWindow);
EXPORT intptr_t FindWindowW(const WCHAR16 *c, const WCHAR16 *w)
{
    (void)c; (void)w;
    return 0;
}

EXPORT intptr_t FindWindowEx(intptr_t parent, intptr_t child_after,
                             const char *class_name, const char *window_name)
{
    (void)parent; (void)child_after; (void)class_name; (void)window_name;
    return 0;
}
EXPORT intptr_t FindWindowExA(intptr_t p, intptr_t c, const char *k, const char *w) ALIAS(FindWindowEx);
EXPORT intptr_t FindWindowExW(intptr_t parent, intptr_t child_after,
                              const WCHAR16 *class_name, const WCHAR16 *window_name)
{
    (void)parent; (void)child_after; (void)class_name; (void)window_name;
    return 0;
}

#define OWN_WINDOW ((intptr_t)0x8000)

EXPORT intptr_t GetForegroundWindow(void)
{
    return OWN_WINDOW;
}

EXPORT intptr_t SendMessage(intptr_t hwnd, uint32_t msg, uintptr_t wparam, intptr_t lparam)
{
    (void)hwnd; (void)msg; (void)wparam; (void)lparam;
    return 0;
}
EXPORT intptr_t SendMessageA(intptr_t h, uint32_t m, uintptr_t w, intptr_t l) ALIAS(SendMessage);
EXPORT intptr_t SendMessageW(intptr_t h, uint32_t m, uintptr_t w, intptr_t l) ALIAS(SendMessage);

EXPORT BOOL32 PostMessage(intptr_t hwnd, uint32_t msg, uintptr_t wparam, intptr_t lparam)
{
    (void)hwnd; (void)msg; (void)wparam; (void)lparam;
    return W32_TRUE;
}
EXPORT BOOL32 PostMessageA(intptr_t h, uint32_t m, uintptr_t w, intptr_t l) ALIAS(PostMessage);
EXPORT BOOL32 PostMessageW(intptr_t h, uint32_t m, uintptr_t w, intptr_t l) ALIAS(PostMessage);

EXPORT int32_t GetWindowLong(intptr_t hwnd, int32_t index)
{
    (void)hwnd; (void)index;
    return 0;
}
EXPORT int32_t GetWindowLongA(intptr_t h, int32_t i) ALIAS(GetWindowLong);
EXPORT int32_t GetWindowLongW(intptr_t h, int32_t i) ALIAS(GetWindowLong);

EXPORT int32_t GetWindowTextLength(intptr_t hwnd)
{
    (void)hwnd;
    return 0;
}
EXPORT int32_t GetWindowTextLengthA(intptr_t h) ALIAS(GetWindowTextLength);
EXPORT int32_t GetWindowTextLengthW(intptr_t h) ALIAS(GetWindowTextLength);

/* Writes an empty string into a caller buffer of max_count characters. */
static int32_t empty_text(char *buf, int32_t max_count)
{
    if (buf != NULL && max_count > 0)
        buf[0] = '\0';
    return 0;
}
static int32_t empty_text_w(WCHAR16 *buf, int32_t max_count)
{
    if (buf != NULL && max_count > 0)
        buf[0] = 0;
    return 0;
}

EXPORT int32_t GetWindowText(intptr_t hwnd, char *text, int32_t max_count)
{
    (void)hwnd;
    return empty_text(text, max_count);
}
EXPORT int32_t GetWindowTextA(intptr_t h, char *t, int32_t n) ALIAS(GetWindowText);
EXPORT int32_t GetWindowTextW(intptr_t hwnd, WCHAR16 *text, int32_t max_count)
{
    (void)hwnd;
    return empty_text_w(text, max_count);
}

EXPORT int32_t GetClassName(intptr_t hwnd, char *class_name, int32_t max_count)
{
    (void)hwnd;
    return empty_text(class_name, max_count);
}
EXPORT int32_t GetClassNameA(intptr_t h, char *c, int32_t n) ALIAS(GetClassName);
EXPORT int32_t GetClassNameW(intptr_t hwnd, WCHAR16 *class_name, int32_t max_count)
{
    (void)hwnd;
    return empty_text_w(class_name, max_count);
}

/* Declared both as (IntPtr, IntPtr) and as (IntPtr, out int): either way the
 * second argument is a pointer to a 32-bit pid, or NULL. */
EXPORT uint32_t GetWindowThreadProcessId(intptr_t hwnd, int32_t *process_id)
{
    if (process_id != NULL)
        *process_id = (hwnd != 0) ? (int32_t)getpid() : 0;
    return 0;
}

EXPORT BOOL32 HideCaret(intptr_t hwnd)
{
    (void)hwnd;
    return W32_TRUE;
}

EXPORT int32_t ShowWindow(intptr_t hwnd, int32_t cmd_show)
{
    (void)hwnd; (void)cmd_show;
    return W32_FALSE; /* "the window was not visible before" */
}

EXPORT BOOL32 SetForegroundWindow(intptr_t hwnd)
{
    (void)hwnd;
    return W32_TRUE;
}

typedef struct { int32_t left, top, right, bottom; } RECT32;

EXPORT BOOL32 GetWindowRect(intptr_t hwnd, RECT32 *rect)
{
    (void)hwnd;
    if (rect != NULL) {
        rect->left = rect->top = rect->right = rect->bottom = 0;
    }
    return W32_TRUE;
}

EXPORT BOOL32 IsIconic(intptr_t hwnd)
{
    (void)hwnd;
    return W32_FALSE;
}

EXPORT BOOL32 IsZoomed(intptr_t hwnd)
{
    (void)hwnd;
    return W32_FALSE;
}

/* -------------------------------------------------------------------- hooks */

/* lpfn is a delegate marshalled as a function pointer; it is never called,
 * because no window messages arrive here. */
EXPORT intptr_t SetWindowsHookEx(int32_t id_hook, void *lpfn, intptr_t hinstance, int32_t thread_id)
{
    (void)id_hook; (void)lpfn; (void)hinstance; (void)thread_id;
    return new_fake_handle();
}
EXPORT intptr_t SetWindowsHookExA(int32_t i, void *f, intptr_t h, int32_t t) ALIAS(SetWindowsHookEx);
EXPORT intptr_t SetWindowsHookExW(int32_t i, void *f, intptr_t h, int32_t t) ALIAS(SetWindowsHookEx);

EXPORT BOOL32 UnhookWindowsHookEx(intptr_t hook)
{
    (void)hook;
    return W32_TRUE;
}

EXPORT intptr_t CallNextHookEx(intptr_t hook, int32_t code, intptr_t wparam, intptr_t lparam)
{
    (void)hook; (void)code; (void)wparam; (void)lparam;
    return 0;
}

/* ------------------------------------------------------- device contexts */

/* A small table of the memory DCs handed out, each with the object currently
 * selected into it, so SelectObject can hand back the previous one. */
#define MAX_DCS 64
static struct { intptr_t dc; intptr_t selected; } dcs[MAX_DCS];

static int find_dc(intptr_t dc)
{
    for (int i = 0; i < MAX_DCS; i++)
        if (dc != 0 && dcs[i].dc == dc)
            return i;
    return -1;
}

static intptr_t add_dc(void)
{
    intptr_t dc = new_fake_handle();
    for (int i = 0; i < MAX_DCS; i++) {
        if (dcs[i].dc == 0) {
            dcs[i].dc = dc;
            dcs[i].selected = new_fake_handle(); /* the DC's default 1x1 bitmap */
            return dc;
        }
    }
    return dc; /* table full: still a usable handle, just not tracked */
}

EXPORT intptr_t GetDC(intptr_t hwnd)
{
    (void)hwnd;
    return add_dc();
}

EXPORT int32_t ReleaseDC(intptr_t hwnd, intptr_t dc)
{
    (void)hwnd;
    int i = find_dc(dc);
    if (i >= 0)
        dcs[i].dc = 0;
    return 1;
}

EXPORT intptr_t CreateCompatibleDC(intptr_t dc)
{
    (void)dc;
    return add_dc();
}

EXPORT BOOL32 DeleteDC(intptr_t dc)
{
    int i = find_dc(dc);
    if (i >= 0)
        dcs[i].dc = 0;
    return W32_TRUE;
}

EXPORT intptr_t SelectObject(intptr_t dc, intptr_t obj)
{
    int i = find_dc(dc);
    if (i < 0)
        return new_fake_handle();
    intptr_t previous = dcs[i].selected;
    dcs[i].selected = obj;
    return previous;
}

EXPORT BOOL32 DeleteObject(intptr_t obj)
{
    (void)obj;
    return W32_TRUE;
}

typedef struct { int32_t x, y; } POINT32;
typedef struct { int32_t cx, cy; } SIZE32;
typedef struct { uint8_t op, flags, constant_alpha, alpha_format; } BLEND32;

EXPORT BOOL32 UpdateLayeredWindow(intptr_t hwnd, intptr_t dc_dst, POINT32 *pt_dst, SIZE32 *size,
                                  intptr_t dc_src, POINT32 *pt_src, int32_t color_key,
                                  BLEND32 *blend, int32_t flags)
{
    (void)hwnd; (void)dc_dst; (void)pt_dst; (void)size; (void)dc_src;
    (void)pt_src; (void)color_key; (void)blend; (void)flags;
    return W32_TRUE;
}

/* ------------------------------------------------------------------ kernel32 */

/* Called with NULL (reset) and with a Windows-style folder; nothing to do here,
 * Mono finds native libraries through its dllmap instead. */
EXPORT BOOL32 SetDllDirectory(const char *path)
{
    (void)path;
    return W32_TRUE;
}
EXPORT BOOL32 SetDllDirectoryA(const char *p) ALIAS(SetDllDirectory);
EXPORT BOOL32 SetDllDirectoryW(const WCHAR16 *path)
{
    (void)path;
    return W32_TRUE;
}
