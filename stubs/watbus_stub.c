/*
 * Stand-in for the vendor's field-bus library (WatbusAppDll64.dll) and the controllers on the bus.
 * No real bus and no vendor code: written from the program's callers in src/WatbusAppLibrary.
 * Built as an ELF shared object literally named WatbusAppDll64.dll; the program loads it through
 * the kernel32 shim (kernel32_shim.c). Exports WatbusApp_Init/UnInit/WriteResponse as
 * LibWatbusAPI.cs declares them. A worker thread polls readRequest() and answers each frame
 * exactly once through recievedFrame(), from a small table of simulated controllers whose
 * written values stay for the life of the process. Addresses without a controller time out.
 *
 * Silent mode (a controller that stops answering): while the file named by $WATBUS_STUB_SILENT
 * exists (default /tmp/watbus_stub_silent when the variable is unset), requests to a present
 * controller get the size-0 "exchange failed" report. Remove the file and Retry answers again.
 *
 * Build: gcc -shared -fPIC -O2 -o WatbusAppDll64.dll stubs/watbus_stub.c -lpthread
 */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>
#include <pthread.h>
#include <stdatomic.h>

typedef struct { uint8_t targetAddress; uint8_t *aduFrame; uint8_t isEmpty; uint16_t aduFrameSize; } ReqAduFrame;
typedef struct { uint8_t sourceAddress; uint8_t frameStatus; uint16_t size; uint8_t *aduFrame; } ReceivedAduFrame;
typedef struct {
    char *portName; int32_t nodeAddress; int32_t retryCount;
    ReqAduFrame (*readRequest)(void);
    int (*recievedFrame)(ReceivedAduFrame *);
} tAppConfiguration;

/* ---- the controllers ---- */
enum { R = 2, RW = 1 };                       /* access attribute */
typedef struct { uint8_t cls, mem; uint16_t name; uint8_t rep, acc, pres; double min, max; const char *def; uint8_t en[4]; } Mem;
typedef struct { uint8_t cls; uint16_t name; uint8_t n, inst[4]; } Cls;
typedef struct { uint8_t id; uint16_t name; uint8_t page, n, inst[4], ne, el[4][3]; } Menu;
typedef struct { uint8_t addr; const char *id[5]; } Ctrl;     /* name, model, mask, serial, firmware */

static const Ctrl ctrls[] = {
    {17, {"Oven Zone 1", "TC20-A1B2-0000", "!!!!-?!!!-****", "100017", "1.02"}},
    {18, {"Oven Zone 2", "TC20-B1B2-0000", "!!!!-?!!!-****", "100018", "1.02"}},
};
/* identity members use def "#n" = ctrls[].id[n]; strings: min/max are length limits */
static const Mem mems[] = {
    {1, 7, 1207, 9, R, 0, 0, 16, "#3"},                 /* Serial Number */
    {1, 9, 1209, 9, R, 0, 0, 16, "#1"},                 /* Model Number */
    {1, 10, 1210, 9, R, 0, 0, 16, "#2"},                /* Model Mask */
    {1, 11, 1208, 9, RW, 0, 1, 20, "#0"},               /* Device Name */
    {1, 17, 1217, 9, R, 0, 0, 8, "#4"},                 /* Firmware Revision */
    {3, 5, 1001, 7, RW, 0, 0, 0, "30", {15, 30}},       /* Temperature Unit: 15 C, 30 F */
    {3, 6, 1002, 7, RW, 0, 0, 0, "60", {59, 60}},       /* AC Line Frequency */
    {4, 1, 1101, 7, RW, 0, 0, 0, "95", {61, 95, 96}},   /* Sensor Type */
    {4, 2, 1102, 8, RW, 1, -100, 100, "0"},             /* Calibration Offset */
    {4, 3, 1103, 3, RW, 0, 0, 60, "2"},                 /* Filter Time */
    {4, 4, 1104, 8, R, 1, -1999, 9999, "23.5"},         /* Process Value */
    {8, 1, 1301, 4, RW, 0, -100, 999, "75"},            /* Set Point */
    {8, 2, 1302, 1, RW, 0, 0, 100, "100"},              /* Heat Power Limit */
};
static const Cls classes[] = {
    {1, 2001, 1, {1}}, {3, 2003, 1, {1}}, {4, 2004, 2, {1, 2}}, {6, 2006, 2, {1, 2}},
    {8, 2008, 1, {1}}, {12, 2012, 1, {1}}, {21, 2021, 4, {1, 2, 3, 4}},
};
static const uint8_t pages[][3] = {{1, 0, 100}, {2, 0, 110}};   /* id, name hi, name lo */
static const Menu menus[] = {
    {1, 101, 1, 1, {1}, 3, {{3, 5, 0xFF}, {3, 6, 0xFF}, {1, 11, 1}}},
    {2, 102, 1, 2, {1, 2}, 4, {{4, 1, 0xFF}, {4, 2, 0xFF}, {4, 3, 0xFF}, {4, 4, 0xFF}}},
    {3, 111, 2, 1, {1}, 2, {{8, 1, 0xFF}, {8, 2, 0xFF}}},
    {4, 112, 2, 1, {1}, 3, {{1, 9, 1}, {1, 7, 1}, {1, 17, 1}}},
};
#define N(a) (int)(sizeof(a) / sizeof((a)[0]))
#define NCTRL N(ctrls)
#define NMEM N(mems)
typedef struct { uint8_t len, b[24]; } Val;
static Val vals[NCTRL][NMEM][4];

