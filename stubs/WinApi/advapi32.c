/* Stand-in for advapi32.dll's CryptoAPI hashing, as CryptProvider's HashHelper calls it.
 * Built as libadvapi32.so, which Mono finds for "advapi32.dll".
 * CryptAcquireContext gives a context for the Avest CSP's provider type (422) only; CryptCreateHash
 * takes the BELT hash ALG_ID that the crypt32 stand-in's CryptFindOIDInfo gives for
 * 1.2.112.0.2.0.34.101.31.81 (0x8031) or CALG_SHA_256. The digest is OpenSSL's SHA-256 (32 bytes,
 * as BELT's) in place of BELT, which no served package computes. Errors go to errno, which Mono
 * reports as the last Win32 error. */
#include <errno.h>
#include <stdlib.h>
#include <string.h>
#include <openssl/evp.h>

#define AVEST_PROV_TYPE 422
#define CALG_BELT_HASH 0x8031
#define CALG_SHA_256 0x800c
#define HP_HASHVAL 2
#define NTE_BAD_UID ((int)0x80090001)
#define NTE_BAD_HASH ((int)0x80090002)
#define NTE_BAD_ALGID ((int)0x80090008)
#define NTE_BAD_TYPE ((int)0x8009000A)
#define NTE_BAD_HASH_STATE ((int)0x8009000C)
#define NTE_BAD_PROV_TYPE ((int)0x80090014)
#define ERROR_MORE_DATA 234

typedef struct { unsigned type; } prov;
typedef struct { EVP_MD_CTX *ctx; unsigned char md[EVP_MAX_MD_SIZE]; unsigned mdlen; int done; } hash;

static int fail(int code) { errno = code; return 0; }

int CryptAcquireContextW(prov **ph, const void *container, const void *provider, unsigned type, unsigned flags)
{
    if (type != AVEST_PROV_TYPE) return fail(NTE_BAD_PROV_TYPE);
    *ph = malloc(sizeof(prov));
    (*ph)->type = type;
    return 1;
}

int CryptReleaseContext(prov *h, unsigned flags)
{
    if (!h) return fail(NTE_BAD_UID);
    free(h);
    return 1;
}

int CryptCreateHash(prov *h, unsigned algid, void *key, unsigned flags, hash **ph)
{
    if (!h) return fail(NTE_BAD_UID);
    if (algid != CALG_BELT_HASH && algid != CALG_SHA_256) return fail(NTE_BAD_ALGID);
    hash *x = calloc(1, sizeof *x);
    x->ctx = EVP_MD_CTX_new();
    EVP_DigestInit_ex(x->ctx, EVP_sha256(), NULL);
    *ph = x;
    return 1;
}

int CryptHashData(hash *h, const unsigned char *data, unsigned len, unsigned flags)
{
    if (!h) return fail(NTE_BAD_HASH);
    if (h->done) return fail(NTE_BAD_HASH_STATE);
    return EVP_DigestUpdate(h->ctx, data, len) ? 1 : fail(NTE_BAD_HASH);
}

int CryptGetHashParam(hash *h, unsigned param, unsigned char *buf, unsigned *len, unsigned flags)
{
    if (!h) return fail(NTE_BAD_HASH);
    if (param != HP_HASHVAL) return fail(NTE_BAD_TYPE);
    if (!h->done) { EVP_DigestFinal_ex(h->ctx, h->md, &h->mdlen); h->done = 1; }
    if (buf && *len < h->mdlen) { *len = h->mdlen; return fail(ERROR_MORE_DATA); }
    if (buf) memcpy(buf, h->md, h->mdlen);
    *len = h->mdlen;
    return 1;
}

int CryptDestroyHash(hash *h)
{
    if (!h) return fail(NTE_BAD_HASH);
    EVP_MD_CTX_free(h->ctx);
    free(h);
    return 1;
}
