/*
 * Stand-in for the Windows kernel32 profile API that CommonTools.InicofigHelper calls:
 * GetPrivateProfileString (also under the entry point GetPrivateProfileStringA),
 * WritePrivateProfileString and GetPrivateProfileSection, over UTF-8 INI text files.
 * Mono loads it as libkernel32.so from beside CommonTools.dll. Sections and keys match with
 * ASCII case ignored, blanks around keys and values are trimmed, a backslash in a path stands
 * for '/', a missing file reads as empty and is created, with its folder, on the first write.
 */
#include <ctype.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/stat.h>

typedef struct
{
    char **lines;
    int count;
} IniFile;

static char *unixPath(const char *path)
{
    char *result = strdup(path);
    for (char *p = result; *p; p++)
    {
        if (*p == '\\')
        {
            *p = '/';
        }
    }
    return result;
}

/* Trims blanks at both ends in place and returns the start. */
static char *trim(char *text)
{
    while (isspace((unsigned char)*text))
    {
        text++;
    }
    char *end = text + strlen(text);
    while (end > text && isspace((unsigned char)end[-1]))
    {
        *--end = '\0';
    }
    return text;
}

static void addLine(IniFile *ini, int index, const char *line)
{
    ini->lines = realloc(ini->lines, sizeof(char *) * (ini->count + 1));
    memmove(ini->lines + index + 1, ini->lines + index, sizeof(char *) * (ini->count - index));
    ini->lines[index] = strdup(line);
    ini->count++;
}

static void removeLines(IniFile *ini, int index, int n)
{
    for (int i = index; i < index + n; i++)
    {
        free(ini->lines[i]);
    }
    memmove(ini->lines + index, ini->lines + index + n, sizeof(char *) * (ini->count - index - n));
    ini->count -= n;
}

static IniFile readIni(const char *path)
{
    IniFile ini = { NULL, 0 };
    FILE *file = fopen(path, "rb");
    if (file == NULL)
    {
        return ini;
    }
    char *line = NULL;
    size_t capacity = 0;
    ssize_t length;
    while ((length = getline(&line, &capacity, file)) >= 0)
    {
        while (length > 0 && (line[length - 1] == '\n' || line[length - 1] == '\r'))
        {
            line[--length] = '\0';
        }
        char *start = line;
        if (ini.count == 0 && strncmp(start, "\xEF\xBB\xBF", 3) == 0)
        {
            start += 3;
        }
        addLine(&ini, ini.count, start);
    }
    free(line);
    fclose(file);
    return ini;
}

static void makeFolders(const char *path)
{
    char *folder = strdup(path);
    for (char *p = folder + 1; *p; p++)
    {
        if (*p == '/')
        {
            *p = '\0';
            mkdir(folder, 0777);
            *p = '/';
        }
    }
    free(folder);
}

static int writeIni(const char *path, IniFile *ini)
{
    makeFolders(path);
    FILE *file = fopen(path, "wb");
    if (file == NULL)
    {
        return 0;
    }
    for (int i = 0; i < ini->count; i++)
    {
        fprintf(file, "%s\r\n", ini->lines[i]);
    }
    fclose(file);
    return 1;
}

static void freeIni(IniFile *ini)
{
    removeLines(ini, 0, ini->count);
    free(ini->lines);
}

/* The index of the section's header line, or -1. */
static int findSection(IniFile *ini, const char *section)
{
    for (int i = 0; i < ini->count; i++)
    {
        char *copy = strdup(ini->lines[i]);
        char *text = trim(copy);
        size_t length = strlen(text);
        int found = length >= 2 && text[0] == '[' && text[length - 1] == ']';
        if (found)
        {
            text[length - 1] = '\0';
            found = strcasecmp(trim(text + 1), section) == 0;
        }
        free(copy);
        if (found)
        {
            return i;
        }
    }
    return -1;
}

/* The index after the section's last line. */
static int sectionEnd(IniFile *ini, int header)
{
    int end = header + 1;
    while (end < ini->count && ini->lines[end][strspn(ini->lines[end], " \t")] != '[')
    {
        end++;
    }
    return end;
}

/* Splits a key=value line in place; the key is NULL when the line holds none. */
static char *splitLine(char *line, char **value)
{
    char *text = trim(line);
    char *equals = strchr(text, '=');
    if (text[0] == ';' || equals == NULL)
    {
        return NULL;
    }
    *equals = '\0';
    *value = trim(equals + 1);
    return trim(text);
}

