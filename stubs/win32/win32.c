/* Stand-in for Windows' user32, gdi32 and kernel32 on Linux (Mono + X11).
 * Only the functions LiveDraw calls, each doing its work on X11:
 * pointer and keys (GetCursorPos, GetAsyncKeyState), global hotkeys
 * (RegisterHotKey / UnregisterHotKey, delivered as WM_HOTKEY through Mono's
 * _SWF_PostMessageAtom), memory DCs and DIB sections, UpdateLayeredWindow
 * (the frame kept as the background of a child window: no compositor, so the drawing shows on black)
 * and LCMapStringW's Simplified -> Traditional mapping through OpenCC.
 * Built by LiveDraw.csproj on non-Windows only; mapped in by LiveDraw.exe.config. */
#include <X11/Xlib.h>
#include <X11/Xutil.h>
#include <X11/keysym.h>
#include <opencc.h>
#include <iconv.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

typedef int BOOL;
typedef struct { int x, y; } POINT;
typedef struct { int cx, cy; } SIZE;

static Display *dpy;
static Display *display(void) {
    if (!dpy) dpy = XOpenDisplay(NULL);
    return dpy;
}

/* ---------------- pointer and keys ---------------- */
BOOL GetCursorPos(POINT *p) {
    Window root, child; int rx = 0, ry = 0, wx, wy; unsigned int mask;
    Display *d = display();
    if (!d || !XQueryPointer(d, DefaultRootWindow(d), &root, &child, &rx, &ry, &wx, &wy, &mask)) return 0;
    p->x = rx; p->y = ry;
    return 1;
}

/* virtual-key code -> X keysym, for what a shortcut can hold */
static KeySym vk_keysym(int vk) {
    if (vk >= 0x70 && vk <= 0x87) return XK_F1 + (vk - 0x70);
    if (vk >= 'A' && vk <= 'Z') return XK_a + (vk - 'A');
    if (vk >= '0' && vk <= '9') return XK_0 + (vk - '0');
    if (vk >= 0x60 && vk <= 0x69) return XK_KP_0 + (vk - 0x60);
    switch (vk) {
    case 0x1B: return XK_Escape;    case 0x20: return XK_space;
    case 0x0D: return XK_Return;    case 0x09: return XK_Tab;
    case 0x08: return XK_BackSpace; case 0x2D: return XK_Insert;
    case 0x2E: return XK_Delete;    case 0x24: return XK_Home;
    case 0x23: return XK_End;       case 0x21: return XK_Prior;
    case 0x22: return XK_Next;      case 0x25: return XK_Left;
    case 0x26: return XK_Up;        case 0x27: return XK_Right;
    case 0x28: return XK_Down;
    case 0xA0: return XK_Shift_L;   case 0xA1: return XK_Shift_R;
    case 0xA2: return XK_Control_L; case 0xA3: return XK_Control_R;
    case 0xA4: return XK_Alt_L;     case 0xA5: return XK_Alt_R;
    }
    return NoSymbol;
}

static void pump_hotkeys(void);

static int key_down(const char *keys, KeySym sym) {
    KeyCode kc = sym == NoSymbol ? 0 : XKeysymToKeycode(dpy, sym);
    return kc && (keys[kc >> 3] & (1 << (kc & 7)));
}

short GetAsyncKeyState(int vk) {
    Display *d = display();
    if (!d) return 0;
    pump_hotkeys();
    if (vk == 0x01 || vk == 0x02 || vk == 0x04) {
        Window root, child; int rx, ry, wx, wy; unsigned int mask = 0;
        XQueryPointer(d, DefaultRootWindow(d), &root, &child, &rx, &ry, &wx, &wy, &mask);
        unsigned int bit = vk == 0x01 ? Button1Mask : vk == 0x02 ? Button3Mask : Button2Mask;
        return (mask & bit) ? (short)0x8000 : 0;
    }
    char keys[32];
    XQueryKeymap(d, keys);
    int down;
    switch (vk) {
    case 0x10: down = key_down(keys, XK_Shift_L) || key_down(keys, XK_Shift_R); break;
    case 0x11: down = key_down(keys, XK_Control_L) || key_down(keys, XK_Control_R); break;
    case 0x12: down = key_down(keys, XK_Alt_L) || key_down(keys, XK_Alt_R); break;
    default: down = key_down(keys, vk_keysym(vk));
    }
    return down ? (short)0x8000 : 0;
}

/* ---------------- global hotkeys ---------------- */
#define MOD_ALT 1
#define MOD_CONTROL 2
#define MOD_SHIFT 4
#define MAX_HOTKEYS 64
typedef struct { uintptr_t hwnd; int id, vk, mods; KeyCode kc; unsigned int xmods; } Hotkey;
static Hotkey hotkeys[MAX_HOTKEYS];
static int hotkey_count;
static const unsigned int lock_masks[] = { 0, LockMask, Mod2Mask, LockMask | Mod2Mask };
static int grab_failed;
static int on_grab_error(Display *d, XErrorEvent *e) { (void)d; if (e->error_code == BadAccess) grab_failed = 1; return 0; }

