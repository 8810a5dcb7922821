/*
 * Stand-in for Windows' netapi32.dll (and mpr.dll's WNetGetConnectionW) on this machine: the
 * calls the program declares in NetNative, answered from a text data file named by the
 * environment variable FAD_NETAPI_DATA (see netapi32.data for its lines). It also stands in for
 * shell32.dll's ShellExecuteExW (the Windows shell, a host this machine lacks; see the end). Mono finds this library
 * through the dllmap in the program's config. Strings cross as UTF-16; every buffer handed out
 * is one block that NetApiBufferFree releases.
 */
#include <ctype.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <unistd.h>

typedef uint16_t wchar16;

#define NERR_Success 0
#define ERROR_INVALID_LEVEL 124
#define ERROR_NO_SUCH_DOMAIN 1355
#define ERROR_NOT_CONNECTED 2250
#define NERR_InvalidComputer 2351
#define NERR_GroupNotFound 2220
#define NERR_NetNameNotFound 2310
#define BLOCK_SIZE 65536
#define MAX_FIELDS 8

/* One block: structures from the front, strings from the back. */
typedef struct { char *base; size_t front, back; } block;

static block block_new(void) { block b = { calloc(1, BLOCK_SIZE), 0, BLOCK_SIZE }; return b; }

static void *block_struct(block *b, size_t size)
{
    void *p = b->base + b->front;
    b->front += (size + 7) & ~(size_t)7;
    return p;
}

static void *block_bytes(block *b, size_t size)
{
    b->back = (b->back - size) & ~(size_t)7;
    return b->base + b->back;
}

static wchar16 *block_string(block *b, const char *s)
{
    size_t n = strlen(s);
    wchar16 *w = block_bytes(b, (n + 1) * sizeof(wchar16));
    for (size_t i = 0; i <= n; i++) w[i] = (unsigned char)s[i];
    return w;
}

/* The argument as 8-bit text without a leading \\ ; NULL or "" stands for this machine. */
static void narrow(const wchar16 *w, char *out, size_t size)
{
    size_t i = 0;
    if (w != NULL && w[0] == '\\' && w[1] == '\\') w += 2;
    while (w != NULL && w[i] != 0 && i + 1 < size) { out[i] = (char)w[i]; i++; }
    out[i] = 0;
}

/* Names compare ignoring case; "." in the data is this machine, as is an empty argument. */
static int same_name(const char *data, const char *arg)
{
    char host[256];
    if (strcmp(data, ".") == 0) {
        gethostname(host, sizeof host);
        host[sizeof host - 1] = 0;
        return arg[0] == 0 || strcasecmp(arg, host) == 0;
    }
    return strcasecmp(data, arg) == 0;
}

/* Calls back for every data line of the given kind, split at tabs. */
static int each_line(const char *kind, int (*visit)(char **fields, int count, void *state), void *state)
{
    const char *path = getenv("FAD_NETAPI_DATA");
    FILE *f = path ? fopen(path, "r") : NULL;
    char line[1024];
    int result = 0;
    if (f == NULL) return 0;
    while (result == 0 && fgets(line, sizeof line, f) != NULL) {
        char *fields[MAX_FIELDS];
        int count = 0;
        line[strcspn(line, "\r\n")] = 0;
        if (line[0] == '#' || line[0] == 0) continue;
        for (char *p = line; p != NULL && count < MAX_FIELDS; ) {
            fields[count++] = p;
            p = strchr(p, '\t');
            if (p != NULL) *p++ = 0;
        }
        if (strcmp(fields[0], kind) == 0) result = visit(fields, count, state);
    }
    fclose(f);
    return result;
}

/* ---- finding lines ---- */

typedef struct { const char *key1, *key2; int min_fields; char copy[MAX_FIELDS][256]; } find_state;

static int find_visit(char **fields, int count, void *state)
{
    find_state *s = state;
    if (count < s->min_fields || !same_name(fields[1], s->key1)) return 0;
    if (s->key2 != NULL && strcasecmp(fields[2], s->key2) != 0) return 0;
    for (int i = 0; i < count; i++) snprintf(s->copy[i], 256, "%s", fields[i]);
    return 1;
}