static int findKey(IniFile *ini, int header, const char *key)
{
    int end = sectionEnd(ini, header);
    for (int i = header + 1; i < end; i++)
    {
        char *copy = strdup(ini->lines[i]);
        char *value;
        char *name = splitLine(copy, &value);
        int found = name != NULL && strcasecmp(name, key) == 0;
        free(copy);
        if (found)
        {
            return i;
        }
    }
    return -1;
}

/* Copies text into a buffer of size bytes, cut at a UTF-8 character boundary. */
static int copyCut(char *buffer, const char *text, int size)
{
    int length = (int)strlen(text);
    if (length > size - 1)
    {
        length = size - 1;
        while (length > 0 && ((unsigned char)text[length] & 0xC0) == 0x80)
        {
            length--;
        }
    }
    memcpy(buffer, text, length);
    buffer[length] = '\0';
    return length;
}

unsigned int GetPrivateProfileString(const char *section, const char *key, const char *defaultValue,
                                     char *buffer, unsigned int size, const char *fileName)
{
    if (size == 0)
    {
        return 0;
    }
    char *path = unixPath(fileName);
    IniFile ini = readIni(path);
    char *copy = NULL;
    char *value;
    const char *result = defaultValue == NULL ? "" : defaultValue;
    int header = section == NULL || key == NULL ? -1 : findSection(&ini, section);
    int line = header < 0 ? -1 : findKey(&ini, header, key);
    if (line >= 0)
    {
        copy = strdup(ini.lines[line]);
        splitLine(copy, &value);
        result = value;
    }
    int length = copyCut(buffer, result, (int)size);
    free(copy);
    freeIni(&ini);
    free(path);
    return (unsigned int)length;
}

unsigned int GetPrivateProfileStringA(const char *section, const char *key, const char *defaultValue,
                                      char *buffer, unsigned int size, const char *fileName)
{
    return GetPrivateProfileString(section, key, defaultValue, buffer, size, fileName);
}

long WritePrivateProfileString(const char *section, const char *key, const char *value, const char *fileName)
{
    if (section == NULL)
    {
        return 0;
    }
    char *path = unixPath(fileName);
    IniFile ini = readIni(path);
    int header = findSection(&ini, section);
    if (key == NULL)
    {
        if (header >= 0)
        {
            removeLines(&ini, header, sectionEnd(&ini, header) - header);
        }
    }
    else
    {
        int line = header < 0 ? -1 : findKey(&ini, header, key);
        if (value == NULL)
        {
            if (line >= 0)
            {
                removeLines(&ini, line, 1);
            }
        }
        else
        {
            char *entry = malloc(strlen(key) + strlen(value) + 2);
            sprintf(entry, "%s=%s", key, value);
            if (line >= 0)
            {
                free(ini.lines[line]);
                ini.lines[line] = entry;
                entry = NULL;
            }
            else if (header >= 0)
            {
                /* After the section's last line that is not blank. */
                int end = sectionEnd(&ini, header);
                while (end > header + 1 && ini.lines[end - 1][strspn(ini.lines[end - 1], " \t")] == '\0')
                {
                    end--;
                }
                addLine(&ini, end, entry);
            }
            else
            {
                char *headerLine = malloc(strlen(section) + 3);
                sprintf(headerLine, "[%s]", section);
                addLine(&ini, ini.count, headerLine);
                addLine(&ini, ini.count, entry);
                free(headerLine);
            }
            free(entry);
        }
    }
    int written = writeIni(path, &ini);
    freeIni(&ini);
    free(path);
    return written;
}

unsigned int GetPrivateProfileSection(const char *section, char *buffer, unsigned int size, const char *fileName)
{
    if (size < 2)
    {
        return 0;
    }
    char *path = unixPath(fileName);
    IniFile ini = readIni(path);
    int header = findSection(&ini, section);
    unsigned int used = 0;
    int fits = 1;
    if (header >= 0)
    {
        int end = sectionEnd(&ini, header);
        for (int i = header + 1; i < end && fits; i++)
        {
            char *copy = strdup(ini.lines[i]);
            char *value;
            char *name = splitLine(copy, &value);
            if (name != NULL)
            {
                size_t length = strlen(name) + 1 + strlen(value);
                if (used + length + 2 > size)
                {
                    fits = 0;
                }
                else
                {
                    sprintf(buffer + used, "%s=%s", name, value);
                    used += (unsigned int)length + 1;
                }
            }
            free(copy);
        }
    }
    freeIni(&ini);
    free(path);
    if (!fits)
    {
        buffer[size - 2] = '\0';
        buffer[size - 1] = '\0';
        return size - 2;
    }
    /* An empty section still ends in two terminators. */
    buffer[used] = '\0';
    buffer[used == 0 ? 1 : used] = '\0';
    return used;
}