static int width(uint8_t rep)
{
    switch (rep) { case 1: case 2: case 7: return 1; case 3: case 4: case 15: return 2; case 5: case 6: case 8: return 4; }
    return 0;
}
static double num(uint8_t rep, const uint8_t *b)
{
    uint32_t u = 0; float f;
    for (int i = 0; i < width(rep); i++) u = u << 8 | b[i];
    switch (rep) {
    case 2: return (int8_t)u;
    case 4: return (int16_t)u;
    case 6: return (int32_t)u;
    case 8: memcpy(&f, &u, 4); return f;
    }
    return u;
}
static void put(uint8_t rep, double d, uint8_t *b)
{
    uint32_t u; float f = (float)d;
    if (rep == 8) memcpy(&u, &f, 4); else u = (uint32_t)(int64_t)d;
    for (int i = width(rep) - 1; i >= 0; i--, u >>= 8) b[i] = u & 0xFF;
}
static void set_text(Val *v, const uint8_t *s, int n)
{
    int i = 0;
    while (i < n && i < (int)sizeof v->b && s[i]) { v->b[i] = s[i]; i++; }
    v->len = (uint8_t)i;
}
static void init_vals(void)
{
    for (int c = 0; c < NCTRL; c++)
        for (int m = 0; m < NMEM; m++)
            for (int i = 0; i < 4; i++) {
                const Mem *p = &mems[m]; Val *v = &vals[c][m][i];
                const char *d = p->def[0] == '#' ? ctrls[c].id[p->def[1] - '0'] : p->def;
                if (p->rep == 9) set_text(v, (const uint8_t *)d, (int)strlen(d));
                else { v->len = (uint8_t)width(p->rep); put(p->rep, atof(d), v->b); }
            }
}

static const Cls *find_cls(int cls)
{
    for (int i = 0; i < N(classes); i++) if (classes[i].cls == cls) return &classes[i];
    return NULL;
}
static int inst_idx(const Cls *c, int inst)
{
    for (int i = 0; c && i < c->n; i++) if (c->inst[i] == inst) return i;
    return -1;
}
static int find_mem(int cls, int mem)
{
    for (int i = 0; i < NMEM; i++) if (mems[i].cls == cls && mems[i].mem == mem) return i;
    return -1;
}

