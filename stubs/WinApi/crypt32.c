/* Stand-in for crypt32.dll, as CryptProvider's CAPI code (CrlHelper, RevokeHelper, HashHelper) calls it.
 * Built as libcrypt32.so, which Mono finds for "crypt32.dll".
 * A system store (CertOpenStore, CERT_STORE_PROV_SYSTEM) is the folder <CRYPT32_STORE>/<store name>
 * (the environment variable CRYPT32_STORE names the root); its CRLs are the files in it (PEM or DER),
 * parsed with OpenSSL into the CRL_CONTEXT / CRL_INFO / CRL_ENTRY / CERT_EXTENSION structures of
 * wincrypt.h as CAPI/Structs reads them. Strings go out as UTF-16 (the W functions). */
#include <dirent.h>
#include <errno.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include <openssl/err.h>
#include <openssl/pem.h>
#include <openssl/x509v3.h>

#define CERT_STORE_PROV_SYSTEM 10
#define CRYPT_E_NOT_FOUND ((int)0x80092004)
#define ERROR_MORE_DATA 234
#define CALG_BELT_HASH 0x8031   /* the Avest CSP's BELT hash as the advapi32 stand-in takes it */
#define CALG_SHA_256 0x800c

typedef struct { int cbData; unsigned char *pbData; } blob;
typedef struct { char *pszObjId; int fCritical; blob Value; } ext;
typedef struct { blob SerialNumber; uint32_t lo, hi; int cExtension; ext *rgExtension; } entry;
typedef struct {
    int dwVersion; char *pszAlgId; blob AlgParameters; blob Issuer;
    int64_t ThisUpdate, NextUpdate;
    int cCRLEntry; entry *rgCRLEntry; int cExtension; ext *rgExtension;
} crl_info;
typedef struct { int dwCertEncodingType; unsigned char *pbCrlEncoded; unsigned cbCrlEncoded; crl_info *pCrlInfo; void *hCertStore; } crl_context;
typedef struct { crl_context ctx; crl_info info; int index; void **mem; int nmem; } crl; /* ctx first: the handle is the crl */
typedef struct { char **files; int n; } store;
typedef struct { unsigned cbSize; char *pszOID; const uint16_t *pwszName; unsigned dwGroupId, Algid, ExtraInfo; } oid_info;

static void *keep(crl *c, void *p)
{
    c->mem = realloc(c->mem, (c->nmem + 1) * sizeof(void *));
    return c->mem[c->nmem++] = p;
}

/* UTF-8 -> UTF-16; returns the length in units without the terminator */
static int utf16(const char *s, uint16_t *out, int max)
{
    int n = 0;
    for (const unsigned char *p = (const unsigned char *)s; *p;) {
        uint32_t c = *p++;
        if (c >= 0xF0) { c = (c & 7) << 18; c |= (*p++ & 0x3F) << 12; c |= (*p++ & 0x3F) << 6; c |= *p++ & 0x3F; }
        else if (c >= 0xE0) { c = (c & 15) << 12; c |= (*p++ & 0x3F) << 6; c |= *p++ & 0x3F; }
        else if (c >= 0xC0) { c = (c & 31) << 6; c |= *p++ & 0x3F; }
        if (c > 0xFFFF) {
            if (out && n + 1 < max) { out[n] = 0xD800 | ((c - 0x10000) >> 10); out[n + 1] = 0xDC00 | (c & 0x3FF); }
            n += 2;
        } else {
            if (out && n < max) out[n] = c;
            n++;
        }
    }
    return n;
}

static int64_t filetime(const ASN1_TIME *t)
{
    struct tm tm;
    if (!t || !ASN1_TIME_to_tm(t, &tm)) return 0;
    return ((int64_t)timegm(&tm) + 11644473600LL) * 10000000LL;
}

