/* Stand-in for the Avest crypto library avcm.dll, as CryptProvider (Avest/Avcm.cs, AvCertificates.cs)
 * calls it. Built as libavcm.so, which Mono finds for "avcm.dll".
 * The personal store is the folder the environment variable AVCM_STORE names:
 *   *.crt, *.cer, *.pem  certificates (PEM or DER); a PEM file that also holds the certificate's
 *                        private key is a personal certificate (the one signing needs);
 *   *.ac                 attribute certificates (RFC 5755, DER or PEM "ATTRIBUTE CERTIFICATE"),
 *                        bound to their base certificate by the holder's serial number.
 * Signatures are detached CMS SignedData (DER) made and checked with OpenSSL from the data file and
 * the chosen certificate's key: RSA or ECDSA with SHA-256 in place of BIGN/BELT, which no served
 * package computes. CreateSignWithAC puts the attribute certificate into the signed attribute
 * signer-attributes (1.2.840.113549.1.9.16.2.18, certifiedAttributes). Errors come back as text
 * through the char* the imports read. AvCmMsgSetAttribute_Custom is left out: nothing calls it and no
 * import hands out the message handle it takes. */
#include <dirent.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/stat.h>
#include <time.h>
#include <openssl/asn1.h>
#include <openssl/pem.h>
#include <openssl/cms.h>
#include <openssl/err.h>
#include <openssl/x509v3.h>

#define B 0xE81F0000u
enum {
    R_OK = 0, R_BAD_ATTR = B + 2, R_BAD_HC = B + 5, R_BAD_HCERT = B + 6, R_BAD_HENUM = B + 7, R_CERT_NOT_FOUND = B + 13,
    R_CERT_EXPIRED = B + 16, R_STORE_NOT_FOUND = B + 20, R_NO_INPUT = B + 28, R_ALREADY_INIT = B + 30,
    R_NOT_INIT = B + 31, R_BAD_FLAGS = B + 33, R_INTERNAL = B + 36, R_NOT_FOUND = B + 37,
    R_SIGN_INVALID = B + 39, R_BAD_FORMED_SIGN = B + 42, R_NOT_VALID_YET = B + 76,
    R_DAT_NOT_FOUND = B + 95
};
#define F_ALLOC 0x1000000
#define F_VERIFY_ON_SIGN_DATE 0x01
#define F_NO_CERT_VERIFY 0x8000000
#define ENUM_START 0x80
#define PARAM_PRIVATE_KEYS 38 /* AvCertificates' search parameter "private keys" */

typedef struct { unsigned short y, mon, dow, d, h, min, s, ms; } systime;
typedef struct { int id, spec; int *param; } enum_param;

typedef struct obj {            /* a certificate or an attribute certificate */
    int is_ac;
    unsigned char *der; int len;
    X509 *x; EVP_PKEY *key;     /* certificate */
    char serial[80], base_serial[80];
    time_t nb, na;
    int nattr; char **attr_name, **attr_val;
} obj;
typedef struct en { obj **items; int n, pos; struct en *next; } en;
typedef struct session { en *enums; struct session *next; } session;

static int inited;
static session *sessions, *dflt;
static __thread char errbuf[1024];

static unsigned fail(unsigned code, char **err, const char *fmt, const char *arg)
{
    unsigned long e = ERR_get_error();
    int n = snprintf(errbuf, sizeof errbuf, fmt, arg ? arg : "");
    if (e && n < (int)sizeof errbuf - 3) {
        strcat(errbuf, ": ");
        ERR_error_string_n(e, errbuf + n + 2, sizeof errbuf - n - 2);
    }
    ERR_clear_error();
    if (err) *err = errbuf;
    return code;
}
static unsigned ok(char **err) { if (err) *err = NULL; return R_OK; }

static void hex(const unsigned char *p, int n, char *out, int max)
{
    int i = 0;
    for (; n-- > 0 && i + 3 < max; p++) i += sprintf(out + i, "%02X", *p);
    out[i] = 0;
}