static void ungrab(Hotkey *h) {
    for (int i = 0; i < 4; i++) XUngrabKey(dpy, h->kc, h->xmods | lock_masks[i], DefaultRootWindow(dpy));
}

BOOL UnregisterHotKey(uintptr_t hwnd, int id) {
    if (!display()) return 0;
    for (int i = 0; i < hotkey_count; i++) {
        if (hotkeys[i].hwnd != hwnd || hotkeys[i].id != id) continue;
        ungrab(&hotkeys[i]);
        XSync(dpy, False);
        hotkeys[i] = hotkeys[--hotkey_count];
        return 1;
    }
    return 0;
}

BOOL RegisterHotKey(uintptr_t hwnd, int id, unsigned int mods, unsigned int vk) {
    if (!display() || hotkey_count >= MAX_HOTKEYS) return 0;
    UnregisterHotKey(hwnd, id);
    KeySym sym = vk_keysym((int)vk);
    KeyCode kc = sym == NoSymbol ? 0 : XKeysymToKeycode(dpy, sym);
    if (!kc) return 0;
    Hotkey h = { hwnd, id, (int)vk, (int)(mods & 7), kc, 0 };
    if (mods & MOD_CONTROL) h.xmods |= ControlMask;
    if (mods & MOD_SHIFT) h.xmods |= ShiftMask;
    if (mods & MOD_ALT) h.xmods |= Mod1Mask;
    XSync(dpy, False);
    grab_failed = 0;
    int (*previous)(Display *, XErrorEvent *) = XSetErrorHandler(on_grab_error);
    for (int i = 0; i < 4; i++)
        XGrabKey(dpy, kc, h.xmods | lock_masks[i], DefaultRootWindow(dpy), True, GrabModeAsync, GrabModeAsync);
    XSync(dpy, False);
    XSetErrorHandler(previous);
    if (grab_failed) { ungrab(&h); XSync(dpy, False); return 0; }
    hotkeys[hotkey_count++] = h;
    return 1;
}

/* A press of a grabbed key -> WM_HOTKEY posted to the window that registered it. */
static void pump_hotkeys(void) {
    while (XPending(dpy)) {
        XEvent ev;
        XNextEvent(dpy, &ev);
        if (ev.type != KeyPress) continue;
        /* End the grab the press started, so the keys released next (Ctrl, Alt...) reach the focused
         * window again: otherwise Mono never sees them go up and keeps them held. */
        XUngrabKeyboard(dpy, CurrentTime);
        unsigned int state = ev.xkey.state & (ControlMask | ShiftMask | Mod1Mask);
        for (int i = 0; i < hotkey_count; i++) {
            Hotkey *h = &hotkeys[i];
            if (h->kc != ev.xkey.keycode || h->xmods != state) continue;
            XEvent msg;
            memset(&msg, 0, sizeof msg);
            msg.xclient.type = ClientMessage;
            msg.xclient.window = (Window)h->hwnd;
            msg.xclient.message_type = XInternAtom(dpy, "_SWF_PostMessageAtom", False);
            msg.xclient.format = 32;
            msg.xclient.data.l[0] = (long)h->hwnd;
            msg.xclient.data.l[1] = 0x0312;   /* WM_HOTKEY */
            msg.xclient.data.l[2] = h->id;
            msg.xclient.data.l[3] = (long)h->mods | ((long)h->vk << 16);
            XSendEvent(dpy, (Window)h->hwnd, False, NoEventMask, &msg);
            XFlush(dpy);
        }
    }
}

/* ---------------- DCs, DIB sections, layered window ---------------- */
typedef struct { int w, h; void *bits; } Dib;
typedef struct { Dib *selected; } MemDc;
typedef struct { uint32_t biSize; int32_t biWidth, biHeight; uint16_t biPlanes, biBitCount; } BitmapInfoHeader;

static MemDc screen_dc;
void *GetDC(uintptr_t hwnd) { (void)hwnd; return &screen_dc; }
int ReleaseDC(uintptr_t hwnd, void *dc) { (void)hwnd; (void)dc; return 1; }
void *CreateCompatibleDC(void *dc) { (void)dc; return calloc(1, sizeof(MemDc)); }
BOOL DeleteDC(void *dc) { if (dc && dc != &screen_dc) free(dc); return dc != NULL; }

void *SelectObject(void *dc, void *obj) {
    if (!dc) return NULL;
    MemDc *m = dc;
    Dib *old = m->selected;
    m->selected = obj;
    return old;
}

void *CreateDIBSection(void *dc, const BitmapInfoHeader *bi, unsigned int usage, void **bits, void *section, unsigned int offset) {
    (void)dc; (void)usage; (void)section; (void)offset;
    if (bits) *bits = NULL;
    if (!bi || bi->biBitCount != 32 || bi->biWidth <= 0 || bi->biHeight == 0) return NULL;
    Dib *d = malloc(sizeof(Dib));
    if (!d) return NULL;
    d->w = bi->biWidth;
    d->h = abs(bi->biHeight);
    d->bits = calloc((size_t)d->w * d->h, 4);
    if (!d->bits) { free(d); return NULL; }
    if (bits) *bits = d->bits;
    return d;
}

