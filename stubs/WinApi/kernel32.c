/* Stand-in for kernel32.dll's FormatMessage (W), as CryptProvider's HashHelper calls it to read the
 * last error. Built as libkernel32.so, which Mono finds for "kernel32.dll".
 * The text comes from the CryptoAPI codes the crypt32/advapi32 stand-ins set, else from the C
 * library's strerror (on Linux Mono's last Win32 error is errno). FORMAT_MESSAGE_ALLOCATE_BUFFER
 * hands back a buffer allocated here; without it the text goes into the caller's buffer. */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

#define FORMAT_MESSAGE_ALLOCATE_BUFFER 0x100

static const struct { unsigned code; const char *text; } messages[] = {
    { 0x80090001, "Неверный дескриптор поставщика криптографии." },
    { 0x80090002, "Неверный дескриптор хеша." },
    { 0x80090008, "Указан неверный алгоритм." },
    { 0x8009000A, "Указан неверный тип параметра." },
    { 0x8009000C, "Хеш уже вычислен и не принимает данных." },
    { 0x80090014, "Указан неверный тип поставщика криптографии." },
    { 0x80092004, "Объект не найден." },
    { 234, "Буфер мал для данных." },
};

int FormatMessageW(unsigned flags, const void *source, unsigned code, unsigned lang, void *buffer, unsigned size, void *args)
{
    const char *text = NULL;
    for (size_t i = 0; i < sizeof messages / sizeof *messages; i++) if (messages[i].code == code) text = messages[i].text;
    if (!text) text = strerror((int)code);
    size_t n = strlen(text), w = 0;
    uint16_t *out = malloc((n + 1) * sizeof(uint16_t));
    for (const unsigned char *p = (const unsigned char *)text; *p;) {   /* UTF-8 -> UTF-16 (BMP) */
        uint32_t c = *p++;
        if (c >= 0xE0) { c = (c & 15) << 12; c |= (*p++ & 0x3F) << 6; c |= *p++ & 0x3F; }
        else if (c >= 0xC0) { c = (c & 31) << 6; c |= *p++ & 0x3F; }
        out[w++] = c;
    }
    out[w] = 0;
    if (flags & FORMAT_MESSAGE_ALLOCATE_BUFFER) { *(uint16_t **)buffer = out; return w; }
    if (w >= size) w = size ? size - 1 : 0;
    if (size) { memcpy(buffer, out, w * sizeof(uint16_t)); ((uint16_t *)buffer)[w] = 0; }
    free(out);
    return w;
}