static void free_obj(obj *o)
{
    X509_free(o->x); EVP_PKEY_free(o->key); free(o->der);
    for (int i = 0; i < o->nattr; i++) { free(o->attr_name[i]); free(o->attr_val[i]); }
    free(o->attr_name); free(o->attr_val); free(o);
}
static void free_session(session *s)
{
    while (s->enums) {
        en *e = s->enums; s->enums = e->next;
        for (int i = 0; i < e->n; i++) free_obj(e->items[i]);
        free(e->items); free(e);
    }
    free(s);
}
static session *find_session(void *hc)
{
    for (session *s = sessions; s; s = s->next) if (s == hc) return s;
    return NULL;
}
static session *new_session(void)
{
    session *s = calloc(1, sizeof *s);
    s->next = sessions; sessions = s;
    return s;
}
static void end_session(session *s)
{
    for (session **p = &sessions; *p; p = &(*p)->next) if (*p == s) { *p = s->next; break; }
    if (dflt == s) dflt = NULL;
    free_session(s);
}

static const char *store(void)
{
    struct stat st;
    const char *d = getenv("AVCM_STORE");
    return d && stat(d, &st) == 0 && S_ISDIR(st.st_mode) ? d : NULL;
}

static unsigned char *read_file(const char *path, long *len)
{
    FILE *f = fopen(path, "rb");
    if (!f) return NULL;
    fseek(f, 0, SEEK_END); *len = ftell(f); fseek(f, 0, SEEK_SET);
    unsigned char *p = malloc(*len + 1);
    if (fread(p, 1, *len, f) != (size_t)*len) { free(p); p = NULL; }
    fclose(f);
    return p;
}

/* one DER element at *p: returns its contents, advances *p past it */
static const unsigned char *tlv(const unsigned char **p, const unsigned char *end, int *tag, long *len)
{
    const unsigned char *q = *p; int cls;
    if (q >= end || (ASN1_get_object(&q, len, tag, &cls, end - q) & 0x80)) return NULL;
    if (cls == V_ASN1_CONTEXT_SPECIFIC) *tag |= 0x100;
    *p = q + *len;
    return q;
}

static time_t gentime(const unsigned char *p, long n)
{
    struct tm tm = {0};
    char s[32];
    if (n >= (long)sizeof s) return 0;
    memcpy(s, p, n); s[n] = 0;
    if (sscanf(s, "%4d%2d%2d%2d%2d%2d", &tm.tm_year, &tm.tm_mon, &tm.tm_mday, &tm.tm_hour, &tm.tm_min, &tm.tm_sec) != 6) return 0;
    tm.tm_year -= 1900; tm.tm_mon -= 1;
    return timegm(&tm);
}

static char *value_text(const unsigned char *v, long n)
{
    const unsigned char *q = v;
    ASN1_TYPE *t = d2i_ASN1_TYPE(NULL, &q, n);
    unsigned char *utf = NULL;
    char *r;
    if (t && t->type != V_ASN1_SEQUENCE && t->type != V_ASN1_SET && t->type != V_ASN1_OBJECT
        && t->type != V_ASN1_BOOLEAN && t->type != V_ASN1_NULL && ASN1_STRING_to_UTF8(&utf, t->value.asn1_string) >= 0) {
        r = strdup((char *)utf);
        OPENSSL_free(utf);
    } else {                    /* not a string: its DER in hex */
        r = malloc(n * 2 + 1);
        for (long i = 0; i < n; i++) sprintf(r + i * 2, "%02X", v[i]);
        r[n * 2] = 0;
    }
    ASN1_TYPE_free(t);
    return r;
}

/* AttributeCertificate ::= SEQUENCE { acinfo SEQUENCE { version, holder, issuer, signature,
 * serialNumber, attrCertValidityPeriod, attributes, ... }, signatureAlgorithm, signatureValue } */