static int find_line(const char *kind, const char *key1, const char *key2, int min_fields, find_state *s)
{
    memset(s, 0, sizeof *s);
    s->key1 = key1; s->key2 = key2; s->min_fields = min_fields;
    return each_line(kind, find_visit, s);
}

/* ---- NetApiBufferFree ---- */

int NetApiBufferFree(void *buffer) { free(buffer); return NERR_Success; }

/* ---- NetServerGetInfo (level 101) ----  server <name> <type> <comment> */

typedef struct { int32_t platform_id; wchar16 *name; int32_t major, minor, type; wchar16 *comment; } SERVER_INFO_101;

int NetServerGetInfo(const wchar16 *server, int level, void **buffer)
{
    char name[256];
    find_state s;
    *buffer = NULL;
    if (level != 101) return ERROR_INVALID_LEVEL;
    narrow(server, name, sizeof name);
    if (!find_line("server", name, NULL, 3, &s)) return NERR_InvalidComputer;
    block b = block_new();
    SERVER_INFO_101 *info = block_struct(&b, sizeof *info);
    info->platform_id = 500;
    info->name = block_string(&b, strcmp(s.copy[1], ".") == 0 ? name : s.copy[1]);
    info->major = 10;
    info->type = (int32_t)strtoul(s.copy[2], NULL, 0);
    info->comment = block_string(&b, s.copy[3]);
    *buffer = b.base;
    return NERR_Success;
}

/* ---- NetGetJoinInformation ----  join <machine> <status 0-3> <domain or workgroup> */

int NetGetJoinInformation(const wchar16 *server, void **name, int *status)
{
    char machine[256];
    find_state s;
    *name = NULL;
    *status = 0;
    narrow(server, machine, sizeof machine);
    if (!find_line("join", machine, NULL, 4, &s)) return NERR_InvalidComputer;
    block b = block_new();
    wchar16 *w = block_struct(&b, (strlen(s.copy[3]) + 1) * sizeof(wchar16));
    for (size_t i = 0; i <= strlen(s.copy[3]); i++) w[i] = (unsigned char)s.copy[3][i];
    *status = atoi(s.copy[2]);
    *name = b.base;
    return NERR_Success;
}

/* ---- DsGetDcNameW ----  dc <NetBIOS name> <DNS name> <domain controller> */

typedef struct {
    wchar16 *dc_name, *dc_address;
    uint32_t address_type;
    uint8_t guid[16];
    wchar16 *domain_name, *forest_name;
    uint32_t flags;
    wchar16 *dc_site, *client_site;
} DOMAIN_CONTROLLER_INFO;

int DsGetDcNameW(const wchar16 *computer, const wchar16 *domain, void *guid, const wchar16 *site, uint32_t flags, void **info_out)
{
    char name[256];
    find_state s;
    (void)computer; (void)guid; (void)site; (void)flags;
    *info_out = NULL;
    narrow(domain, name, sizeof name);
    if (!find_line("dc", name, NULL, 4, &s)) return ERROR_NO_SUCH_DOMAIN;
    block b = block_new();
    DOMAIN_CONTROLLER_INFO *info = block_struct(&b, sizeof *info);
    char dc[300];
    snprintf(dc, sizeof dc, "\\\\%s", s.copy[3]);
    info->dc_name = block_string(&b, dc);
    info->dc_address = block_string(&b, "\\\\127.0.0.1");
    info->address_type = 1;
    info->domain_name = block_string(&b, s.copy[2]);
    info->forest_name = block_string(&b, s.copy[2]);
    info->flags = 0x20000000 | 0x40000000;
    *info_out = b.base;
    return NERR_Success;
}

/* ---- NetLocalGroupGetMembers (level 2) ----  member <server> <group> <DOMAIN\name> */

typedef struct { void *sid; int32_t sid_usage; wchar16 *domain_and_name; } LOCALGROUP_MEMBERS_INFO_2;
typedef struct { wchar16 *name; } LOCALGROUP_USERS_INFO_0;

