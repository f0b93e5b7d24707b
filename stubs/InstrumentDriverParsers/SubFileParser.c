/*
 * Stand-in for the native attribute-file (.sub) parser of the instrument-driver wizard
 * (NationalInstruments.MeasurementStudio.InstrumentDriver.SubFileParser.dll).
 *
 * It reads a plain text description of a driver's attributes and value sets, one item a line:
 *   ATTRIBUTE <code name> <type name> <value set or -> <value set data type or -> <R|W|RW> <nice name...>
 *   VALUE <value set> <value name> <actual value>
 * Blank lines and lines starting with ';' are skipped. The calls and their result codes follow
 * the wizard's callers: -1 out of memory, -2 cannot open, -3 cannot read, -4 corrupt file,
 * -5 value set not found, -6 invalid handle.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define TEXT 256
#define MAX_FILES 16

typedef struct {
    char niceName[TEXT];
    char codeName[TEXT];
    char typeName[TEXT];
    char valueSetName[TEXT];
    char valueSetDataType[TEXT];
    int canSet;
    int canGet;
} AttributeDescription;

typedef struct {
    char name[TEXT];
    char actualValue[TEXT];
} ValueDescription;

typedef struct {
    char valueSet[TEXT];
    ValueDescription value;
} Value;

typedef struct {
    int used;
    AttributeDescription *attributes;
    int numAttributes;
    Value *values;
    int numValues;
} SubFile;

static SubFile files[MAX_FILES];

static void copy(char *to, const char *from)
{
    strncpy(to, strcmp(from, "-") == 0 ? "" : from, TEXT - 1);
    to[TEXT - 1] = '\0';
}

static int parse_line(SubFile *file, char *line)
{
    char *word = strtok(line, " \t\r\n");
    if (word == NULL || word[0] == ';') return 0;
    if (strcmp(word, "ATTRIBUTE") == 0) {
        char *field[5], *nice;
        AttributeDescription *a;
        int i;
        for (i = 0; i < 5; i++)
            if ((field[i] = strtok(NULL, " \t\r\n")) == NULL) return -4;
        nice = strtok(NULL, "\r\n");
        a = (AttributeDescription *)realloc(file->attributes, (file->numAttributes + 1) * sizeof *a);
        if (a == NULL) return -1;
        file->attributes = a;
        a += file->numAttributes++;
        memset(a, 0, sizeof *a);
        copy(a->codeName, field[0]);
        copy(a->typeName, field[1]);
        copy(a->valueSetName, field[2]);
        copy(a->valueSetDataType, field[3]);
        a->canGet = strchr(field[4], 'R') != NULL;
        a->canSet = strchr(field[4], 'W') != NULL;
        copy(a->niceName, nice != NULL ? nice + strspn(nice, " \t") : field[0]);
        return 0;
    }
    if (strcmp(word, "VALUE") == 0) {
        char *set = strtok(NULL, " \t\r\n"), *name = strtok(NULL, " \t\r\n"), *actual = strtok(NULL, " \t\r\n");
        Value *v;
        if (set == NULL || name == NULL || actual == NULL) return -4;
        v = (Value *)realloc(file->values, (file->numValues + 1) * sizeof *v);
        if (v == NULL) return -1;
        file->values = v;
        v += file->numValues++;
        copy(v->valueSet, set);
        copy(v->value.name, name);
        copy(v->value.actualValue, actual);
        return 0;
    }
    return -4;
}

static SubFile *get(int handle)
{
    return handle >= 0 && handle < MAX_FILES && files[handle].used ? &files[handle] : NULL;
}

int CloseSubfile(int handle)
{
    SubFile *file = get(handle);
    if (file == NULL) return -6;
    free(file->attributes);
    free(file->values);
    memset(file, 0, sizeof *file);
    return 0;
}

int OpenSubfile(const char *path, int *handle)
{
    char line[4096];
    FILE *f;
    int h, result = 0;
    for (h = 0; h < MAX_FILES && files[h].used; h++) {}
    if (h == MAX_FILES) return -1;
    if ((f = fopen(path, "r")) == NULL) return -2;
    files[h].used = 1;
    while (result == 0 && fgets(line, sizeof line, f) != NULL)
        result = parse_line(&files[h], line);
    if (result == 0 && ferror(f)) result = -3;
    fclose(f);
    if (result != 0) {
        CloseSubfile(h);
        return result;
    }
    *handle = h;
    return 0;
}

int GetNumAttributes(int handle, int *numAttrs)
{
    SubFile *file = get(handle);
    if (file == NULL) return -6;
    *numAttrs = file->numAttributes;
    return 0;
}

int GetListOfAttributes(int handle, AttributeDescription *attrList, int arraySizeInElements)
{
    SubFile *file = get(handle);
    int n;
    if (file == NULL) return -6;
    n = arraySizeInElements < file->numAttributes ? arraySizeInElements : file->numAttributes;
    memcpy(attrList, file->attributes, n * sizeof *attrList);
    return 0;
}

int GetNumValues(int handle, const char *valueSetName, int *numVals)
{
    SubFile *file = get(handle);
    int i;
    if (file == NULL) return -6;
    *numVals = 0;
    for (i = 0; i < file->numValues; i++)
        if (strcmp(file->values[i].valueSet, valueSetName) == 0) ++*numVals;
    return *numVals > 0 ? 0 : -5;
}

int GetListOfValues(int handle, const char *valueSetName, ValueDescription *valueList, int arraySizeInElements)
{
    SubFile *file = get(handle);
    int i, n = 0;
    if (file == NULL) return -6;
    for (i = 0; i < file->numValues && n < arraySizeInElements; i++)
        if (strcmp(file->values[i].valueSet, valueSetName) == 0) valueList[n++] = file->values[i].value;
    return n > 0 ? 0 : -5;
}
