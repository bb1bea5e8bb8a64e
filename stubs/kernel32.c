/*
 * Stand-in for kernel32's GetPrivateProfileString, a Windows DLL that IniReader calls through
 * DllImport("kernel32"). Off Windows the build makes libkernel32.so beside MPTool.exe, where Mono
 * finds it. It reads the value of a key in a section of an INI file (".\\ConfigChip.ini": the
 * backslash is taken as a path separator), gives the default when the key or file is absent, and
 * returns the number of characters copied.
 */
#include <ctype.h>
#include <stdio.h>
#include <string.h>
#include <strings.h>

static char *trim(char *s)
{
    char *end;
    while (isspace((unsigned char)*s))
        s++;
    end = s + strlen(s);
    while (end > s && isspace((unsigned char)end[-1]))
        *--end = '\0';
    return s;
}

int GetPrivateProfileString(const char *section, const char *key, const char *def,
                            char *retVal, int size, const char *filePath)
{
    char path[4096], line[1024], value[1024], *p, *end;
    int inSection = 0, n;
    FILE *f;

    snprintf(value, sizeof value, "%s", def ? def : "");
    snprintf(path, sizeof path, "%s", filePath);
    for (p = path; *p; p++)
        if (*p == '\\')
            *p = '/';

    f = fopen(path, "r");
    while (f && fgets(line, sizeof line, f)) {
        p = trim(line);
        if (*p == '[' && (end = strchr(p, ']')) != NULL) {
            *end = '\0';
            inSection = strcasecmp(trim(p + 1), section) == 0;
        } else if (inSection && *p != ';' && (end = strchr(p, '=')) != NULL) {
            *end = '\0';
            if (strcasecmp(trim(p), key) == 0) {
                snprintf(value, sizeof value, "%s", trim(end + 1));
                break;
            }
        }
    }
    if (f)
        fclose(f);

    if (size <= 0)
        return 0;
    n = (int)strlen(value);
    if (n > size - 1)
        n = size - 1;
    memcpy(retVal, value, n);
    retVal[n] = '\0';
    return n;
}