static ext *exts(crl *c, const STACK_OF(X509_EXTENSION) *sk, int *count)
{
    int n = sk_X509_EXTENSION_num(sk);
    ext *r = keep(c, calloc(n > 0 ? n : 1, sizeof(ext)));
    for (int i = 0; i < n; i++) {
        X509_EXTENSION *x = sk_X509_EXTENSION_value(sk, i);
        ASN1_OCTET_STRING *v = X509_EXTENSION_get_data(x);
        char oid[128];
        OBJ_obj2txt(oid, sizeof oid, X509_EXTENSION_get_object(x), 1);
        r[i].pszObjId = keep(c, strdup(oid));
        r[i].fCritical = X509_EXTENSION_get_critical(x);
        r[i].Value.cbData = v->length;
        r[i].Value.pbData = keep(c, malloc(v->length + 1));
        memcpy(r[i].Value.pbData, v->data, v->length);
    }
    *count = n > 0 ? n : 0;
    return r;
}

static crl *build(X509_CRL *x, int index, void *st)
{
    crl *c = calloc(1, sizeof *c);
    crl_info *in = &c->info;
    char oid[128];
    const X509_ALGOR *alg;
    unsigned char *der = NULL;
    c->index = index;
    c->ctx.dwCertEncodingType = 0x10001;
    c->ctx.cbCrlEncoded = i2d_X509_CRL(x, &der);
    c->ctx.pbCrlEncoded = keep(c, der);
    c->ctx.pCrlInfo = in;
    c->ctx.hCertStore = st;
    in->dwVersion = X509_CRL_get_version(x);
    X509_CRL_get0_signature(x, NULL, &alg);
    OBJ_obj2txt(oid, sizeof oid, alg->algorithm, 1);
    in->pszAlgId = keep(c, strdup(oid));
    der = NULL;
    in->Issuer.cbData = i2d_X509_NAME(X509_CRL_get_issuer(x), &der);
    in->Issuer.pbData = keep(c, der);
    in->ThisUpdate = filetime(X509_CRL_get0_lastUpdate(x));
    in->NextUpdate = filetime(X509_CRL_get0_nextUpdate(x));
    in->rgExtension = exts(c, X509_CRL_get0_extensions(x), &in->cExtension);
    STACK_OF(X509_REVOKED) *rv = X509_CRL_get_REVOKED(x);
    int n = sk_X509_REVOKED_num(rv);
    in->rgCRLEntry = keep(c, calloc(n > 0 ? n : 1, sizeof(entry)));
    in->cCRLEntry = n > 0 ? n : 0;
    for (int i = 0; i < n; i++) {
        X509_REVOKED *r = sk_X509_REVOKED_value(rv, i);
        entry *e = &in->rgCRLEntry[i];
        unsigned char *s = NULL;
        const unsigned char *p;
        long len; int tag, cls;
        int dl = i2d_ASN1_INTEGER(X509_REVOKED_get0_serialNumber(r), &s);
        p = s;
        ASN1_get_object(&p, &len, &tag, &cls, dl);
        e->SerialNumber.cbData = len;            /* little-endian, as CryptoAPI keeps integers */
        e->SerialNumber.pbData = keep(c, malloc(len + 1));
        for (long j = 0; j < len; j++) e->SerialNumber.pbData[j] = p[len - 1 - j];
        OPENSSL_free(s);
        int64_t ft = filetime(X509_REVOKED_get0_revocationDate(r));
        e->lo = (uint32_t)ft; e->hi = (uint32_t)(ft >> 32);
        e->rgExtension = exts(c, X509_REVOKED_get0_extensions(r), &e->cExtension);
    }
    return c;
}

static void free_crl(crl *c)
{
    if (!c) return;
    for (int i = 0; i < c->nmem; i++) free(c->mem[i]);
    free(c->mem); free(c);
}

static int by_name(const void *a, const void *b) { return strcmp(*(char *const *)a, *(char *const *)b); }

void *CertOpenStore(int provider, int encoding, void *prov, int flags, const uint16_t *para)
{
    const char *root = getenv("CRYPT32_STORE");
    char name[256], dir[4096];
    int i = 0;
    if (provider != CERT_STORE_PROV_SYSTEM || !root || !para) { errno = CRYPT_E_NOT_FOUND; return NULL; }
    for (; para[i] && i < 255; i++) name[i] = para[i] < 128 ? para[i] : '_';
    name[i] = 0;
    snprintf(dir, sizeof dir, "%s/%s", root, name);
    store *s = calloc(1, sizeof *s);
    DIR *d = opendir(dir);                 /* a store that has no folder yet is empty */
    for (struct dirent *de; d && (de = readdir(d));) {
        if (de->d_name[0] == '.') continue;
        s->files = realloc(s->files, (s->n + 1) * sizeof(char *));
        s->files[s->n] = malloc(strlen(dir) + strlen(de->d_name) + 2);
        sprintf(s->files[s->n++], "%s/%s", dir, de->d_name);
    }
    if (d) closedir(d);
    qsort(s->files, s->n, sizeof(char *), by_name);
    return s;
}

