/*
 * Stand-in for Windows' advapi32.dll, built as libadvapi32.so: only GetTokenInformation for
 * TokenElevationType. root counts as TokenElevationTypeFull, every other user as
 * TokenElevationTypeDefault. The token handle is not looked at.
 */
#include <stdint.h>
#include <unistd.h>

#define TOKEN_ELEVATION_TYPE_CLASS 18
#define TOKEN_ELEVATION_TYPE_DEFAULT 1
#define TOKEN_ELEVATION_TYPE_FULL 2

int32_t GetTokenInformation(void *token, int32_t infoClass, void *info, uint32_t length, uint32_t *returnLength)
{
    (void)token;
    if (infoClass != TOKEN_ELEVATION_TYPE_CLASS || info == 0 || length < sizeof(int32_t))
        return 0;

    *(int32_t *)info = (geteuid() == 0) ? TOKEN_ELEVATION_TYPE_FULL : TOKEN_ELEVATION_TYPE_DEFAULT;
    if (returnLength != 0)
        *returnLength = sizeof(int32_t);
    return 1;
}
