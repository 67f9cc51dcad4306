/*
 * Stand-in for Windows' fusion.dll (the GAC API), built as libfusion.so. It has only what
 * DLInstaller calls: CreateAssemblyCache (InstallAssembly, UninstallAssembly) and
 * CreateAssemblyEnum (GetNextAssembly, and GetDisplayName of the names it hands out). Each object
 * has IUnknown first in its vtable. The GAC work itself is handed on to Mono's gacutil.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/wait.h>

typedef int32_t HRESULT;
typedef uint16_t WCHAR;

#define S_OK 0
#define S_FALSE 1
#define E_NOTIMPL ((HRESULT)0x80004001)
#define E_FAIL ((HRESULT)0x80004005)
#define E_INSUFFICIENT_BUFFER ((HRESULT)0x8007007A)

#define DISPOSITION_UNINSTALLED 1
#define DISPOSITION_ALREADY_UNINSTALLED 3

typedef struct Object
{
    void **vtbl;
    int32_t refs;
    char **names; /* enumerator: display names; name object: names[0] */
    int32_t count;
    int32_t next;
} Object;

/* ---- helpers ---- */

/* UTF-16 (as Mono marshals LPWStr) to a UTF-8 string */
static char *to_utf8(const WCHAR *text)
{
    size_t length = 0, i, n = 0;
    while (text[length])
        length++;
    char *result = malloc(length * 3 + 1);
    for (i = 0; i < length; i++)
    {
        WCHAR c = text[i];
        if (c < 0x80)
            result[n++] = (char)c;
        else if (c < 0x800)
        {
            result[n++] = (char)(0xC0 | (c >> 6));
            result[n++] = (char)(0x80 | (c & 0x3F));
        }
        else
        {
            result[n++] = (char)(0xE0 | (c >> 12));
            result[n++] = (char)(0x80 | ((c >> 6) & 0x3F));
            result[n++] = (char)(0x80 | (c & 0x3F));
        }
    }
    result[n] = 0;
    return result;
}

/* Runs gacutil with an option and an argument (quoted for the shell, left out when empty); its
   output is collected, its exit code returned, -1 when it could not run. */
static int run_gacutil(const char *option, const char *argument, char **output)
{
    size_t size = strlen(argument) * 4 + 64, n = 0, used = 0, capacity = 4096;
    char *command = malloc(size);
    const char *quote = *argument ? "'" : "";
    n = (size_t)sprintf(command, "gacutil %s %s", option, quote);
    for (; *argument; argument++)
    {
        if (*argument == '\'')
        {
            strcpy(command + n, "'\\''");
            n += 4;
        }
        else
            command[n++] = *argument;
    }
    sprintf(command + n, "%s 2>&1", quote);

    FILE *pipe = popen(command, "r");
    free(command);
    if (pipe == 0)
        return -1;

    *output = malloc(capacity);
    size_t read;
    while ((read = fread(*output + used, 1, capacity - used - 1, pipe)) > 0)
    {
        used += read;
        if (capacity - used < 1024)
            *output = realloc(*output, capacity *= 2);
    }
    (*output)[used] = 0;

    int status = pclose(pipe);
    return WIFEXITED(status) ? WEXITSTATUS(status) : -1;
}

/* ---- IUnknown ---- */

static HRESULT QueryInterface(Object *self, const void *iid, void **object)
{
    (void)iid;
    self->refs++;
    *object = self;
    return S_OK;
}

static uint32_t AddRef(Object *self)
{
    return (uint32_t)++self->refs;
}

static uint32_t Release(Object *self)
{
    if (--self->refs > 0)
        return (uint32_t)self->refs;
    for (int32_t i = 0; i < self->count; i++)
        free(self->names[i]);
    free(self->names);
    free(self);
    return 0;
}

static HRESULT NotImplemented(void)
{
    return E_NOTIMPL;
}

static Object *new_object(void **vtbl)
{
    Object *object = calloc(1, sizeof(Object));
    object->vtbl = vtbl;
    object->refs = 1;
    return object;
}

/* ---- IAssemblyCache ---- */