/* value as a read-single list: rep [len] payload */
static int put_list(uint8_t *o, const Mem *p, const Val *v)
{
    int n = 0;
    o[n++] = p->rep;
    if (p->rep == 9) { o[n++] = v->len + 1; memcpy(o + n, v->b, v->len); n += v->len; o[n++] = 0; }
    else { if (p->rep == 7 || p->rep == 15) o[n++] = 1; memcpy(o + n, v->b, v->len); n += v->len; }
    return n;
}
/* value as in a class frame (Parameter.cs codec) */
static int put_class(uint8_t *o, const Mem *p, const Val *v)
{
    int n = 0;
    if (p->rep == 9) { o[n++] = v->len + 1; memcpy(o + n, v->b, v->len); n += v->len; o[n++] = 0; return n; }
    if (p->rep == 7 || p->rep == 15) o[n++] = 1;
    memcpy(o + n, v->b, v->len);
    return n + v->len;
}
/* length of a class-frame value (Parameter.ParseValue), -1 when unknown */
static int class_len(uint8_t rep, const uint8_t *b, int left)
{
    switch (rep) {
    case 7: return 2; case 15: return 3; case 11: return 0; case 12: case 13: return 3;
    case 9: case 10: return left > 0 ? b[0] + 1 : -1;
    case 14: return left > 0 ? b[0] * 4 + 1 : -1;
    }
    return width(rep) ? width(rep) : -1;
}
/* store a value given in write form (leading byte for 7/9/15). 0 ok, else exception code */
static int store(Val *v, const Mem *p, const uint8_t *b, int n)
{
    if (p->rep == 9) {
        if (n < 1) return 0x86;
        Val t; set_text(&t, b + 1, n - 1);
        if (t.len < p->min || t.len > p->max) return 0x86;
        *v = t; return 0;
    }
    if (p->rep == 7 || p->rep == 15) { b++; n--; }
    if (n < width(p->rep)) return 0x86;
    if (p->rep == 7 || p->rep == 15) {
        int x = p->rep == 7 ? b[0] : b[0] << 8 | b[1], ok = 0;
        for (int i = 0; i < 4 && p->en[i]; i++) ok |= p->en[i] == x;
        if (!ok) return 0x86;
    } else {
        double d = num(p->rep, b);
        if (d != d || d < p->min || d > p->max) return 0x86;
    }
    v->len = (uint8_t)width(p->rep); memcpy(v->b, b, v->len);
    return 0;
}

