/* Stand-in for Windows' user32.dll: GetActiveWindow, ShowWindow and MessageBox, as the game's
   scripts declare them. Each call prints a line with its arguments to stdout and returns what Windows
   would: a fake window handle, "was visible" (1) and IDOK (1). Strings from .NET arrive as UTF-8;
   line breaks are printed as \n. */
#include <stdio.h>

#define FAKE_HWND ((void *)0x10010)

static void put_utf8(const char *s)
{
    if (!s) { fputs("(null)", stdout); return; }
    for (; *s; s++) {
        if (*s == '\n') fputs("\\n", stdout);
        else if (*s != '\r') fputc(*s, stdout);
    }
}

void *GetActiveWindow(void)
{
    printf("user32: GetActiveWindow -> %p\n", FAKE_HWND);
    fflush(stdout);
    return FAKE_HWND;
}

int ShowWindow(void *hwnd, int nCmdShow)
{
    printf("user32: ShowWindow %p %d\n", hwnd, nCmdShow);
    fflush(stdout);
    return 1;
}

int MessageBox(void *hwnd, const char *text, const char *caption, unsigned int type)
{
    printf("user32: MessageBox %p \"", hwnd);
    put_utf8(caption);
    fputs("\" \"", stdout);
    put_utf8(text);
    printf("\" %u -> 1\n", type);
    fflush(stdout);
    return 1;
}
