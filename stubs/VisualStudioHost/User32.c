/*
 * Stand-in for the window-message registration of the Windows user interface library (user32.dll),
 * which the assistant editor's control calls when it is made. RegisterWindowMessageW gives each
 * message name (UTF-16) a number of its own, the same one each time the name is asked for, counted
 * from 0xC000 as Windows does. Names are compared without regard to case, as Windows compares them.
 */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

#define FIRST_MESSAGE 0xC000
#define MAX_NAME 256

static char *names[0x3FFF];
static int count;

int RegisterWindowMessageW(const uint16_t *name)
{
    char key[MAX_NAME];
    int i;
    if (name == NULL || name[0] == 0) {
        return 0;
    }
    for (i = 0; name[i] != 0 && i < MAX_NAME - 1; i++) {
        key[i] = (char)(name[i] >= 'A' && name[i] <= 'Z' ? name[i] - 'A' + 'a' : (name[i] < 128 ? name[i] : '?'));
    }
    key[i] = 0;
    for (i = 0; i < count; i++) {
        if (strcmp(names[i], key) == 0) {
            return FIRST_MESSAGE + i;
        }
    }
    if (count == (int)(sizeof(names) / sizeof(names[0]))) {
        return 0;
    }
    names[count] = strdup(key);
    return FIRST_MESSAGE + count++;
}
