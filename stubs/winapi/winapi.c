/*
 * Stand-in for the Windows API calls that Mono lacks: kernel32's INI profile calls and
 * OutputDebugString, and wininet's InternetGetConnectedState. Built into libkernel32.so and
 * libwininet.so, which Mono loads for DllImport("kernel32") and DllImport("wininet.dll") when
 * their folder is on LD_LIBRARY_PATH.
 */
#include <ctype.h>
#include <ifaddrs.h>
#include <net/if.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

#define LINE_MAX_LEN 4096

/* A backslash in a Windows path is a folder separator. */
static void unix_path(const char *in, char *out, size_t size)
{
    size_t i;
    for (i = 0; in[i] && i + 1 < size; i++)
        out[i] = in[i] == '\\' ? '/' : in[i];
    out[i] = '\0';
}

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

/* "[name]" gives name, anything else NULL. */
static char *section_name(char *line)
{
    char *s = trim(line), *end;
    if (*s != '[' || !(end = strchr(s, ']')))
        return NULL;
    *end = '\0';
    return trim(s + 1);
}

/* "key=value" gives key and value, anything else 0. */
static int split_entry(char *line, char **key, char **value)
{
    char *eq = strchr(line, '=');
    if (!eq)
        return 0;
    *eq = '\0';
    *key = trim(line);
    *value = trim(eq + 1);
    return 1;
}

int GetPrivateProfileString(const char *section, const char *key, const char *def,
                            char *ret, int size, const char *file)
{
    char path[LINE_MAX_LEN], line[LINE_MAX_LEN], copy[LINE_MAX_LEN], value[LINE_MAX_LEN];
    char *name, *k, *v;
    const char *found = def ? def : "";
    int in_section = 0;
    FILE *f;

    unix_path(file, path, sizeof path);
    if ((f = fopen(path, "r"))) {
        while (fgets(line, sizeof line, f)) {
            if ((name = section_name(strcpy(copy, line)))) {
                in_section = strcasecmp(name, section) == 0;
            } else if (in_section && split_entry(line, &k, &v) && strcasecmp(k, key) == 0) {
                found = strcpy(value, v);
                break;
            }
        }
        fclose(f);
    }
    if (size <= 0)
        return 0;
    strncpy(ret, found, size - 1);
    ret[size - 1] = '\0';
    return (int)strlen(ret);
}

int WritePrivateProfileString(const char *section, const char *key, const char *value,
                              const char *file)
{
    char path[LINE_MAX_LEN], tmp[LINE_MAX_LEN + 4], line[LINE_MAX_LEN], copy[LINE_MAX_LEN];
    char *name, *k, *v;
    int in_section = 0, section_seen = 0, written = 0;
    FILE *in, *out;

    unix_path(file, path, sizeof path);
    snprintf(tmp, sizeof tmp, "%s.tmp", path);
    if (!(out = fopen(tmp, "w")))
        return 0;
    if ((in = fopen(path, "r"))) {
        while (fgets(line, sizeof line, in)) {
            strcpy(copy, line);
            if ((name = section_name(copy))) {
                /* Leaving the section without meeting the key: add it at its end. */
                if (in_section && !written) {
                    fprintf(out, "%s=%s\n", key, value);
                    written = 1;
                }
                in_section = strcasecmp(name, section) == 0;
                section_seen |= in_section;
            } else if (in_section && !written && split_entry(copy, &k, &v) &&
                       strcasecmp(k, key) == 0) {
                fprintf(out, "%s=%s\n", key, value);
                written = 1;
                continue;
            }
            fputs(line, out);
            if (line[strlen(line) - 1] != '\n')
                fputc('\n', out);
        }
        fclose(in);
    }
    if (!written) {
        if (!section_seen)
            fprintf(out, "[%s]\n", section);
        fprintf(out, "%s=%s\n", key, value);
    }
    if (fclose(out) != 0 || rename(tmp, path) != 0) {
        remove(tmp);
        return 0;
    }
    return 1;
}

void OutputDebugString(const char *message)
{
    fputs(message, stderr);
    fflush(stderr);
}

/* Connected when any network interface other than loopback is up. */
int InternetGetConnectedState(int *description, int reserved)
{
    struct ifaddrs *list, *i;
    int connected = 0;
    (void)reserved;
    if (getifaddrs(&list) == 0) {
        for (i = list; i; i = i->ifa_next)
            if ((i->ifa_flags & IFF_UP) && !(i->ifa_flags & IFF_LOOPBACK))
                connected = 1;
        freeifaddrs(list);
    }
    if (description)
        *description = connected ? 0x02 /* INTERNET_CONNECTION_LAN */ : 0;
    return connected;
}