static obj *parse_ac(unsigned char *der, long len)
{
    const unsigned char *p = der, *end = der + len, *c, *i, *h, *a, *v;
    int tag; long n;
    obj *o = calloc(1, sizeof *o);
    o->is_ac = 1; o->der = der; o->len = len;
    if (!(c = tlv(&p, end, &tag, &n)) || tag != V_ASN1_SEQUENCE) goto bad;
    p = c;
    if (!(i = tlv(&p, c + n, &tag, &n)) || tag != V_ASN1_SEQUENCE) goto bad;
    end = i + n; p = i;
    if (!tlv(&p, end, &tag, &n)) goto bad;                         /* version */
    if (!(h = tlv(&p, end, &tag, &n)) || tag != V_ASN1_SEQUENCE) goto bad;
    const unsigned char *hend = h + n;
    if ((c = tlv(&h, hend, &tag, &n)) && tag == 0x100) {          /* baseCertificateID [0] */
        const unsigned char *q = c, *cend = c + n;
        if (tlv(&q, cend, &tag, &n) && (v = tlv(&q, cend, &tag, &n)) && tag == V_ASN1_INTEGER)
            hex(v, n, o->base_serial, sizeof o->base_serial);
    }
    if (!tlv(&p, end, &tag, &n) || !tlv(&p, end, &tag, &n)) goto bad; /* issuer, signature */
    if (!(v = tlv(&p, end, &tag, &n)) || tag != V_ASN1_INTEGER) goto bad;
    hex(v, n, o->serial, sizeof o->serial);
    if (!(c = tlv(&p, end, &tag, &n)) || tag != V_ASN1_SEQUENCE) goto bad;
    const unsigned char *q = c, *vend = c + n;
    if (!(v = tlv(&q, vend, &tag, &n))) goto bad;
    o->nb = gentime(v, n);
    if (!(v = tlv(&q, vend, &tag, &n))) goto bad;
    o->na = gentime(v, n);
    if (!(a = tlv(&p, end, &tag, &n)) || tag != V_ASN1_SEQUENCE) goto bad;
    const unsigned char *aend = a + n;
    while (a < aend) {                                             /* Attribute ::= SEQUENCE { type, values SET } */
        const unsigned char *at, *oid, *set;
        if (!(at = tlv(&a, aend, &tag, &n))) goto bad;
        const unsigned char *atend = at + n, *oidstart = at;
        if (!(oid = tlv(&at, atend, &tag, &n)) || tag != V_ASN1_OBJECT) goto bad;
        ASN1_OBJECT *obj_ = d2i_ASN1_OBJECT(NULL, &oidstart, atend - oidstart);
        if (!obj_ || !(set = tlv(&at, atend, &tag, &n)) || n == 0) { ASN1_OBJECT_free(obj_); continue; }
        const unsigned char *vstart = set, *vp = set;
        if (!tlv(&vp, set + n, &tag, &n)) { ASN1_OBJECT_free(obj_); goto bad; }
        char name[128];
        OBJ_obj2txt(name, sizeof name, obj_, 0);
        ASN1_OBJECT_free(obj_);
        o->attr_name = realloc(o->attr_name, (o->nattr + 1) * sizeof(char *));
        o->attr_val = realloc(o->attr_val, (o->nattr + 1) * sizeof(char *));
        o->attr_name[o->nattr] = strdup(name);
        o->attr_val[o->nattr++] = value_text(vstart, vp - vstart);
    }
    return o;
bad:
    o->der = NULL; free_obj(o);
    return NULL;
}