typedef struct { const char *server, *key; char values[64][256]; int count; } list_state;

static int list_visit(char **fields, int count, void *state)
{
    list_state *s = state;
    if (count >= 4 && same_name(fields[1], s->server) && strcasecmp(fields[2], s->key) == 0 && s->count < 64)
        snprintf(s->values[s->count++], 256, "%s", fields[3]);
    return 0;
}

static int list_lines(const char *kind, const wchar16 *server, const wchar16 *key, list_state *s, char *server_out)
{
    char k[256];
    memset(s, 0, sizeof *s);
    narrow(server, server_out, 256);
    narrow(key, k, sizeof k);
    s->server = server_out;
    s->key = k;
    each_line(kind, list_visit, s);
    return s->count;
}

int NetLocalGroupGetMembers(const wchar16 *server, const wchar16 *group, int level, void **buffer, uint32_t max, int *read, int *total, int *resume)
{
    list_state *s = malloc(sizeof *s);
    char name[256];
    (void)max; (void)resume;
    *buffer = NULL; *read = *total = 0;
    if (level != 2) { free(s); return ERROR_INVALID_LEVEL; }
    list_lines("member", server, group, s, name);
    block b = block_new();
    LOCALGROUP_MEMBERS_INFO_2 *members = block_struct(&b, sizeof *members * (s->count ? s->count : 1));
    for (int i = 0; i < s->count; i++) {
        members[i].sid_usage = 2;
        members[i].domain_and_name = block_string(&b, s->values[i]);
    }
    *read = *total = s->count;
    *buffer = b.base;
    free(s);
    return NERR_Success;
}

/* ---- NetUserGetLocalGroups (level 0) ----  usergroup <server> <user> <group> */

int NetUserGetLocalGroups(const wchar16 *server, const wchar16 *user, int level, int flags, void **buffer, uint32_t max, int *read, int *total)
{
    list_state *s = malloc(sizeof *s);
    char name[256];
    (void)flags; (void)max;
    *buffer = NULL; *read = *total = 0;
    if (level != 0) { free(s); return ERROR_INVALID_LEVEL; }
    list_lines("usergroup", server, user, s, name);
    block b = block_new();
    LOCALGROUP_USERS_INFO_0 *groups = block_struct(&b, sizeof *groups * (s->count ? s->count : 1));
    for (int i = 0; i < s->count; i++) groups[i].name = block_string(&b, s->values[i]);
    *read = *total = s->count;
    *buffer = b.base;
    free(s);
    return NERR_Success;
}

/* ---- shares ----  share <server> <name> <type> <local path> <remark>
 *                   shareace <server> <share> <allow|deny> <S-1-...> <access mask> */

typedef struct { wchar16 *netname; uint32_t type; wchar16 *remark; } SHARE_INFO_1;
typedef struct { wchar16 *netname; uint32_t type; wchar16 *remark; uint32_t permissions, max_uses, current_uses; wchar16 *path, *passwd; } SHARE_INFO_2;
typedef struct { wchar16 *netname; uint32_t type; wchar16 *remark; int32_t permissions, max_uses, current_uses; wchar16 *path; void *passwd; int32_t reserved; void *security_descriptor; } SHARE_INFO_502;

typedef struct { const char *server; int count; char rows[64][MAX_FIELDS][256]; int fields; } rows_state;

static int rows_visit(char **fields, int count, void *state)
{
    rows_state *s = state;
    if (count < s->fields || !same_name(fields[1], s->server) || s->count >= 64) return 0;
    for (int i = 0; i < s->fields; i++) snprintf(s->rows[s->count][i], 256, "%s", fields[i]);
    s->count++;
    return 0;
}