BOOL DeleteObject(void *obj) {
    if (!obj) return 0;
    Dib *d = obj;
    free(d->bits);
    free(d);
    return 1;
}

/* The frame is the background pixmap of a child window of the overlay's, so the X server repaints it on every
 * expose, as Windows keeps a layered window's last frame until the next update. The child selects no input:
 * clicks still go to the overlay. It is mapped inside the overlay, so it shows and hides with it. */
static Window layer_parent, layer_win;
static Pixmap layer_pix;
static int layer_w, layer_h;

BOOL UpdateLayeredWindow(uintptr_t hwnd, void *dst, POINT *pos, SIZE *size, void *src,
                         POINT *srcPos, int key, void *blend, int flags) {
    (void)dst; (void)pos; (void)key; (void)blend; (void)flags;
    MemDc *m = src;
    if (!display() || !m || !m->selected) return 0;
    Dib *d = m->selected;
    int w = size ? size->cx : d->w, h = size ? size->cy : d->h;
    int sx = srcPos ? srcPos->x : 0, sy = srcPos ? srcPos->y : 0;
    if (w > d->w - sx) w = d->w - sx;
    if (h > d->h - sy) h = d->h - sy;
    if (w <= 0 || h <= 0) return 0;
    int screen = DefaultScreen(dpy);
    XImage *img = XCreateImage(dpy, DefaultVisual(dpy, screen), DefaultDepth(dpy, screen), ZPixmap, 0,
                               (char *)d->bits, d->w, d->h, 32, d->w * 4);
    if (!img) return 0;
    if (layer_parent != (Window)hwnd) {
        layer_win = XCreateSimpleWindow(dpy, (Window)hwnd, 0, 0, w, h, 0, 0, 0);
        XMapWindow(dpy, layer_win);
        layer_parent = (Window)hwnd;
        layer_w = 0;
    }
    if (layer_w != w || layer_h != h) {
        XResizeWindow(dpy, layer_win, w, h);
        if (layer_pix) XFreePixmap(dpy, layer_pix);
        layer_pix = XCreatePixmap(dpy, layer_win, w, h, DefaultDepth(dpy, screen));
        layer_w = w; layer_h = h;
    }
    GC gc = XCreateGC(dpy, layer_pix, 0, NULL);
    XPutImage(dpy, layer_pix, gc, img, sx, sy, 0, 0, w, h);
    XFreeGC(dpy, gc);
    img->data = NULL;   /* the bits belong to the DIB */
    XDestroyImage(img);
    XSetWindowBackgroundPixmap(dpy, layer_win, layer_pix);
    XClearWindow(dpy, layer_win);
    XFlush(dpy);
    return 1;
}

/* ---------------- LCMapStringW: Simplified -> Traditional ---------------- */
#define LCMAP_TRADITIONAL_CHINESE 0x04000000

static char *convert(const char *to, const char *from, const char *in, size_t inLen, size_t *outLen) {
    iconv_t cd = iconv_open(to, from);
    if (cd == (iconv_t)-1) return NULL;
    size_t cap = inLen * 2 + 8, left = cap;
    char *out = malloc(cap), *p = out, *ip = (char *)in;
    size_t inLeft = inLen;
    if (out && iconv(cd, &ip, &inLeft, &p, &left) == (size_t)-1) { free(out); out = NULL; }
    iconv_close(cd);
    if (out) *outLen = cap - left;
    return out;
}

int LCMapStringW(int locale, unsigned int flags, const uint16_t *src, int cchSrc, uint16_t *dest, int cchDest) {
    (void)locale;
    static opencc_t cc = (opencc_t)-1;
    if (!(flags & LCMAP_TRADITIONAL_CHINESE) || !src) return 0;
    if (cchSrc < 0) for (cchSrc = 0; src[cchSrc]; cchSrc++) {}
    if (cc == (opencc_t)-1) cc = opencc_open("s2t.json");
    if (cc == (opencc_t)-1) return 0;
    size_t u8Len, u16Len;
    char *u8 = convert("UTF-8", "UTF-16LE", (const char *)src, (size_t)cchSrc * 2, &u8Len);
    if (!u8) return 0;
    char *trad = opencc_convert_utf8(cc, u8, u8Len);
    free(u8);
    if (!trad) return 0;
    char *u16 = convert("UTF-16LE", "UTF-8", trad, strlen(trad), &u16Len);
    opencc_convert_utf8_free(trad);
    if (!u16) return 0;
    int n = (int)(u16Len / 2);
    if (cchDest > 0) {
        if (n > cchDest) { free(u16); return 0; }
        memcpy(dest, u16, (size_t)n * 2);
        if (n < cchDest) dest[n] = 0;
    }
    free(u16);
    return n;
}