static obj *load_cert(unsigned char *buf, long len)
{
    BIO *b = BIO_new_mem_buf(buf, len);
    X509 *x = PEM_read_bio_X509(b, NULL, NULL, NULL);
    EVP_PKEY *k = NULL;
    if (x) {
        BIO_reset(b);
        k = PEM_read_bio_PrivateKey(b, NULL, NULL, "");
        if (k && !X509_check_private_key(x, k)) { EVP_PKEY_free(k); k = NULL; }
    } else {
        const unsigned char *q = buf;
        x = d2i_X509(NULL, &q, len);
    }
    BIO_free(b);
    ERR_clear_error();
    if (!x) return NULL;
    obj *o = calloc(1, sizeof *o);
    o->x = x; o->key = k;
    o->len = i2d_X509(x, &o->der);
    /* the serial's DER contents, sign byte and all, as the attribute certificates and .NET give it */
    unsigned char *d = NULL; const unsigned char *q; int tag; long n;
    int dl = i2d_ASN1_INTEGER(X509_get0_serialNumber(x), &d);
    q = d;
    const unsigned char *v = tlv(&q, d + dl, &tag, &n);
    hex(v, n, o->serial, sizeof o->serial);
    OPENSSL_free(d);
    struct tm tm;
    ASN1_TIME_to_tm(X509_get0_notBefore(x), &tm); o->nb = timegm(&tm);
    ASN1_TIME_to_tm(X509_get0_notAfter(x), &tm); o->na = timegm(&tm);
    return o;
}

static int by_name(const void *a, const void *b) { return strcmp(*(char *const *)a, *(char *const *)b); }
static int has_ext(const char *f, const char *e) { size_t n = strlen(f), m = strlen(e); return n > m && !strcasecmp(f + n - m, e); }

/* Reads the store: certificates (only personal ones when only_private) or the attribute
 * certificates whose holder is base_serial. */
static en *load(int want_ac, int only_private, const char *base_serial)
{
    const char *dir = store();
    en *e = calloc(1, sizeof *e);
    DIR *d = dir ? opendir(dir) : NULL;
    if (!d) return e;
    char **names = NULL; int nn = 0;
    for (struct dirent *de; (de = readdir(d));) {
        int ac = has_ext(de->d_name, ".ac");
        if (ac != want_ac || (!ac && !has_ext(de->d_name, ".crt") && !has_ext(de->d_name, ".cer") && !has_ext(de->d_name, ".pem"))) continue;
        names = realloc(names, (nn + 1) * sizeof(char *));
        names[nn++] = strdup(de->d_name);
    }
    closedir(d);
    qsort(names, nn, sizeof(char *), by_name);
    for (int i = 0; i < nn; i++) {
        char path[4096]; long len; obj *o = NULL;
        snprintf(path, sizeof path, "%s/%s", dir, names[i]);
        free(names[i]);
        unsigned char *buf = read_file(path, &len);
        if (!buf) continue;
        if (want_ac) {
            unsigned char *der = NULL; long dl = 0;
            BIO *b = BIO_new_mem_buf(buf, len);
            if (PEM_bytes_read_bio(&der, &dl, NULL, "ATTRIBUTE CERTIFICATE", b, NULL, NULL)) {
                unsigned char *m = malloc(dl); memcpy(m, der, dl); OPENSSL_free(der);
                free(buf); buf = m; len = dl;
            }
            BIO_free(b); ERR_clear_error();
            o = parse_ac(buf, len);
            if (!o) free(buf);
            else if (base_serial && strcasecmp(o->base_serial, base_serial)) { free_obj(o); o = NULL; }
        } else {
            o = load_cert(buf, len);
            free(buf);
            if (o && only_private && !o->key) { free_obj(o); o = NULL; }
        }
        if (!o) continue;
        e->items = realloc(e->items, (e->n + 1) * sizeof(obj *));
        e->items[e->n++] = o;
    }
    free(names);
    return e;
}
static void free_en(en *e) { for (int i = 0; i < e->n; i++) free_obj(e->items[i]); free(e->items); free(e); }

