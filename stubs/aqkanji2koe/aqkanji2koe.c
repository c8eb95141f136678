/*
 * aqkanji2koe.c - stand-in for the commercial AqKanji2Koe library (Japanese text
 * -> kana reading), which no package registry serves. It exports the entry
 * points Melvivex's AquesTalk/AQWrap.cs P/Invokes from "AqKanji2Koe.dll"; Mono
 * maps that name to this library with
 *     <dllmap dll="AqKanji2Koe.dll" target="libAqKanji2Koe.so"/>
 * Build:  gcc -shared -fPIC -o libAqKanji2Koe.so aqkanji2koe.c
 *
 * This stand-in has NO dictionary: it does not read kanji. Convert copies the
 * text to the output buffer as it is: hiragana and katakana pass through
 * unchanged, and so do kanji and every other character.
 *
 *   void *AqKanji2Koe_Create(const char *pathDic, int *pErr)
 *       handle when pathDic is an existing folder (the "aq_dic" folder), *pErr=0;
 *       else NULL and *pErr = AQK_ERR_DIC (100)
 *   void *AqKanji2Koe_Create_Ptr(const void *pSysDic, const void *pUserDic, int *pErr)
 *       handle when pSysDic is given, else NULL and *pErr = AQK_ERR_DIC
 *   void  AqKanji2Koe_Release(void *h)
 *   int   AqKanji2Koe_Convert(void *h, const char *kanji, char *koe, int nBufKoe)
 *       8-bit text (Mono passes UTF-8); nBufKoe = size of koe in bytes
 *   int   AqKanji2Koe_ConvertW(void *h, const uint16_t *kanji, uint16_t *koe, int nBufKoe)
 *       UTF-16 text (CharSet.Unicode); nBufKoe = size of koe in UTF-16 units
 * Convert return codes (this stand-in's own): 0 success, 101 bad handle,
 * 102 NULL text or buffer, 104 output buffer too small (koe gets "" then).
 */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>

#define EXPORT __attribute__((visibility("default")))

#define AQK_OK 0
#define AQK_ERR_DIC 100
#define AQK_ERR_HANDLE 101
#define AQK_ERR_ARG 102
#define AQK_ERR_BUFFER 104

#define AQK_MAGIC 0x41514B32u /* "AQK2" */

typedef struct {
    uint32_t magic;
} aqk_handle;

static void set_err(int *p_err, int err)
{
    if (p_err != NULL)
        *p_err = err;
}

static aqk_handle *new_handle(void)
{
    aqk_handle *h = malloc(sizeof *h);
    if (h != NULL)
        h->magic = AQK_MAGIC;
    return h;
}

static int valid(const void *h)
{
    return h != NULL && ((const aqk_handle *)h)->magic == AQK_MAGIC;
}

EXPORT void *AqKanji2Koe_Create(const char *pathDic, int *pErr)
{
    struct stat st;
    if (pathDic == NULL || stat(pathDic, &st) != 0 || !S_ISDIR(st.st_mode)) {
        set_err(pErr, AQK_ERR_DIC);
        return NULL;
    }
    aqk_handle *h = new_handle();
    set_err(pErr, h != NULL ? AQK_OK : AQK_ERR_DIC);
    return h;
}

EXPORT void *AqKanji2Koe_Create_Ptr(const void *pSysDic, const void *pUserDic, int *pErr)
{
    (void)pUserDic; /* the user dictionary is optional */
    if (pSysDic == NULL) {
        set_err(pErr, AQK_ERR_DIC);
        return NULL;
    }
    aqk_handle *h = new_handle();
    set_err(pErr, h != NULL ? AQK_OK : AQK_ERR_DIC);
    return h;
}

EXPORT void AqKanji2Koe_Release(void *hAqKanji2Koe)
{
    if (valid(hAqKanji2Koe)) {
        ((aqk_handle *)hAqKanji2Koe)->magic = 0;
        free(hAqKanji2Koe);
    }
}

EXPORT int AqKanji2Koe_Convert(void *hAqKanji2Koe, const char *kanji, char *koe, int nBufKoe)
{
    if (!valid(hAqKanji2Koe))
        return AQK_ERR_HANDLE;
    if (kanji == NULL || koe == NULL || nBufKoe <= 0)
        return AQK_ERR_ARG;
    size_t len = strlen(kanji);
    if (len + 1 > (size_t)nBufKoe) {
        koe[0] = '\0';
        return AQK_ERR_BUFFER;
    }
    memcpy(koe, kanji, len + 1);
    return AQK_OK;
}

EXPORT int AqKanji2Koe_ConvertW(void *hAqKanji2Koe, const uint16_t *kanji, uint16_t *koe, int nBufKoe)
{
    if (!valid(hAqKanji2Koe))
        return AQK_ERR_HANDLE;
    if (kanji == NULL || koe == NULL || nBufKoe <= 0)
        return AQK_ERR_ARG;
    size_t len = 0;
    while (kanji[len] != 0)
        len++;
    if (len + 1 > (size_t)nBufKoe) {
        koe[0] = 0;
        return AQK_ERR_BUFFER;
    }
    memcpy(koe, kanji, (len + 1) * sizeof(uint16_t));
    return AQK_OK;
}