int NetShareEnum(const wchar16 *server, int level, void **buffer, uint32_t max, int *read, int *total, int *resume)
{
    char name[256];
    rows_state *s = calloc(1, sizeof *s);
    (void)max; (void)resume;
    *buffer = NULL; *read = *total = 0;
    if (level != 1) { free(s); return ERROR_INVALID_LEVEL; }
    narrow(server, name, sizeof name);
    if (!find_line("server", name, NULL, 3, &(find_state){0})) { free(s); return NERR_InvalidComputer; }
    s->server = name; s->fields = 5;
    each_line("share", rows_visit, s);
    block b = block_new();
    SHARE_INFO_1 *shares = block_struct(&b, sizeof *shares * (s->count ? s->count : 1));
    for (int i = 0; i < s->count; i++) {
        shares[i].netname = block_string(&b, s->rows[i][2]);
        shares[i].type = (uint32_t)strtoul(s->rows[i][3], NULL, 0);
        shares[i].remark = block_string(&b, "");
    }
    *read = *total = s->count;
    *buffer = b.base;
    free(s);
    return NERR_Success;
}

/* A SID from its S-1-... text; returns its length in bytes. */
static size_t parse_sid(const char *text, uint8_t *out)
{
    char copy[256], *part, *save;
    uint64_t authority;
    int count = 0;
    snprintf(copy, sizeof copy, "%s", text);
    part = strtok_r(copy, "-", &save);           /* S */
    part = strtok_r(NULL, "-", &save);           /* revision */
    out[0] = 1;
    part = strtok_r(NULL, "-", &save);
    authority = strtoull(part ? part : "0", NULL, 10);
    for (int i = 0; i < 6; i++) out[2 + i] = (uint8_t)(authority >> (8 * (5 - i)));
    while ((part = strtok_r(NULL, "-", &save)) != NULL && count < 15) {
        uint32_t v = (uint32_t)strtoul(part, NULL, 10);
        memcpy(out + 8 + 4 * count++, &v, 4);
    }
    out[1] = (uint8_t)count;
    return 8 + 4 * (size_t)count;
}

/* A self-relative security descriptor holding only a DACL of the share's shareace lines. */
static void *share_security(block *b, const char *server, const char *share)
{
    rows_state *s = calloc(1, sizeof *s);
    uint8_t aces[4096];
    size_t used = 0;
    int count = 0;
    s->server = server; s->fields = 6;
    each_line("shareace", rows_visit, s);
    for (int i = 0; i < s->count; i++) {
        if (strcasecmp(s->rows[i][2], share) != 0) continue;
        uint8_t *ace = aces + used;
        uint32_t mask = (uint32_t)strtoul(s->rows[i][5], NULL, 0);
        size_t sid = parse_sid(s->rows[i][4], ace + 8);
        uint16_t size = (uint16_t)(8 + sid);
        ace[0] = strcasecmp(s->rows[i][3], "deny") == 0 ? 1 : 0;
        ace[1] = 0;
        memcpy(ace + 2, &size, 2);
        memcpy(ace + 4, &mask, 4);
        used += size;
        count++;
    }
    free(s);
    uint8_t *sd = block_bytes(b, 20 + 8 + used);
    uint16_t control = 0x8004, acl_size = (uint16_t)(8 + used), acl_count = (uint16_t)count;
    uint32_t dacl_offset = 20;
    memset(sd, 0, 28);
    sd[0] = 1;
    memcpy(sd + 2, &control, 2);
    memcpy(sd + 16, &dacl_offset, 4);
    sd[20] = 2;
    memcpy(sd + 22, &acl_size, 2);
    memcpy(sd + 24, &acl_count, 2);
    memcpy(sd + 28, aces, used);
    return sd;
}