/* ---- sessions ---- */
unsigned CheckAvest(char **err)
{
    if (!store()) return fail(R_STORE_NOT_FOUND, err, "Хранилище сертификатов не найдено (AVCM_STORE): %s", getenv("AVCM_STORE"));
    return ok(err);
}
unsigned AvCmInit_Custom(int flags)
{
    if (flags & 2) { while (sessions) end_session(sessions); inited = 0; return R_OK; }
    if (inited) return R_ALREADY_INIT;
    inited = 1;
    return R_OK;
}
unsigned AvCmLogin_Custom(int count, void *params, void **hc, int flags)
{
    if (!inited) return R_NOT_INIT;
    if (!store()) return R_STORE_NOT_FOUND;
    *hc = new_session();
    return R_OK;
}
unsigned AvCmLogout_Custom(void **hc)
{
    session *s = find_session(*hc);
    if (!s) return R_BAD_HC;
    end_session(s);
    *hc = NULL;
    return R_OK;
}
unsigned LoginSilent(void **hc, char **err)
{
    inited = 1;
    if (!store()) return CheckAvest(err);
    *hc = new_session();
    return ok(err);
}
static unsigned login_default(char **err)
{
    unsigned r = CheckAvest(err);
    if (r == R_OK && !dflt) { inited = 1; dflt = new_session(); }
    return r;
}
unsigned LoginWithAuth(char **err) { return login_default(err); }
unsigned LoginBySubjectKey(char **err) { return login_default(err); }
unsigned SessionOpen(void) { return login_default(NULL); }
unsigned SessionClose(void) { if (dflt) end_session(dflt); return R_OK; }
unsigned Logout(void *hc, char **err)
{
    session *s = find_session(hc);
    if (!s) return fail(R_BAD_HC, err, "Сеанс не открыт%s", NULL);
    end_session(s);
    return ok(err);
}

/* ---- enumeration and attributes ---- */
static en *keep(session *s, en *e) { e->next = s->enums; s->enums = e; return e; }

unsigned AvCmOpenCertEnum_Custom(void *hc, int count, enum_param *params, void **henum, int flags)
{
    session *s = find_session(hc);
    int only_private = 0;
    if (!s) return R_BAD_HC;
    for (int i = 0; i < count; i++) if (params[i].id == PARAM_PRIVATE_KEYS) only_private = 1;
    *henum = keep(s, load(0, only_private, NULL));
    return R_OK;
}
unsigned AvCmOpenAtrCertEnum_Custom(void *hc, void **henum, obj *parent, int flags)
{
    session *s = find_session(hc);
    if (!s) return R_BAD_HC;
    if (!parent || parent->is_ac) return R_BAD_HCERT;
    *henum = keep(s, load(1, 0, parent->serial));
    return R_OK;
}
unsigned AvCmEnumGet_Custom(en *e, obj **handle, int flags)
{
    if (!e) return R_BAD_HENUM;
    if (flags & ENUM_START) e->pos = 0;
    if (e->pos >= e->n) return R_NOT_FOUND;
    *handle = e->items[e->pos++];
    return R_OK;
}

static void *dup_mem(const void *p, size_t n) { void *r = malloc(n ? n : 1); memcpy(r, p, n); return r; }

unsigned AvCmGetCertAttr_Custom(obj *o, int attr, const void *param, void **buff, unsigned *size, int flags)
{
    if (!o) return R_BAD_HCERT;
    if (!(flags & F_ALLOC)) return R_BAD_FLAGS;   /* every caller lets the library allocate */
    int idx = param && (attr == 4163 || attr == 4164) ? *(const int *)param : -1;
    switch (attr) {
    case 45:   /* AVCM_BLOB */
        *buff = dup_mem(o->der, o->len); *size = o->len; return R_OK;
    case 4110: /* AVCM_SERIAL_AS_STRING */
    case 4177: /* AVCM_BASE_SERIAL_AS_STRING */ {
        const char *s = attr == 4110 ? o->serial : o->base_serial;
        if (!*s) return R_NOT_FOUND;
        *buff = strdup(s); *size = strlen(s); return R_OK;
    }
    case 26:   /* AVCM_NOT_BEFORE */
    case 27: { /* AVCM_NOT_AFTER, local time */
        time_t t = attr == 26 ? o->nb : o->na; struct tm tm;
        systime *st = calloc(1, sizeof *st);
        localtime_r(&t, &tm);
        *st = (systime){ tm.tm_year + 1900, tm.tm_mon + 1, tm.tm_wday, tm.tm_mday, tm.tm_hour, tm.tm_min, tm.tm_sec, 0 };
        *buff = st; *size = sizeof *st; return R_OK;
    }
    case 804: { /* AVCM_ATTR_COUNT */
        int *n = malloc(sizeof(int));
        *n = o->nattr; *buff = n; *size = sizeof(int); return R_OK;
    }
    case 4164: /* AVCM_ATTR_OID_NAME */
    case 4163: /* AVCM_ATTR_AS_STRING */
        if (idx < 0 || idx >= o->nattr) return R_NOT_FOUND;
        *buff = strdup(attr == 4164 ? o->attr_name[idx] : o->attr_val[idx]);
        *size = strlen(*buff); return R_OK;
    }
    return R_BAD_ATTR;
}

