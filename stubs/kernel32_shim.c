/*
 * Stand-in for the three kernel32 functions the program imports (LibWatbusAPI.cs NativeMethods):
 * LoadLibrary = dlopen, GetProcAddress = dlsym, FreeLibrary = dlclose, for running under Mono on
 * Linux, where an app config maps kernel32.dll to this libkernel32.so. Strings arrive as ANSI
 * (UTF-8) char *, and FreeLibrary's bool is a 4-byte BOOL.
 * LoadLibrary tries the name as given (dlopen also searches LD_LIBRARY_PATH), then the folder of
 * this library, then the folder of the .exe on Mono's command line.
 *
 * Build: gcc -shared -fPIC -o libkernel32.so stubs/kernel32_shim.c -ldl
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdio.h>
#include <string.h>

static void *open_in(const char *path, const char *name)
{
    char p[4096];
    const char *s = strrchr(path, '/');
    int d = s ? (int)(s - path) : 1;
    if (snprintf(p, sizeof p, "%.*s/%s", d, s ? path : ".", name) >= (int)sizeof p) return NULL;
    return dlopen(p, RTLD_NOW);
}

void *LoadLibrary(const char *name)
{
    void *h;
    Dl_info di;
    if (!name || (h = dlopen(name, RTLD_NOW)) || strchr(name, '/')) return name ? h : NULL;
    if (dladdr((void *)LoadLibrary, &di) && di.dli_fname && (h = open_in(di.dli_fname, name))) return h;
    FILE *f = fopen("/proc/self/cmdline", "r");
    char a[4096];
    size_t n = f ? fread(a, 1, sizeof a - 1, f) : 0;
    if (f) fclose(f);
    a[n] = 0;
    for (char *p = a; !h && p < a + n; p += strlen(p) + 1) {
        size_t l = strlen(p);
        if (l > 4 && !strcmp(p + l - 4, ".exe")) h = open_in(p, name);
    }
    return h;
}

void *GetProcAddress(void *module, const char *proc)
{
    return module && proc ? dlsym(module, proc) : NULL;
}

int FreeLibrary(void *module)
{
    return module && dlclose(module) == 0;
}
