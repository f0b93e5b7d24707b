/*
 * Stand-in for the native header-file parser of the instrument-driver wizard
 * (NationalInstruments.MeasurementStudio.InstrumentDriver.HeaderFileParser.dll).
 *
 * It reads the #define lines of a C header (following #include "..." and <...> through the
 * given include paths) and answers the symbol queries the wizard makes: a symbol's numeric
 * value, its string value and whether it exists. A numeric value may be a number, another
 * symbol, or a parenthesised sum or difference of those, such as (BASE + 1L).
 * Return values: 0 on success, -1 when the header cannot be found or read.
 */
#include <ctype.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

typedef struct Symbol {
    char *name;
    char *text;            /* the definition as written, trimmed */
    struct Symbol *next;
} Symbol;

static char *trim(char *s)
{
    char *end;
    while (isspace((unsigned char)*s)) s++;
    end = s + strlen(s);
    while (end > s && isspace((unsigned char)end[-1])) *--end = '\0';
    return s;
}

static FILE *open_in_paths(const char *name, char **paths, int num_paths)
{
    char full[4096];
    int i;
    FILE *f;
    for (i = 0; i < num_paths; i++) {
        if (paths[i] == NULL || paths[i][0] == '\0') continue;
        snprintf(full, sizeof full, "%s/%s", paths[i], name);
        if ((f = fopen(full, "r")) != NULL) return f;
    }
    return fopen(name, "r");
}

static int parse_file(const char *name, char **paths, int num_paths, Symbol **head, int depth)
{
    char line[4096];
    FILE *f;
    if (depth > 16 || (f = open_in_paths(name, paths, num_paths)) == NULL) return -1;
    while (fgets(line, sizeof line, f) != NULL) {
        char *p = trim(line), *comment;
        if (*p != '#') continue;
        p = trim(p + 1);
        if (strncmp(p, "include", 7) == 0) {
            char *open = strpbrk(p + 7, "\"<"), *close;
            if (open != NULL && (close = strpbrk(open + 1, "\">")) != NULL) {
                *close = '\0';
                parse_file(open + 1, paths, num_paths, head, depth + 1); /* missing includes are skipped */
            }
        } else if (strncmp(p, "define", 6) == 0 && isspace((unsigned char)p[6])) {
            char *symbol = trim(p + 6), *value = symbol;
            Symbol *s;
            while (*value && (isalnum((unsigned char)*value) || *value == '_')) value++;
            if (*value == '(' || value == symbol) continue; /* macros with arguments are not symbols */
            if (*value) *value++ = '\0';
            if ((comment = strstr(value, "/*")) != NULL) *comment = '\0';
            if ((comment = strstr(value, "//")) != NULL) *comment = '\0';
            s = (Symbol *)malloc(sizeof *s);
            s->name = strdup(symbol);
            s->text = strdup(trim(value));
            s->next = *head;
            *head = s;
        }
    }
    fclose(f);
    return 0;
}

static Symbol *find(void *symtab, const char *name)
{
    Symbol *s;
    for (s = (Symbol *)symtab; s != NULL; s = s->next)
        if (strcmp(s->name, name) == 0) return s;
    return NULL;
}

static int eval_sum(void *symtab, const char **p, double *value, int depth);

/* A number (with an optional L/U suffix), a symbol, or a parenthesised sum. */
static int eval_term(void *symtab, const char **p, double *value, int depth)
{
    while (isspace((unsigned char)**p)) (*p)++;
    if (**p == '-') { (*p)++; if (!eval_term(symtab, p, value, depth)) return 0; *value = -*value; return 1; }
    if (**p == '(') {
        (*p)++;
        if (!eval_sum(symtab, p, value, depth)) return 0;
        while (isspace((unsigned char)**p)) (*p)++;
        if (**p != ')') return 0;
        (*p)++;
        return 1;
    }
    if (isdigit((unsigned char)**p) || **p == '.') {
        char *end;
        *value = (strncmp(*p, "0x", 2) == 0 || strncmp(*p, "0X", 2) == 0) ? (double)strtoul(*p, &end, 16) : strtod(*p, &end);
        while (*end == 'L' || *end == 'l' || *end == 'U' || *end == 'u') end++;
        *p = end;
        return 1;
    }
    if (isalpha((unsigned char)**p) || **p == '_') {
        char name[256];
        size_t n = 0;
        Symbol *s;
        const char *text;
        while ((isalnum((unsigned char)**p) || **p == '_') && n < sizeof name - 1) name[n++] = *(*p)++;
        name[n] = '\0';
        if (depth > 32 || (s = find(symtab, name)) == NULL) return 0;
        text = s->text;
        return eval_sum(symtab, &text, value, depth + 1);
    }
    return 0;
}

static int eval_sum(void *symtab, const char **p, double *value, int depth)
{
    double right;
    if (!eval_term(symtab, p, value, depth)) return 0;
    for (;;) {
        char op;
        while (isspace((unsigned char)**p)) (*p)++;
        op = **p;
        if (op != '+' && op != '-') return 1;
        (*p)++;
        if (!eval_term(symtab, p, &right, depth)) return 0;
        *value = op == '+' ? *value + right : *value - right;
    }
}

int ParseHeaderFile(const char *fileName, char **paths, int num_paths, void **symtab)
{
    return parse_file(fileName, paths, num_paths, (Symbol **)symtab, 0);
}

int GetCVISymValue(void *symtab, const char *name, double *value)
{
    Symbol *s = find(symtab, name);
    const char *text;
    if (s == NULL) return 0;
    text = s->text;
    if (!eval_sum(symtab, &text, value, 0)) return 0;
    while (isspace((unsigned char)*text)) text++;
    return *text == '\0';
}

const char *GetCVISymStringValue(void *symtab, const char *name, int *length)
{
    Symbol *s = find(symtab, name);
    size_t n;
    *length = 0;
    if (s == NULL || s->text[0] != '"') return NULL;
    n = strlen(s->text);
    *length = (int)(n >= 2 && s->text[n - 1] == '"' ? n - 2 : n - 1);
    return s->text + 1;
}

int CVISymbolExists(void *symtab, const char *name)
{
    return find(symtab, name) != NULL;
}

void DisposeSymbols(void **head)
{
    Symbol *s = (Symbol *)*head;
    while (s != NULL) {
        Symbol *next = s->next;
        free(s->name);
        free(s->text);
        free(s);
        s = next;
    }
    *head = NULL;
}
