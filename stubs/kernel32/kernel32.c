/* Stand-in for the Windows loader: the three kernel32 functions that CmImageSDKHelper P/Invokes,
 * on dlopen, dlsym and dlclose. CmImageService.dll.config maps kernel32.dll to this library. */
#include <dlfcn.h>

void *LoadLibrary(const char *path)
{
    return dlopen(path, RTLD_NOW | RTLD_LOCAL);
}

void *GetProcAddress(void *lib, const char *funcName)
{
    return lib ? dlsym(lib, funcName) : 0;
}

int FreeLibrary(void *lib)
{
    return lib && dlclose(lib) == 0;
}
