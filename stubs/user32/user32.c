/* Stand-in for Windows' user32.dll: GetActiveWindow, ShowWindow and MessageBox (A/W), as the game's
   scripts declare them. Each call prints a line with its arguments to stdout and returns what Windows
   would: a fake window handle, "was visible" (1) and IDOK (1). Strings from .NET arrive as UTF-8
   (MessageBox/MessageBoxA) or UTF-16 (MessageBoxW); line breaks are printed as \n. */
#include <stdio.h>
#include <stdint.h>

#define FAKE_HWND ((void *)0x10010)

static void put_utf8(const char *s)
{
    if (!s) { fputs("(null)", stdout); return; }
    for (; *s; s++) {
        if (*s == '\n') fputs("\\n", stdout);
        else if (*s != '\r') fputc(*s, stdout);
    }
}

static void put_utf16(const uint16_t *s)
{
    if (!s) { fputs("(null)", stdout); return; }
    for (; *s; s++) {
        uint32_t c = *s;
        if (c >= 0xD800 && c < 0xDC00 && s[1] >= 0xDC00 && s[1] < 0xE000) {
            c = 0x10000 + ((c - 0xD800) << 10) + (s[1] - 0xDC00);
            s++;
        }
        if (c == '\n') fputs("\\n", stdout);
        else if (c == '\r') continue;
        else if (c < 0x80) fputc((int)c, stdout);
        else if (c < 0x800) printf("%c%c", 0xC0 | (c >> 6), 0x80 | (c & 0x3F));
        else if (c < 0x10000) printf("%c%c%c", 0xE0 | (c >> 12), 0x80 | ((c >> 6) & 0x3F), 0x80 | (c & 0x3F));
        else printf("%c%c%c%c", 0xF0 | (c >> 18), 0x80 | ((c >> 12) & 0x3F), 0x80 | ((c >> 6) & 0x3F), 0x80 | (c & 0x3F));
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

int MessageBoxA(void *hwnd, const char *text, const char *caption, unsigned int type)
{
    printf("user32: MessageBox %p \"", hwnd);
    put_utf8(caption);
    fputs("\" \"", stdout);
    put_utf8(text);
    printf("\" %u -> 1\n", type);
    fflush(stdout);
    return 1;
}

int MessageBox(void *hwnd, const char *text, const char *caption, unsigned int type)
{
    return MessageBoxA(hwnd, text, caption, type);
}

int MessageBoxW(void *hwnd, const uint16_t *text, const uint16_t *caption, unsigned int type)
{
    printf("user32: MessageBox %p \"", hwnd);
    put_utf16(caption);
    fputs("\" \"", stdout);
    put_utf16(text);
    printf("\" %u -> 1\n", type);
    fflush(stdout);
    return 1;
}