int CertCloseStore(store *s, int flags)
{
    if (!s) return 1;
    for (int i = 0; i < s->n; i++) free(s->files[i]);
    free(s->files); free(s);
    return 1;
}

int CertFreeCRLContext(crl *c) { free_crl(c); return 1; }

crl *CertEnumCRLsInStore(store *s, crl *prev)
{
    int i = prev ? prev->index + 1 : 0;
    free_crl(prev);
    for (; s && i < s->n; i++) {
        BIO *b = BIO_new_file(s->files[i], "rb");
        X509_CRL *x = b ? PEM_read_bio_X509_CRL(b, NULL, NULL, NULL) : NULL;
        if (b && !x) { BIO_reset(b); x = d2i_X509_CRL_bio(b, NULL); }
        BIO_free(b);
        ERR_clear_error();
        if (!x) continue;                  /* not a CRL file */
        crl *c = build(x, i, s);
        X509_CRL_free(x);
        return c;
    }
    errno = CRYPT_E_NOT_FOUND;
    return NULL;
}

/* The X.500 string of a name (CERT_X500_NAME_STR): RDNs in encoded order, ", " between them,
 * values with special characters in double quotes. */
int CertNameToStrW(int encoding, const blob *name, int type, uint16_t *psz, int csz)
{
    const unsigned char *p = name->pbData;
    X509_NAME *n = d2i_X509_NAME(NULL, &p, name->cbData);
    char buf[4096] = "";
    size_t len = 0;
    for (int i = 0; n && i < X509_NAME_entry_count(n); i++) {
        const X509_NAME_ENTRY *e = X509_NAME_get_entry(n, i);
        int nid = OBJ_obj2nid(X509_NAME_ENTRY_get_object(e));
        const char *key = nid == NID_givenName ? "G" : nid == NID_stateOrProvinceName ? "S" : nid == NID_pkcs9_emailAddress ? "E"
            : nid == NID_title ? "T" : nid == NID_serialNumber ? "SERIALNUMBER" : nid != NID_undef ? OBJ_nid2sn(nid) : NULL;
        char oid[128];
        if (!key) { strcpy(oid, "OID."); OBJ_obj2txt(oid + 4, sizeof oid - 4, X509_NAME_ENTRY_get_object(e), 1); key = oid; }
        unsigned char *v = NULL;
        if (ASN1_STRING_to_UTF8(&v, X509_NAME_ENTRY_get_data(e)) < 0) continue;
        int quote = strpbrk((char *)v, ",+=\"\n<>#;") || v[0] == ' ' || (v[0] && v[strlen((char *)v) - 1] == ' ');
        const char *sep = i == 0 ? "" : X509_NAME_ENTRY_set(e) == X509_NAME_ENTRY_set(X509_NAME_get_entry(n, i - 1)) ? " + " : ", ";
        len += snprintf(buf + len, len < sizeof buf ? sizeof buf - len : 0, "%s%s=%s", sep, key, quote ? "\"" : "");
        for (char *q = (char *)v; *q && len + 2 < sizeof buf; q++) {
            if (*q == '"' && quote) buf[len++] = '"';
            buf[len++] = *q;
        }
        if (len + 1 < sizeof buf) { if (quote) buf[len++] = '"'; buf[len] = 0; }
        OPENSSL_free(v);
        if (len >= sizeof buf) { len = sizeof buf - 1; break; }
    }
    X509_NAME_free(n);
    int need = utf16(buf, NULL, 0) + 1;
    if (!psz || csz <= 0) return need;
    int w = utf16(buf, psz, csz - 1);
    psz[w < csz - 1 ? w : csz - 1] = 0;
    return (w < csz - 1 ? w : csz - 1) + 1;
}