static HRESULT UninstallAssembly(Object *self, uint32_t flags, const WCHAR *assemblyName, void *reference, uint32_t *disposition)
{
    (void)self; (void)flags; (void)reference;
    char *name = to_utf8(assemblyName), *output = 0;
    int code = run_gacutil("-u", name, &output);
    free(name);
    if (code != 0)
    {
        free(output);
        return E_FAIL;
    }

    char *count = strstr(output, "Assemblies uninstalled = ");
    int uninstalled = (count != 0) ? atoi(count + strlen("Assemblies uninstalled = ")) : 0;
    free(output);
    if (disposition != 0)
        *disposition = (uninstalled > 0) ? DISPOSITION_UNINSTALLED : DISPOSITION_ALREADY_UNINSTALLED;
    return (uninstalled > 0) ? S_OK : S_FALSE;
}

static HRESULT InstallAssembly(Object *self, uint32_t flags, const WCHAR *path, void *reference)
{
    (void)self; (void)flags; (void)reference;
    char *file = to_utf8(path), *output = 0;
    int code = run_gacutil("-i", file, &output);
    free(file);
    if (output != 0)
        fputs(output, stderr);
    free(output);
    return (code == 0) ? S_OK : E_FAIL;
}

static void *AssemblyCacheVtbl[] = {
    QueryInterface, AddRef, Release,
    UninstallAssembly, NotImplemented, NotImplemented, NotImplemented, InstallAssembly,
};

HRESULT CreateAssemblyCache(Object **cache, uint32_t reserved)
{
    (void)reserved;
    *cache = new_object(AssemblyCacheVtbl);
    return S_OK;
}

/* ---- IAssemblyName ---- */

static HRESULT GetDisplayName(Object *self, WCHAR *buffer, uint32_t *length, uint32_t flags)
{
    (void)flags;
    const char *name = self->names[0];
    uint32_t needed = (uint32_t)strlen(name) + 1;
    if (buffer == 0 || *length < needed)
    {
        *length = needed;
        return E_INSUFFICIENT_BUFFER;
    }
    for (uint32_t i = 0; i < needed; i++)
        buffer[i] = (unsigned char)name[i];
    *length = needed;
    return S_OK;
}

static void *AssemblyNameVtbl[] = {
    QueryInterface, AddRef, Release,
    NotImplemented, NotImplemented, NotImplemented, GetDisplayName,
    NotImplemented, NotImplemented, NotImplemented, NotImplemented, NotImplemented,
};

/* ---- IAssemblyEnum ---- */

static HRESULT GetNextAssembly(Object *self, void *reserved, Object **name, uint32_t flags)
{
    (void)reserved; (void)flags;
    if (self->next >= self->count)
    {
        *name = 0;
        return S_FALSE;
    }
    *name = new_object(AssemblyNameVtbl);
    (*name)->names = malloc(sizeof(char *));
    (*name)->names[0] = strdup(self->names[self->next++]);
    (*name)->count = 1;
    return S_OK;
}

static HRESULT Reset(Object *self)
{
    self->next = 0;
    return S_OK;
}

static void *AssemblyEnumVtbl[] = {
    QueryInterface, AddRef, Release,
    GetNextAssembly, Reset, NotImplemented,
};

HRESULT CreateAssemblyEnum(Object **enumerator, void *unknown, void *name, uint32_t flags, void *reserved)
{
    (void)unknown; (void)name; (void)flags; (void)reserved;
    char *output = 0;
    if (run_gacutil("-l", "", &output) != 0)
    {
        free(output);
        return E_FAIL;
    }

    /* every line of the listing that is a display name */
    Object *result = new_object(AssemblyEnumVtbl);
    for (char *line = strtok(output, "\n"); line != 0; line = strtok(0, "\n"))
    {
        if (strstr(line, ", Version=") == 0)
            continue;
        result->names = realloc(result->names, sizeof(char *) * (size_t)(result->count + 1));
        result->names[result->count++] = strdup(line);
    }
    free(output);

    *enumerator = result;
    return S_OK;
}