/* answer one request for controller c; returns reply length (2 = exception) */
static int serve(int c, const uint8_t *q, int n, uint8_t *o)
{
    const Cls *k; int m, ii, len = 0, fc = n > 1 ? q[1] : 0;
    o[0] = 2; o[1] = (uint8_t)fc;
#define EXC(code) do { o[1] = (code); return 2; } while (0)
    switch (fc) {
    case 0x02:                                            /* discovery */
        if (n < 3) return 0;
        o[2] = q[2]; len = 3;
        if (q[2] == 1) { static const uint8_t f[] = {2, 3, 4, 5, 0x0A, 0x0D}; o[len++] = sizeof f; memcpy(o + len, f, sizeof f); len += sizeof f; }
        else if (q[2] == 2) { o[len++] = N(classes); for (int i = 0; i < N(classes); i++) o[len++] = classes[i].cls; }
        else if (n < 4) return 0;
        else if (q[2] == 3) { k = find_cls(q[3]); o[len++] = q[3]; o[len++] = k ? k->n : 0; for (int i = 0; k && i < k->n; i++) o[len++] = k->inst[i]; }
        else if (q[2] == 4) { o[len++] = q[3]; int at = len++; o[at] = 0; for (int i = 0; i < NMEM; i++) if (mems[i].cls == q[3]) { o[len++] = mems[i].mem; o[at]++; } }
        else if (q[2] == 5) { k = find_cls(q[3]); o[len++] = q[3]; o[len++] = k ? k->name >> 8 : 0; o[len++] = k ? k->name & 0xFF : 0; }
        else { memcpy(o + 2, q + 2, n - 2); len = n; }
        return len;
    case 0x0D:                                            /* UI structure (interface set ignored) */
        if (n < 4) return 0;
        memcpy(o + 2, q + 2, n - 2); len = n;
        switch (q[2]) {
        case 1: case 7: o[len++] = N(pages); for (int i = 0; i < N(pages); i++) o[len++] = pages[i][0]; break;
        case 2: for (int i = 0; i < N(pages); i++) if (pages[i][0] == q[3]) { o[len++] = pages[i][1]; o[len++] = pages[i][2]; } break;
        case 3: if (n < 5) return 0; { int at = len++; o[at] = 0; for (int i = 0; i < N(menus); i++) if (menus[i].page == q[4]) { o[len++] = menus[i].id; o[at]++; } } break;
        case 4: for (int i = 0; i < N(menus); i++) if (menus[i].id == q[3]) { o[len++] = menus[i].name >> 8; o[len++] = menus[i].name & 0xFF; } break;
        case 5: if (n < 5) return 0; { int at = len++; o[at] = 0;
                for (int i = 0; i < N(menus); i++) if (menus[i].id == q[4]) { o[at] = menus[i].n; memcpy(o + len, menus[i].inst, menus[i].n); len += menus[i].n; } } break;
        case 6: if (n < 6) return 0; { int at = len++; o[at] = 0;
                for (int i = 0; i < N(menus); i++) if (menus[i].id == q[4] && memchr(menus[i].inst, q[5], menus[i].n))
                    for (int e = 0; e < menus[i].ne; e++) { o[len++] = 0x0C; memcpy(o + len, menus[i].el[e], 3); len += 3; o[at]++; } } break;
        }
        return len;
    case 0x03: case 0x13:                                 /* read single: rt cls mem inst */
        if (n < 6) return 0;
        if (!(k = find_cls(q[3]))) EXC(0x81);
        if ((m = find_mem(q[3], q[4])) < 0) EXC(0x83);
        if ((ii = inst_idx(k, q[5])) < 0) EXC(0x84);
        memcpy(o + 2, q + 2, 4); len = 6;
        {
            const Mem *p = &mems[m]; const Val *v = &vals[c][m][ii];
            if (q[2] == 1) return len + put_list(o + len, p, v);
            o[len++] = p->name >> 8; o[len++] = p->name & 0xFF;
            o[len++] = p->rep; o[len++] = p->acc; o[len++] = 0; o[len++] = 3; o[len++] = p->pres;
            if (p->rep == 9) { o[len++] = 1; o[len++] = (uint8_t)p->max; o[len++] = 1; o[len++] = (uint8_t)p->min; }
            else if (p->rep == 7 || p->rep == 15) {
                int lo = 0xFFFF, hi = 0, ne = 0;
                for (; ne < 4 && p->en[ne]; ne++) { if (p->en[ne] < lo) lo = p->en[ne]; if (p->en[ne] > hi) hi = p->en[ne]; }
                Val t = {(uint8_t)width(p->rep)};
                put(p->rep, hi, t.b); len += put_list(o + len, p, &t);
                put(p->rep, lo, t.b); len += put_list(o + len, p, &t);
                len += put_list(o + len, p, v);
                o[len++] = p->rep; o[len++] = (uint8_t)ne;
                for (int i = 0; i < ne; i++) { if (p->rep == 15) o[len++] = 0; o[len++] = p->en[i]; }
                return len;
            } else {
                o[len++] = p->rep; put(p->rep, p->max, o + len); len += width(p->rep);
                o[len++] = p->rep; put(p->rep, p->min, o + len); len += width(p->rep);
            }
            return len + put_list(o + len, p, v);
        }
    case 0x04: case 0x14:                                 /* write single: cls mem inst rep value */
        if (n < 6) return 0;
        if (!(k = find_cls(q[2]))) EXC(0x81);
        if ((m = find_mem(q[2], q[3])) < 0) EXC(0x83);
        if ((ii = inst_idx(k, q[4])) < 0) EXC(0x84);
        if (mems[m].acc == R) EXC(0x88);
        if (q[5] != mems[m].rep) EXC(0x86);
        if ((len = store(&vals[c][m][ii], &mems[m], q + 6, n - 6))) EXC(len);
        memcpy(o + 2, q + 2, n - 2);
        return n;
    case 0x05: case 0x15:                                 /* read class: cls inst */
        if (n < 4) return 0;
        o[2] = q[2]; o[3] = q[3]; o[4] = 0; len = 5;
        if ((ii = inst_idx(find_cls(q[2]), q[3])) < 0) return len;
        for (m = 0; m < NMEM; m++) if (mems[m].cls == q[2]) {
            o[len++] = mems[m].mem; o[len++] = mems[m].rep;
            len += put_class(o + len, &mems[m], &vals[c][m][ii]); o[4]++;
        }
        return len;
    case 0x0A: case 0x1A:                                 /* write class: cls inst n {mem rep value} */
        if (n < 5) return 0;
        ii = inst_idx(find_cls(q[2]), q[3]);
        for (int i = 5, r = 0; r < q[4] && i + 1 < n; r++) {
            if (q[i] == 0) { i++; r--; continue; }        /* stray NUL after a string */
            int l = class_len(q[i + 1], q + i + 2, n - i - 2);
            if (l < 0 || i + 2 + l > n) break;
            m = find_mem(q[2], q[i]);
            if (ii >= 0 && m >= 0 && mems[m].acc != R && mems[m].rep == q[i + 1]) {
                const uint8_t *b = q + i + 2; uint8_t w[32];
                if (mems[m].rep == 9) { w[0] = 0; memcpy(w + 1, b + 1, l - 1 < 31 ? l - 1 : 31); b = w; l = l - 1 < 31 ? l : 32; }
                store(&vals[c][m][ii], &mems[m], b, l);
            }
            i += 2 + l;
        }
        memcpy(o + 2, q + 2, n - 2);
        return n;
    }
    return 0;                                             /* anything else: no answer (timeout) */
#undef EXC
}