static const char *reasons[] = { "Unspecified", "Key Compromise", "CA Compromise", "Affiliation Changed", "Superseded",
    "Cessation Of Operation", "Certificate Hold", "", "Remove From CRL", "Privilege Withdrawn", "AA Compromise" };

/* The display text of an encoded extension value (CryptFormatObject), UTF-16 into pbFormat;
 * *pcbFormat counts bytes. */
int CryptFormatObject(int encoding, int fmtType, int fmtStrType, void *fmtStruct, const char *type,
                      const unsigned char *pb, int cb, uint16_t *out, int *pcb)
{
    char text[4096] = "";
    const unsigned char *p = pb;
    size_t n = 0;
    if (type && !strcmp(type, "2.5.29.35")) {          /* authority key identifier */
        AUTHORITY_KEYID *k = d2i_AUTHORITY_KEYID(NULL, &p, cb);
        if (k && k->keyid) {
            n = sprintf(text, "KeyID=");
            for (int i = 0; i < k->keyid->length && n + 3 < sizeof text; i++) n += sprintf(text + n, "%02x", k->keyid->data[i]);
        }
        if (k && k->serial) {
            n += snprintf(text + n, sizeof text - n, "%sCertificate SerialNumber=", n ? ", " : "");
            for (int i = 0; i < k->serial->length && n + 3 < sizeof text; i++) n += sprintf(text + n, "%02x", k->serial->data[i]);
        }
        AUTHORITY_KEYID_free(k);
    } else if (type && !strcmp(type, "2.5.29.21")) {   /* CRL reason code */
        ASN1_ENUMERATED *e = d2i_ASN1_ENUMERATED(NULL, &p, cb);
        long r = e ? ASN1_ENUMERATED_get(e) : -1;
        if (e) n = snprintf(text, sizeof text, "%s (%ld)", r >= 0 && r <= 10 ? reasons[r] : "Unknown", r);
        ASN1_ENUMERATED_free(e);
    } else if (type && !strcmp(type, "2.5.29.20")) {   /* CRL number */
        ASN1_INTEGER *i = d2i_ASN1_INTEGER(NULL, &p, cb);
        for (int j = 0; i && j < i->length; j++) n += sprintf(text + n, "%02x", i->data[j]);
        ASN1_INTEGER_free(i);
    }
    if (!n)                                             /* anything else: the bytes in hex */
        for (int i = 0; i < cb && n + 4 < sizeof text; i++) n += sprintf(text + n, i ? " %02x" : "%02x", pb[i]);
    int need = (utf16(text, NULL, 0) + 1) * 2;
    if (out && *pcb < need) { *pcb = need; errno = ERROR_MORE_DATA; return 0; }
    if (out) out[utf16(text, out, need / 2 - 1)] = 0;
    *pcb = need;
    return 1;
}

ext *CertFindExtension(const char *oid, int count, ext *rg)
{
    for (int i = 0; i < count; i++) if (!strcmp(rg[i].pszObjId, oid)) return &rg[i];
    errno = CRYPT_E_NOT_FOUND;
    return NULL;
}

/* CryptFindOIDInfo by OID (CRYPT_OID_INFO_OID_KEY) for the hash algorithms the code looks up */
static const uint16_t belt_name[] = { 'b', 'e', 'l', 't', '-', 'h', 'a', 's', 'h', 0 };
static const uint16_t sha256_name[] = { 's', 'h', 'a', '2', '5', '6', 0 };
static oid_info oids[] = {
    { sizeof(oid_info), "1.2.112.0.2.0.34.101.31.81", belt_name, 1, CALG_BELT_HASH, 0 },
    { sizeof(oid_info), "2.16.840.1.101.3.4.2.1", sha256_name, 1, CALG_SHA_256, 0 },
};

oid_info *CryptFindOIDInfo(int keyType, const char *key, int group)
{
    for (size_t i = 0; keyType == 1 && key && i < sizeof oids / sizeof *oids; i++)
        if (!strcmp(oids[i].pszOID, key) && (!group || group == (int)oids[i].dwGroupId)) return &oids[i];
    return NULL;
}
