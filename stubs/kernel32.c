/*
 * Stand-in for kernel32.dll's GetPrivateProfileString and WritePrivateProfileString under Mono,
 * whose own kernel32 mapping has neither. Built as bin/libkernel32.so; D_Meter.exe.config beside
 * the exe maps kernel32.dll to it. Strings arrive as UTF-8; the file is kept in Shift_JIS (CP932),
 * as Windows keeps a profile file in the system code page. Sections and keys match without regard
 * to case and values are trimmed. A path with backslashes is opened with '/' in their place.
 */
#include <ctype.h>
#include <iconv.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

/* Converts between UTF-8 and CP932; the result is malloc'd, NULL when the text does not convert. */
static char *convert(const char *to, const char *from, const char *text)
{
    iconv_t cd = iconv_open(to, from);
    size_t inleft = strlen(text), outleft = inleft * 3 + 1;
    char *out = malloc(outleft), *in = (char *)text, *p = out;
    if (cd == (iconv_t)-1 || iconv(cd, &in, &inleft, &p, &outleft) == (size_t)-1) {
        free(out);
        out = NULL;
    } else {
        *p = '\0';
    }
    if (cd != (iconv_t)-1)
        iconv_close(cd);
    return out;
}

static char *unix_path(const char *path)
{
    char *copy = strdup(path);
    for (char *p = copy; *p; p++)
        if (*p == '\\')
            *p = '/';
    return copy;
}

/* Reads the whole file, NUL-terminated; NULL when it cannot be read. */
static char *read_file(const char *path)
{
    char *name = unix_path(path);
    FILE *f = fopen(name, "rb");
    free(name);
    if (f == NULL)
        return NULL;
    size_t size = 0, cap = 4096, n;
    char *data = malloc(cap);
    while ((n = fread(data + size, 1, cap - size - 1, f)) > 0) {
        size += n;
        if (size + 1 == cap)
            data = realloc(data, cap *= 2);
    }
    fclose(f);
    data[size] = '\0';
    return data;
}

/* Trims the span [*start, *end) of blanks on both sides. */
static void trim(const char **start, const char **end)
{
    while (*start < *end && isspace((unsigned char)**start))
        (*start)++;
    while (*end > *start && isspace((unsigned char)(*end)[-1]))
        (*end)--;
}

static int same(const char *start, const char *end, const char *name)
{
    return (size_t)(end - start) == strlen(name) && strncasecmp(start, name, end - start) == 0;
}

/*
 * Finds the key in the section. Returns the value's span, or NULL; *insert gets the end of the
 * section's last line (where a new key goes), or NULL when the section is missing.
 */
static const char *find(const char *data, const char *section, const char *key,
                        const char **value_end, const char **insert)
{
    int in_section = 0;
    *insert = NULL;
    for (const char *line = data; *line; ) {
        const char *eol = line + strcspn(line, "\n"), *next = *eol ? eol + 1 : eol;
        const char *start = line, *end = eol;
        trim(&start, &end);
        if (start < end && *start == '[') {
            const char *close = memchr(start, ']', end - start);
            if (close != NULL) {
                const char *name = start + 1, *name_end = close;
                trim(&name, &name_end);
                in_section = same(name, name_end, section);
                if (in_section)
                    *insert = next;
            }
        } else if (in_section) {
            const char *equals = memchr(start, '=', end - start);
            if (equals != NULL) {
                const char *name_end = equals, *value = equals + 1;
                trim(&start, &name_end);
                if (same(start, name_end, key)) {
                    trim(&value, &end);
                    *value_end = end;
                    return value;
                }
            }
            if (start < end)
                *insert = next;
        }
        line = next;
    }
    return NULL;
}

uint32_t GetPrivateProfileString(const char *section, const char *key, const char *def,
                                 char *buffer, uint32_t size, const char *file)
{
    char *data = read_file(file), *found = NULL;
    char *section_sjis = convert("CP932", "UTF-8", section), *key_sjis = convert("CP932", "UTF-8", key);
    const char *value_end, *insert;
    const char *value = data && section_sjis && key_sjis
        ? find(data, section_sjis, key_sjis, &value_end, &insert) : NULL;
    if (value != NULL) {
        char *raw = strndup(value, value_end - value);
        found = convert("UTF-8", "CP932", raw);
        free(raw);
    }
    const char *result = found ? found : def ? def : "";
    uint32_t length = 0;
    if (size > 0) {
        length = strlen(result);
        if (length > size - 1)
            length = size - 1;
        while (length > 0 && ((unsigned char)result[length] & 0xC0) == 0x80)
            length--;   /* never cut a UTF-8 character in two */
        memcpy(buffer, result, length);
        buffer[length] = '\0';
    }
    free(found);
    free(section_sjis);
    free(key_sjis);
    free(data);
    return length;
}

int WritePrivateProfileString(const char *section, const char *key, const char *value, const char *file)
{
    char *data = read_file(file);
    char *section_sjis = convert("CP932", "UTF-8", section), *key_sjis = convert("CP932", "UTF-8", key);
    char *value_sjis = convert("CP932", "UTF-8", value ? value : "");
    char *name = unix_path(file);
    FILE *f = NULL;
    int ok = 0;
    if (section_sjis == NULL || key_sjis == NULL || value_sjis == NULL)
        goto done;
    if (data == NULL)
        data = strdup("");
    const char *newline = strstr(data, "\r\n") ? "\r\n" : "\n";
    const char *value_end, *insert;
    const char *old = find(data, section_sjis, key_sjis, &value_end, &insert);
    f = fopen(name, "wb");
    if (f == NULL)
        goto done;
    if (old != NULL) {
        /* the key's value is replaced */
        fwrite(data, 1, old - data, f);
        fputs(value_sjis, f);
        fputs(value_end, f);
    } else if (insert != NULL) {
        /* the key is added at the end of its section */
        fwrite(data, 1, insert - data, f);
        if (insert > data && insert[-1] != '\n')
            fputs(newline, f);
        fprintf(f, "%s=%s%s", key_sjis, value_sjis, newline);
        fputs(insert, f);
    } else {
        /* the section is added at the end of the file */
        fputs(data, f);
        if (*data && data[strlen(data) - 1] != '\n')
            fputs(newline, f);
        fprintf(f, "[%s]%s%s=%s%s", section_sjis, newline, key_sjis, value_sjis, newline);
    }
    ok = fclose(f) == 0;
done:
    free(data);
    free(section_sjis);
    free(key_sjis);
    free(value_sjis);
    free(name);
    return ok;
}