/* ---- library side ---- */
typedef struct { tAppConfiguration cfg; atomic_int stop, done, refs; } Ctx;
static Ctx *cur;
static pthread_mutex_t bus = PTHREAD_MUTEX_INITIALIZER;   /* one exchange at a time, across Init cycles */
static pthread_once_t once = PTHREAD_ONCE_INIT;

static int silent(void)
{
    const char *f = getenv("WATBUS_STUB_SILENT");
    return access(f ? f : "/tmp/watbus_stub_silent", F_OK) == 0;
}
static void drop(Ctx *x) { if (atomic_fetch_sub(&x->refs, 1) == 1) free(x); }

static void *worker(void *arg)
{
    Ctx *x = arg;
    static uint8_t q[1024], o[1024];
    while (!atomic_load(&x->stop)) {
        pthread_mutex_lock(&bus);
        int got = 0;
        if (!atomic_load(&x->stop)) {
            ReqAduFrame r = x->cfg.readRequest();
            if (r.aduFrame && r.aduFrameSize > 0) {
                int n = r.aduFrameSize < (int)sizeof q ? r.aduFrameSize : (int)sizeof q, c = 0, len = 0;
                memcpy(q, r.aduFrame, n);                  /* the managed side owns r.aduFrame */
                while (c < NCTRL && ctrls[c].addr != r.targetAddress) c++;
                ReceivedAduFrame a = {r.targetAddress, 0, 0, o};
                if (c < NCTRL && silent()) a.size = 0;    /* exchange failed */
                else if (c < NCTRL && (len = serve(c, q, n, o)) > 0) a.size = (uint16_t)len;
                else { a.frameStatus = 1; a.size = 2; o[0] = o[1] = 0; }   /* timeout */
                x->cfg.recievedFrame(&a);
                got = 1;
            }
        }
        pthread_mutex_unlock(&bus);
        if (!got) usleep(5000);
    }
    atomic_store(&x->done, 1);
    drop(x);
    return NULL;
}

int WatbusApp_UnInit(void)
{
    Ctx *x = cur;
    if (!x) return 0;
    cur = NULL;
    atomic_store(&x->stop, 1);
    for (int i = 0; i < 40 && !atomic_load(&x->done); i++) usleep(5000);   /* bounded: <= 200 ms */
    drop(x);
    return 0;
}

int WatbusApp_Init(tAppConfiguration cfg, uint8_t is64bit)
{
    pthread_t th;
    (void)is64bit;
    pthread_once(&once, init_vals);
    if (!cfg.readRequest || !cfg.recievedFrame) return 1;
    WatbusApp_UnInit();
    Ctx *x = calloc(1, sizeof *x);
    if (!x) return 1;
    x->cfg = cfg;
    atomic_store(&x->refs, 2);
    if (pthread_create(&th, NULL, worker, x)) { free(x); return 1; }
    pthread_detach(th);
    cur = x;
    return 0;
}

int WatbusApp_WriteResponse(uint8_t destination, void *frame)
{
    (void)destination; (void)frame;                       /* accepted and ignored */
    return 0;
}