int NetShareGetInfo(const wchar16 *server, const wchar16 *netname, int level, void **buffer)
{
    char name[256], share[256];
    find_state s;
    *buffer = NULL;
    narrow(server, name, sizeof name);
    narrow(netname, share, sizeof share);
    if (!find_line("share", name, share, 5, &s)) return NERR_NetNameNotFound;
    block b = block_new();
    if (level == 2) {
        SHARE_INFO_2 *info = block_struct(&b, sizeof *info);
        info->netname = block_string(&b, s.copy[2]);
        info->type = (uint32_t)strtoul(s.copy[3], NULL, 0);
        info->remark = block_string(&b, s.copy[5]);
        info->max_uses = 0xFFFFFFFF;
        info->path = block_string(&b, s.copy[4]);
    } else if (level == 502) {
        SHARE_INFO_502 *info = block_struct(&b, sizeof *info);
        info->netname = block_string(&b, s.copy[2]);
        info->type = (uint32_t)strtoul(s.copy[3], NULL, 0);
        info->remark = block_string(&b, s.copy[5]);
        info->max_uses = -1;
        info->path = block_string(&b, s.copy[4]);
        info->security_descriptor = share_security(&b, name, share);
    } else {
        free(b.base);
        return ERROR_INVALID_LEVEL;
    }
    *buffer = b.base;
    return NERR_Success;
}

/* ---- mpr: WNetGetConnectionW ----  drive <X:> <\\server\share> */

int WNetGetConnectionW(const wchar16 *local, wchar16 *remote, int *length)
{
    char drive[16];
    find_state s;
    size_t i = 0, n;
    narrow(local, drive, sizeof drive);
    if (!find_line("drive", drive, NULL, 3, &s)) return ERROR_NOT_CONNECTED;
    n = strlen(s.copy[2]);
    if ((int)n + 1 > *length) { *length = (int)n + 1; return 234; /* ERROR_MORE_DATA */ }
    for (; i <= n; i++) remote[i] = (unsigned char)s.copy[2][i];
    return NERR_Success;
}

/* ---- shell32: ShellExecuteExW ----
 * The Windows shell is not rebuilt: a request (the program asks only for the "properties" verb)
 * is printed as one line, "shell32 <verb> <file>", to the file named by FAD_SHELL_LOG or else to
 * standard output, and answered as done. */

typedef struct {
    uint32_t cbSize, fMask;
    void *hwnd;
    const wchar16 *lpVerb, *lpFile, *lpParameters, *lpDirectory;
    int32_t nShow;
    void *hInstApp, *lpIDList;
    const wchar16 *lpClass;
    void *hkeyClass;
    uint32_t dwHotKey;
    void *hIcon, *hProcess;
} SHELLEXECUTEINFOW;

/* UTF-16 text as UTF-8. */
static void utf8(const wchar16 *w, char *out, size_t size)
{
    size_t n = 0;
    for (; w != NULL && *w != 0 && n + 4 < size; w++) {
        uint32_t c = *w;
        if (c >= 0xD800 && c < 0xDC00 && w[1] >= 0xDC00 && w[1] < 0xE000) c = 0x10000 + ((c - 0xD800) << 10) + (*++w - 0xDC00);
        if (c < 0x80) out[n++] = (char)c;
        else if (c < 0x800) { out[n++] = (char)(0xC0 | c >> 6); out[n++] = (char)(0x80 | (c & 0x3F)); }
        else if (c < 0x10000) { out[n++] = (char)(0xE0 | c >> 12); out[n++] = (char)(0x80 | (c >> 6 & 0x3F)); out[n++] = (char)(0x80 | (c & 0x3F)); }
        else { out[n++] = (char)(0xF0 | c >> 18); out[n++] = (char)(0x80 | (c >> 12 & 0x3F)); out[n++] = (char)(0x80 | (c >> 6 & 0x3F)); out[n++] = (char)(0x80 | (c & 0x3F)); }
    }
    out[n] = 0;
}

int ShellExecuteExW(SHELLEXECUTEINFOW *info)
{
    char verb[64], file[4096];
    const char *log = getenv("FAD_SHELL_LOG");
    FILE *out = log ? fopen(log, "a") : stdout;
    if (out == NULL) return 0;
    utf8(info->lpVerb, verb, sizeof verb);
    utf8(info->lpFile, file, sizeof file);
    fprintf(out, "shell32 %s %s\n", verb[0] ? verb : "open", file);
    if (out == stdout) fflush(out); else fclose(out);
    info->hInstApp = (void *)(intptr_t)33;   /* above 32: done */
    return 1;
}
