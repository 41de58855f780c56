/*
 * Stand-in for the three kernel32 calls that the program makes, for Mono on systems that are not
 * Windows: GetPrivateProfileString and WritePrivateProfileString on plain INI files, and
 * CreateMutex as a named lock held for the life of the process. Mono passes strings as UTF-8.
 */
#include <errno.h>
#include <fcntl.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/file.h>
#include <unistd.h>

#define ERROR_ALREADY_EXISTS 183

static char *trim(char *s)
{
    char *end;
    while (*s == ' ' || *s == '\t')
        s++;
    end = s + strlen(s);
    while (end > s && strchr(" \t\r\n", end[-1]))
        *--end = '\0';
    return s;
}

/* Whether line (already trimmed) is "[section]". */
static int is_section(char *line, const char *section)
{
    size_t n = strlen(line);
    if (n < 2 || line[0] != '[' || line[n - 1] != ']')
        return 0;
    return section == NULL || (strlen(section) == n - 2 && strncasecmp(line + 1, section, n - 2) == 0);
}

/* The value of key in line "key=value", or NULL. */
static char *key_value(char *line, const char *key)
{
    char *eq = strchr(line, '=');
    if (eq == NULL)
        return NULL;
    *eq = '\0';
    if (strcasecmp(trim(line), key) != 0) {
        *eq = '=';
        return NULL;
    }
    return trim(eq + 1);
}

int GetPrivateProfileString(const char *section, const char *key, const char *def, char *ret, int size, const char *path)
{
    char line[4096];
    const char *found = def ? def : "";
    char value[4096];
    int in_section = 0;
    size_t n;
    FILE *f = fopen(path, "r");
    if (f != NULL) {
        while (fgets(line, sizeof line, f)) {
            char *l = trim(line), *v;
            if (is_section(l, NULL))
                in_section = is_section(l, section);
            else if (in_section && (v = key_value(l, key)) != NULL) {
                strcpy(value, v);
                found = value;
                break;
            }
        }
        fclose(f);
    }
    if (size <= 0)
        return 0;
    n = strlen(found);
    if (n > (size_t)size - 1) {
        n = size - 1;
        while (n > 0 && (found[n] & 0xC0) == 0x80) /* never split a UTF-8 character */
            n--;
    }
    memcpy(ret, found, n);
    ret[n] = '\0';
    return (int)n;
}

/* Rewrites the file with key set to value in section; a NULL value removes the key. */
long WritePrivateProfileString(const char *section, const char *key, const char *value, const char *path)
{
    char line[4096];
    char *text = NULL;
    size_t len = 0;
    int in_section = 0, done = 0;
    FILE *out = open_memstream(&text, &len);
    FILE *f = fopen(path, "r");
    if (f != NULL) {
        while (fgets(line, sizeof line, f)) {
            char copy[4096], *l;
            strcpy(copy, line);
            l = trim(copy);
            if (is_section(l, NULL)) {
                if (in_section && !done && value != NULL) {
                    fprintf(out, "%s=%s\n", key, value);
                    done = 1;
                }
                in_section = is_section(l, section);
            } else if (in_section && !done && key_value(l, key) != NULL) {
                if (value != NULL)
                    fprintf(out, "%s=%s\n", key, value);
                done = 1;
                continue;
            }
            fputs(line, out);
            if (line[strlen(line) - 1] != '\n')
                fputc('\n', out);
        }
        fclose(f);
    }
    if (!done && value != NULL) {
        if (!in_section)
            fprintf(out, "[%s]\n", section);
        fprintf(out, "%s=%s\n", key, value);
    }
    fclose(out);
    f = fopen(path, "w");
    if (f == NULL) {
        free(text);
        return 0;
    }
    fwrite(text, 1, len, f);
    free(text);
    return fclose(f) == 0;
}

/*
 * The returned handle ends up in a SafeWaitHandle, which Mono reads as its own handle record when
 * it closes it at exit: zeroed memory is left alone there.
 */
void *CreateMutex(void *attributes, int initial_owner, const char *name)
{
    char path[4096];
    const char *dir = getenv("TMPDIR");
    int fd;
    snprintf(path, sizeof path, "%s/%s.lock", dir && *dir ? dir : "/tmp", name);
    fd = open(path, O_RDWR | O_CREAT | O_CLOEXEC, 0666);
    if (fd < 0)
        return NULL;
    /* The descriptor stays open: the lock lasts as long as the process. */
    errno = flock(fd, LOCK_EX | LOCK_NB) == 0 ? 0 : ERROR_ALREADY_EXISTS;
    return calloc(1, 256);
}