/* ---- signing ---- */
static obj *personal(const char *key_id, en **all)
{
    *all = load(0, 1, NULL);
    for (int i = 0; i < (*all)->n; i++) {
        obj *o = (*all)->items[i];
        const ASN1_OCTET_STRING *ski = X509_get0_subject_key_id(o->x);
        char h[130] = "";
        if (ski) hex(ski->data, ski->length, h, sizeof h);
        if (!key_id || !strcasecmp(h, key_id)) return o;
    }
    return NULL;
}

static unsigned sign(const char *dat, const char *sig, const char *key_id, char **err, const char *ac_serial, const char *pac_serial)
{
    en *all, *acs = NULL;
    unsigned r = R_OK;
    CMS_ContentInfo *cms = NULL;
    BIO *in = NULL, *out = NULL;
    obj *c = personal(key_id, &all), *ac = NULL;
    if (!c) { r = fail(R_CERT_NOT_FOUND, err, "Личный сертификат не найден: %s", key_id); goto done; }
    if (ac_serial) {
        acs = load(1, 0, c->serial);
        for (int i = 0; i < acs->n; i++) if (!strcasecmp(acs->items[i]->serial, ac_serial)) ac = acs->items[i];
        if (!ac || (pac_serial && strcasecmp(ac->base_serial, pac_serial))) {
            r = fail(R_CERT_NOT_FOUND, err, "Атрибутный сертификат %s не найден для этого сертификата", ac_serial);
            goto done;
        }
    }
    if (!(in = BIO_new_file(dat, "rb"))) { r = fail(R_NO_INPUT, err, "Не открыт файл данных %s", dat); goto done; }
    cms = CMS_sign(NULL, NULL, NULL, NULL, CMS_PARTIAL | CMS_DETACHED | CMS_BINARY);
    CMS_SignerInfo *si = cms ? CMS_add1_signer(cms, c->x, c->key, EVP_sha256(), CMS_BINARY | CMS_PARTIAL) : NULL;
    if (!si) { r = fail(R_INTERNAL, err, "Ошибка создания подписи%s", NULL); goto done; }
    if (ac) { /* SignerAttribute ::= SEQUENCE OF CHOICE { ..., certifiedAttributes [1] AttributeCertificate } */
        long inner = ac->len - 1;   /* the AC's contents and length octets, retagged [1] */
        unsigned char *v = malloc(ac->len + 8), *w = v;
        *w++ = 0x30;
        if (ac->len < 128) *w++ = ac->len;
        else { int nb = ac->len > 0xFFFF ? 3 : ac->len > 0xFF ? 2 : 1; *w++ = 0x80 | nb; for (int i = nb - 1; i >= 0; i--) *w++ = ac->len >> (8 * i); }
        *w++ = 0xA1; memcpy(w, ac->der + 1, inner); w += inner;
        ASN1_STRING *seq = ASN1_STRING_new();
        ASN1_STRING_set(seq, v, w - v);
        free(v);
        int okay = CMS_signed_add1_attr_by_txt(si, "1.2.840.113549.1.9.16.2.18", V_ASN1_SEQUENCE, seq, -1);
        ASN1_STRING_free(seq);
        if (!okay) { r = fail(R_INTERNAL, err, "Ошибка добавления атрибутного сертификата%s", NULL); goto done; }
    }
    if (!CMS_final(cms, in, NULL, CMS_DETACHED | CMS_BINARY)) { r = fail(R_INTERNAL, err, "Ошибка создания подписи%s", NULL); goto done; }
    if (!(out = BIO_new_file(sig, "wb")) || !i2d_CMS_bio(out, cms)) { r = fail(R_INTERNAL, err, "Не записан файл подписи %s", sig); goto done; }
    ok(err);
done:
    BIO_free(in); BIO_free(out); CMS_ContentInfo_free(cms);
    free_en(all); if (acs) free_en(acs);
    return r;
}
unsigned CreateSign(const char *dat, const char *sig, const char *key_id, char **err)
{
    return sign(dat, sig, key_id, err, NULL, NULL);
}
unsigned CreateSignWithAC(const char *dat, const char *sig, const char *key_id, char **err, const char *ac_serial, const char *pac_serial)
{
    return sign(dat, sig, key_id, err, ac_serial, pac_serial);
}

/* ---- verification ---- */
unsigned VerifySign(const char *dat, const char *sig, unsigned flags, char **err)
{
    unsigned r = R_OK;
    BIO *in = BIO_new_file(dat, "rb"), *s = NULL;
    CMS_ContentInfo *cms = NULL;
    STACK_OF(X509) *signers = NULL;
    if (!in) { r = fail(R_DAT_NOT_FOUND, err, "Не найден подписанный файл %s", dat); goto done; }
    if (!(s = BIO_new_file(sig, "rb"))) { r = fail(R_NO_INPUT, err, "Не найден файл подписи %s", sig); goto done; }
    if (!(cms = d2i_CMS_bio(s, NULL))) {
        BIO_reset(s);
        if (!(cms = PEM_read_bio_CMS(s, NULL, NULL, NULL))) { r = fail(R_BAD_FORMED_SIGN, err, "Неверный формат подписи %s", sig); goto done; }
    }
    if (!CMS_verify(cms, NULL, NULL, in, NULL, CMS_BINARY | CMS_NO_SIGNER_CERT_VERIFY)) {
        r = fail(R_SIGN_INVALID, err, "Подпись неверна%s", NULL); goto done;
    }
    if (!(flags & F_NO_CERT_VERIFY)) {
        time_t at = time(NULL);
        signers = CMS_get0_signers(cms);
        if (flags & F_VERIFY_ON_SIGN_DATE) {
            CMS_SignerInfo *si = sk_CMS_SignerInfo_value(CMS_get0_SignerInfos(cms), 0);
            int i = CMS_signed_get_attr_by_NID(si, NID_pkcs9_signingTime, -1);
            ASN1_TYPE *t = i < 0 ? NULL : X509_ATTRIBUTE_get0_type(CMS_signed_get_attr(si, i), 0);
            struct tm tm;
            if (t && (t->type == V_ASN1_UTCTIME || t->type == V_ASN1_GENERALIZEDTIME) && ASN1_TIME_to_tm(t->value.utctime, &tm)) at = timegm(&tm);
        }
        for (int i = 0; i < sk_X509_num(signers); i++) {
            X509 *x = sk_X509_value(signers, i);
            if (X509_cmp_time(X509_get0_notBefore(x), &at) > 0) { r = fail(R_NOT_VALID_YET, err, "Сертификат подписи ещё не действителен%s", NULL); goto done; }
            if (X509_cmp_time(X509_get0_notAfter(x), &at) < 0) { r = fail(R_CERT_EXPIRED, err, "Срок действия сертификата подписи истёк%s", NULL); goto done; }
        }
    }
    ok(err);
done:
    sk_X509_free(signers); CMS_ContentInfo_free(cms); BIO_free(in); BIO_free(s);
    return r;
}
unsigned VerifySignWI(void *hc, const char *dat, const char *sig, unsigned flags, char **err)
{
    if (!find_session(hc)) return fail(R_BAD_HC, err, "Сеанс не открыт%s", NULL);
    return VerifySign(dat, sig, flags, err);
}
