/*
 * STAND-IN, not the vendor's code: a plain simulation of one on-board recorder (EOBR) and of its
 * vendor drivers EobrUsb.dll and BluetoothDev.dll, for running and testing NORMETOR.EOBR
 * (NORMETOR.EOBR EobrDevice) on Linux/Mono. This one source is built with gcc into libEobrUsb.so and
 * libBluetoothDev.so (stubs/eobr/eobr.targets); both export the entry points EobrDevice imports.
 *
 * What it simulates (see README.md "Programs and stand-ins"):
 * - identity and settings, clock offset, reference timestamp, error log, J-bus diagnostics state
 *   and the vehicle kept in the state file eobr_state.txt; history records in eobr_history.bin;
 * - the device clock is this machine's UTC plus the offset SetClock stores (the system clock is
 *   never touched);
 * - a vehicle whose engine, speed, odometer and GPS position follow the trip file eobr_trip.csv
 *   (format in README.md and in the sample eobr_trip.csv), or the dashboard debug-flag commands;
 * - a history record every data-collection-rate seconds and at every trip point or state change.
 * The files live in the folder named by the environment variable EOBR_STUB_DIR, else in the
 * folder of this library. State is re-read on every call under a file lock, so the two libraries
 * and several processes share one simulated device.
 */
#define _GNU_SOURCE
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include <math.h>
#include <pthread.h>
#include <dlfcn.h>
#include <fcntl.h>
#include <unistd.h>
#include <sys/file.h>
#include <sys/stat.h>

#define EXPORT __attribute__((visibility("default")))

/* return codes (DllErrorCode) */
#define S_SUCCESS 0x00
#define S_INVALID_DATE_TIME 0x03
#define S_NO_DATA 0x04
#define S_DEV_NOT_CONNECTED 0x0A
#define S_NO_HIST_DATA 0x0B
#define S_COMMS_BUSY 0x0C
#define S_UNKNOWN_ERROR 0xFF

typedef struct { uint16_t year, month, day, hour, minute, second; } EOBRTIMESTAMP;
typedef struct { EOBRTIMESTAMP gpsTimestamp; double latitude; uint8_t northSouthInd;
                 double longitude; uint8_t eastWestInd; uint8_t posFixIndicator; } GPS_POSITION;
typedef struct { float tachometer; float totalTripDistance; } ODOMETER;
typedef struct { float speed; } SPEEDOMETER;
typedef struct { uint8_t firstChar, secondChar; } TRANSMISSION_RANGE;
typedef struct {
    uint32_t recordID;
    EOBRTIMESTAMP timestamp;
    uint8_t engineUseIndicator;
    uint32_t overallStatus;
    uint8_t activeBusType;
    ODOMETER odometer;
    SPEEDOMETER speedometer;
    float instFuelEconomy, avgFuelEconomy;
    uint8_t cruiseControlStatus;
    TRANSMISSION_RANGE transmissionRangeSelected, transmissionRangeAttained;
    float totalFuelUsed, brakePressure;
    GPS_POSITION gpsPosition;
    uint32_t diagnosticData_dwAddress;
    uint8_t diagnosticData_bReserved, diagnosticData_bReserved1;
} EOBR_DATA;
typedef struct { uint32_t diagID; EOBRTIMESTAMP timestampInitial, timestampCurrent; uint8_t activeBusType;
                 uint32_t diagErrorParam; uint8_t fmi, occurrenceCount; uint16_t lampStatus; } JBUS_DIAG_DATA;

_Static_assert(sizeof(EOBRTIMESTAMP) == 12, "EOBRTIMESTAMP layout");
_Static_assert(sizeof(GPS_POSITION) == 48, "GPS_POSITION layout");
_Static_assert(sizeof(EOBR_DATA) == 120, "EOBR_DATA layout");
_Static_assert(sizeof(JBUS_DIAG_DATA) == 40, "JBUS_DIAG_DATA layout");

#define STR_MAX 60        /* caller buffers for serial, id and passkey hold 60 chars */
#define REV_MAX 10
#define MAX_POINTS 1000
#define MAX_DIAGS 32
#define MAX_DEVICES 16
#define MAX_ERRORS 32
#define MAX_RECORDS 200000
#define IDLE_RPM 700.0
#define LOG_POWER_UP 16

typedef struct { double t; int engine; double speed, lat, lon; } TripPoint;
typedef struct { uint32_t id; int bus; uint32_t param; int fmi, count, lamp; double first, last; } Diag;
typedef struct { int bus; char make[5], model[25], serial[25]; int source; } JDevice;
typedef struct { int type; long long when; } ErrEntry;

/* settings and simulation state, as kept in eobr_state.txt */
typedef struct {
    char serial[STR_MAX], uniqueId[STR_MAX], passkey[STR_MAX];
    char revMain[REV_MAX], revUsb[REV_MAX], revRecord[REV_MAX], revBoot[REV_MAX], revDlls[REV_MAX];
    int busType, systemMode;
    uint32_t dataRate, engineOffTimeout, customParam[2], debugFlags;
    long long clockOffset, reference;      /* reference: device-clock seconds */
    double tripStart, simTime, lastRecordTime;   /* machine-clock seconds */
    int nextPoint, manual, engine, diagCleared;
    double speed, tach, odometer, lat, lon;
    uint32_t status, nextRecordId;
    int nErrors;
    ErrEntry errors[MAX_ERRORS];
} State;

/* trip file contents */
typedef struct {
    int found, bus, nPoints, nDiags, nDevices;
    double startRel, odometer;
    int startAbs;
    long long startAt;
    TripPoint points[MAX_POINTS];
    Diag diags[MAX_DIAGS];
    JDevice devices[MAX_DEVICES];
} Trip;

static pthread_mutex_t g_lock = PTHREAD_MUTEX_INITIALIZER;
static State S;
static Trip T;
static int g_dirty;
static int g_open;            /* this library's link (USB or Bluetooth) is open */
static int g_found;           /* the last search found the device */
static char g_dir[1024];
static int g_lockFd = -1;
static EOBR_DATA *g_rec;      /* history, oldest first */
static int g_nRec, g_capRec;
static char g_histDir[1024];
static off_t g_histSize = -1;
static struct timespec g_histMtime;

/* ---------- helpers ---------- */

static double now_sys(void)
{
    struct timespec ts;
    clock_gettime(CLOCK_REALTIME, &ts);
    return ts.tv_sec + ts.tv_nsec / 1e9;
}

static long long device_now(void) { return (long long)floor(now_sys()) + S.clockOffset; }

static void to_ts(long long t, EOBRTIMESTAMP *ts)
{
    time_t tt = (time_t)t;
    struct tm tm;
    gmtime_r(&tt, &tm);
    ts->year = tm.tm_year + 1900; ts->month = tm.tm_mon + 1; ts->day = tm.tm_mday;
    ts->hour = tm.tm_hour; ts->minute = tm.tm_min; ts->second = tm.tm_sec;
}

/* -1 for a date that is not valid (year before 2000 included) */
static long long from_ts(const EOBRTIMESTAMP *ts)
{
    static const int mdays[] = { 31, 29, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };
    if (ts->year < 2000 || ts->year > 9999 || ts->month < 1 || ts->month > 12 || ts->day < 1
        || ts->day > mdays[ts->month - 1] || ts->hour > 23 || ts->minute > 59 || ts->second > 59)
        return -1;
    struct tm tm = { 0 };
    tm.tm_year = ts->year - 1900; tm.tm_mon = ts->month - 1; tm.tm_mday = ts->day;
    tm.tm_hour = ts->hour; tm.tm_min = ts->minute; tm.tm_sec = ts->second;
    time_t t = timegm(&tm);
    struct tm back;
    gmtime_r(&t, &back);
    if (back.tm_mday != ts->day) return -1;  /* 29 February of a common year */
    return (long long)t;
}

static long long rec_time(const EOBR_DATA *r) { return from_ts(&r->timestamp); }

static void u16_to_str(const uint16_t *in, char *out, size_t cap)
{
    size_t n = 0;
    if (in)
        while (in[n] && n + 1 < cap) { out[n] = in[n] < 128 ? (char)in[n] : '?'; n++; }
    out[n] = 0;
}

static void str_to_u16(const char *in, uint16_t *out, size_t cap)
{
    size_t n = 0;
    if (!out || cap == 0) return;
    while (in[n] && n + 1 < cap) { out[n] = (unsigned char)in[n]; n++; }
    out[n] = 0;
}

static void copy_str(char *dst, const char *src, size_t cap)
{
    snprintf(dst, cap, "%s", src);
}

/* ---------- files ---------- */

static void find_dir(void)
{
    const char *env = getenv("EOBR_STUB_DIR");
    if (env && *env) { copy_str(g_dir, env, sizeof g_dir); return; }
    Dl_info info;
    if (dladdr((void *)&find_dir, &info) && info.dli_fname && strchr(info.dli_fname, '/')) {
        copy_str(g_dir, info.dli_fname, sizeof g_dir);
        *strrchr(g_dir, '/') = 0;
    } else {
        copy_str(g_dir, ".", sizeof g_dir);
    }
}

static void path_of(char *buf, size_t cap, const char *name) { snprintf(buf, cap, "%s/%s", g_dir, name); }

static void set_defaults(void)
{
    memset(&S, 0, sizeof S);
    copy_str(S.serial, "601668M07xxxx", STR_MAX);
    copy_str(S.uniqueId, S.serial, STR_MAX);     /* an unconfigured unit's ID is its serial number */
    copy_str(S.revMain, "3.1.0", REV_MAX);
    copy_str(S.revUsb, "1.2", REV_MAX);
    copy_str(S.revRecord, "2", REV_MAX);
    copy_str(S.revBoot, "1.0", REV_MAX);
    copy_str(S.revDlls, "1.0.0", REV_MAX);
    S.busType = 2;
    S.systemMode = 1;
    S.dataRate = 60;
    S.engineOffTimeout = 240;
    S.nextRecordId = 1;
}

static void reset_configuration(void)
{
    copy_str(S.uniqueId, S.serial, STR_MAX);
    S.passkey[0] = 0;
    S.busType = 2;
    S.systemMode = 1;
    S.dataRate = 60;
    S.engineOffTimeout = 240;
    S.customParam[0] = S.customParam[1] = 0;
}

static void trim(char *s)
{
    char *p = s;
    while (*p == ' ' || *p == '\t') p++;
    memmove(s, p, strlen(p) + 1);
    size_t n = strlen(s);
    while (n && (s[n - 1] == '\n' || s[n - 1] == '\r' || s[n - 1] == ' ' || s[n - 1] == '\t')) s[--n] = 0;
}

/* splits a CSV line in place; returns the field count */
static int split(char *line, char **f, int max)
{
    int n = 0;
    char *p = line;
    while (n < max) {
        f[n++] = p;
        char *c = strchr(p, ',');
        if (!c) break;
        *c = 0;
        p = c + 1;
    }
    for (int i = 0; i < n; i++) trim(f[i]);
    return n;
}

static void load_trip(void)
{
    char path[1100], line[512];
    memset(&T, 0, sizeof T);
    T.bus = 2;
    path_of(path, sizeof path, "eobr_trip.csv");
    FILE *fp = fopen(path, "r");
    if (!fp) return;
    T.found = 1;
    while (fgets(line, sizeof line, fp)) {
        char *hash = strchr(line, '#');
        if (hash) *hash = 0;
        char *f[12];
        trim(line);
        if (!*line) continue;
        int n = split(line, f, 12);
        if (!strcmp(f[0], "start") && n >= 2) {
            int y, mo, d, h, mi, s;
            if (sscanf(f[1], "%d-%d-%d %d:%d:%d", &y, &mo, &d, &h, &mi, &s) == 6
                || sscanf(f[1], "%d-%d-%dT%d:%d:%d", &y, &mo, &d, &h, &mi, &s) == 6) {
                EOBRTIMESTAMP ts = { y, mo, d, h, mi, s };
                T.startAbs = 1;
                T.startAt = from_ts(&ts);
            } else {
                T.startRel = atof(f[1]);
            }
        } else if (!strcmp(f[0], "bus") && n >= 2) {
            T.bus = atoi(f[1]);
        } else if (!strcmp(f[0], "odometer") && n >= 2) {
            T.odometer = atof(f[1]);
        } else if (!strcmp(f[0], "point") && n >= 6 && T.nPoints < MAX_POINTS) {
            TripPoint *p = &T.points[T.nPoints++];
            p->t = atof(f[1]); p->engine = atoi(f[2]) != 0; p->speed = atof(f[3]);
            p->lat = atof(f[4]); p->lon = atof(f[5]);
            if (!p->engine || p->speed < 0) p->speed = 0;
            if (p->speed > 300) p->speed = 300;
        } else if (!strcmp(f[0], "diag") && n >= 8 && T.nDiags < MAX_DIAGS) {
            Diag *d = &T.diags[T.nDiags++];
            d->id = (uint32_t)strtoul(f[1], 0, 0); d->bus = atoi(f[2]); d->param = (uint32_t)strtoul(f[3], 0, 0);
            d->fmi = atoi(f[4]); d->count = atoi(f[5]); d->lamp = atoi(f[6]);
            d->first = atof(f[7]); d->last = n >= 9 ? atof(f[8]) : d->first;
        } else if (!strcmp(f[0], "device") && n >= 6 && T.nDevices < MAX_DEVICES) {
            JDevice *d = &T.devices[T.nDevices++];
            d->bus = atoi(f[1]);
            copy_str(d->make, f[2], sizeof d->make); copy_str(d->model, f[3], sizeof d->model);
            copy_str(d->serial, f[4], sizeof d->serial); d->source = atoi(f[5]);
        }
    }
    fclose(fp);
}

static void save_state(void)
{
    char path[1100], tmp[1110];
    path_of(path, sizeof path, "eobr_state.txt");
    snprintf(tmp, sizeof tmp, "%s.tmp", path);
    FILE *fp = fopen(tmp, "w");
    if (!fp) return;
    fprintf(fp, "# EOBR stand-in state (stubs/eobr/eobr_stub.c); delete this file to reset the device\n");
    fprintf(fp, "serial=%s\nunique_id=%s\npasskey=%s\n", S.serial, S.uniqueId, S.passkey);
    fprintf(fp, "rev_main=%s\nrev_usb=%s\nrev_record=%s\nrev_bootloader=%s\nrev_dlls=%s\n",
            S.revMain, S.revUsb, S.revRecord, S.revBoot, S.revDlls);
    fprintf(fp, "bus_type=%d\nsystem_mode=%d\ndata_rate=%u\nengine_off_timeout=%u\n",
            S.busType, S.systemMode, S.dataRate, S.engineOffTimeout);
    fprintf(fp, "odometer_offset=%u\nodometer_multiplier=%u\ndebug_flags=%u\n",
            S.customParam[0], S.customParam[1], S.debugFlags);
    fprintf(fp, "clock_offset=%lld\nreference=%lld\n", S.clockOffset, S.reference);
    fprintf(fp, "trip_start=%.3f\nsim_time=%.3f\nlast_record_time=%.3f\nnext_point=%d\nmanual=%d\n",
            S.tripStart, S.simTime, S.lastRecordTime, S.nextPoint, S.manual);
    fprintf(fp, "engine=%d\nspeed=%.3f\ntach=%.1f\nodometer=%.6f\nlat=%.7f\nlon=%.7f\nstatus=%u\n",
            S.engine, S.speed, S.tach, S.odometer, S.lat, S.lon, S.status);
    fprintf(fp, "next_record_id=%u\njbus_diag_cleared=%d\n", S.nextRecordId, S.diagCleared);
    for (int i = 0; i < S.nErrors; i++) fprintf(fp, "error=%d,%lld\n", S.errors[i].type, S.errors[i].when);
    fclose(fp);
    rename(tmp, path);
}

static int load_state(void)
{
    char path[1100], line[512];
    path_of(path, sizeof path, "eobr_state.txt");
    FILE *fp = fopen(path, "r");
    if (!fp) return 0;
    set_defaults();
    while (fgets(line, sizeof line, fp)) {
        char *eq = strchr(line, '=');
        if (line[0] == '#' || !eq) continue;
        *eq = 0;
        char *k = line, *v = eq + 1;
        trim(v);
        if (!strcmp(k, "serial")) copy_str(S.serial, v, STR_MAX);
        else if (!strcmp(k, "unique_id")) copy_str(S.uniqueId, v, STR_MAX);
        else if (!strcmp(k, "passkey")) copy_str(S.passkey, v, STR_MAX);
        else if (!strcmp(k, "rev_main")) copy_str(S.revMain, v, REV_MAX);
        else if (!strcmp(k, "rev_usb")) copy_str(S.revUsb, v, REV_MAX);
        else if (!strcmp(k, "rev_record")) copy_str(S.revRecord, v, REV_MAX);
        else if (!strcmp(k, "rev_bootloader")) copy_str(S.revBoot, v, REV_MAX);
        else if (!strcmp(k, "rev_dlls")) copy_str(S.revDlls, v, REV_MAX);
        else if (!strcmp(k, "bus_type")) S.busType = atoi(v);
        else if (!strcmp(k, "system_mode")) S.systemMode = atoi(v);
        else if (!strcmp(k, "data_rate")) S.dataRate = (uint32_t)strtoul(v, 0, 10);
        else if (!strcmp(k, "engine_off_timeout")) S.engineOffTimeout = (uint32_t)strtoul(v, 0, 10);
        else if (!strcmp(k, "odometer_offset")) S.customParam[0] = (uint32_t)strtoul(v, 0, 10);
        else if (!strcmp(k, "odometer_multiplier")) S.customParam[1] = (uint32_t)strtoul(v, 0, 10);
        else if (!strcmp(k, "debug_flags")) S.debugFlags = (uint32_t)strtoul(v, 0, 10);
        else if (!strcmp(k, "clock_offset")) S.clockOffset = atoll(v);
        else if (!strcmp(k, "reference")) S.reference = atoll(v);
        else if (!strcmp(k, "trip_start")) S.tripStart = atof(v);
        else if (!strcmp(k, "sim_time")) S.simTime = atof(v);
        else if (!strcmp(k, "last_record_time")) S.lastRecordTime = atof(v);
        else if (!strcmp(k, "next_point")) S.nextPoint = atoi(v);
        else if (!strcmp(k, "manual")) S.manual = atoi(v);
        else if (!strcmp(k, "engine")) S.engine = atoi(v);
        else if (!strcmp(k, "speed")) S.speed = atof(v);
        else if (!strcmp(k, "tach")) S.tach = atof(v);
        else if (!strcmp(k, "odometer")) S.odometer = atof(v);
        else if (!strcmp(k, "lat")) S.lat = atof(v);
        else if (!strcmp(k, "lon")) S.lon = atof(v);
        else if (!strcmp(k, "status")) S.status = (uint32_t)strtoul(v, 0, 10);
        else if (!strcmp(k, "next_record_id")) S.nextRecordId = (uint32_t)strtoul(v, 0, 10);
        else if (!strcmp(k, "jbus_diag_cleared")) S.diagCleared = atoi(v);
        else if (!strcmp(k, "error") && S.nErrors < MAX_ERRORS) {
            S.errors[S.nErrors].type = atoi(v);
            char *c = strchr(v, ',');
            S.errors[S.nErrors].when = c ? atoll(c + 1) : 0;
            S.nErrors++;
        }
    }
    fclose(fp);
    if (S.dataRate == 0) S.dataRate = 1;
    return 1;
}

static void load_history(void)
{
    char path[1100];
    struct stat st;
    path_of(path, sizeof path, "eobr_history.bin");
    if (stat(path, &st) != 0) { st.st_size = 0; st.st_mtim.tv_sec = st.st_mtim.tv_nsec = 0; }
    if (!strcmp(g_histDir, g_dir) && st.st_size == g_histSize
        && st.st_mtim.tv_sec == g_histMtime.tv_sec && st.st_mtim.tv_nsec == g_histMtime.tv_nsec)
        return;
    int n = (int)(st.st_size / sizeof(EOBR_DATA));
    if (n > g_capRec) {
        g_capRec = n + 1024;
        g_rec = realloc(g_rec, g_capRec * sizeof(EOBR_DATA));
    }
    g_nRec = 0;
    FILE *fp = fopen(path, "rb");
    if (fp) { g_nRec = (int)fread(g_rec, sizeof(EOBR_DATA), n, fp); fclose(fp); }
    copy_str(g_histDir, g_dir, sizeof g_histDir);
    g_histSize = st.st_size;
    g_histMtime = st.st_mtim;
}

static void remember_history_stat(void)
{
    char path[1100];
    struct stat st;
    path_of(path, sizeof path, "eobr_history.bin");
    if (stat(path, &st) == 0) { g_histSize = st.st_size; g_histMtime = st.st_mtim; }
}

static void write_history(int from)
{
    char path[1100];
    path_of(path, sizeof path, "eobr_history.bin");
    FILE *fp = fopen(path, from == 0 ? "wb" : "ab");
    if (!fp) return;
    fwrite(g_rec + from, sizeof(EOBR_DATA), g_nRec - from, fp);
    fclose(fp);
    remember_history_stat();
}

/* ---------- the vehicle ---------- */

static int on_vehicle_bus(void) { return S.busType == T.bus; }

static void fill_record(EOBR_DATA *r, uint32_t id, double sysTime)
{
    long long t = (long long)floor(sysTime);
    memset(r, 0, sizeof *r);
    r->recordID = id;
    to_ts(t + S.clockOffset, &r->timestamp);
    r->engineUseIndicator = S.engine ? 1 : 0;
    r->overallStatus = S.status;
    r->activeBusType = (uint8_t)S.busType;
    if (on_vehicle_bus()) {
        r->odometer.tachometer = (float)S.tach;
        r->odometer.totalTripDistance = (float)S.odometer;
        r->speedometer.speed = (float)S.speed;
        r->instFuelEconomy = S.speed > 0 ? 6.5f : 0.0f;
        r->avgFuelEconomy = 6.5f;
        r->totalFuelUsed = (float)(S.odometer / 6.5);
    } else {
        /* the recorder listens on a bus the vehicle does not use: no readings */
        r->odometer.tachometer = -1; r->odometer.totalTripDistance = -1; r->speedometer.speed = -1;
    }
    r->transmissionRangeSelected.firstChar = r->transmissionRangeSelected.secondChar = 0xFF;
    r->transmissionRangeAttained.firstChar = r->transmissionRangeAttained.secondChar = 0xFF;
    if (!(S.status & 0x8) && (S.lat != 0 || S.lon != 0)) {
        to_ts(t, &r->gpsPosition.gpsTimestamp);
        r->gpsPosition.latitude = fabs(S.lat);
        r->gpsPosition.northSouthInd = S.lat < 0 ? 'S' : 'N';
        r->gpsPosition.longitude = fabs(S.lon);
        r->gpsPosition.eastWestInd = S.lon < 0 ? 'W' : 'E';
        r->gpsPosition.posFixIndicator = '1';
    } else {
        r->gpsPosition.posFixIndicator = '0';
    }
    r->diagnosticData_dwAddress = (uint32_t)g_nRec * sizeof(EOBR_DATA);
}

static void append_record(double sysTime)
{
    if (g_nRec >= MAX_RECORDS) {
        /* memory full: the oldest quarter goes */
        int drop = MAX_RECORDS / 4;
        memmove(g_rec, g_rec + drop, (g_nRec - drop) * sizeof(EOBR_DATA));
        g_nRec -= drop;
        g_histSize = -1;   /* rewrite the whole file */
    }
    if (g_nRec >= g_capRec) {
        g_capRec = g_capRec ? g_capRec * 2 : 1024;
        g_rec = realloc(g_rec, g_capRec * sizeof(EOBR_DATA));
    }
    fill_record(&g_rec[g_nRec++], S.nextRecordId++, sysTime);
    S.lastRecordTime = sysTime;
    g_dirty = 1;
}

static void set_tach(void) { S.tach = S.engine ? IDLE_RPM + S.speed * 20.0 : 0.0; }

static void position_at(double sysTime)
{
    if (S.manual || T.nPoints == 0 || S.nextPoint <= 0) return;
    TripPoint *a = &T.points[S.nextPoint - 1];
    if (S.nextPoint >= T.nPoints) { S.lat = a->lat; S.lon = a->lon; return; }
    TripPoint *b = &T.points[S.nextPoint];
    double ta = S.tripStart + a->t, tb = S.tripStart + b->t;
    double f = tb > ta ? (sysTime - ta) / (tb - ta) : 1.0;
    if (f < 0) f = 0;
    if (f > 1) f = 1;
    S.lat = a->lat + (b->lat - a->lat) * f;
    S.lon = a->lon + (b->lon - a->lon) * f;
}

/* runs the vehicle from simTime to `until` (machine clock), appending history as it goes */
static void advance(double until)
{
    int guard = 0;
    while (S.simTime < until && guard++ < 10 * MAX_RECORDS) {
        double nextPt = (!S.manual && S.nextPoint < T.nPoints) ? S.tripStart + T.points[S.nextPoint].t : INFINITY;
        double nextRec = S.lastRecordTime + S.dataRate;
        double target = until;
        if (nextPt < target) target = nextPt;
        if (nextRec < target) target = nextRec;
        if (target < S.simTime) target = S.simTime;
        S.odometer += S.speed * (target - S.simTime) / 3600.0;
        S.simTime = target;
        position_at(target);
        g_dirty = 1;
        if (nextPt <= target) {
            TripPoint *p = &T.points[S.nextPoint++];
            S.engine = p->engine;
            S.speed = p->engine ? p->speed : 0;
            set_tach();
            S.lat = p->lat; S.lon = p->lon;
            append_record(target);
        } else if (nextRec <= target) {
            append_record(target);
        }
    }
}

/* opens the device state: called first in every entry point, under the lock */
static void begin(void)
{
    char path[1100];
    pthread_mutex_lock(&g_lock);
    find_dir();
    mkdir(g_dir, 0755);
    path_of(path, sizeof path, "eobr.lock");
    g_lockFd = open(path, O_RDWR | O_CREAT, 0644);
    if (g_lockFd >= 0) flock(g_lockFd, LOCK_EX);
    g_dirty = 0;
    load_trip();
    load_history();
    double now = now_sys();
    if (!load_state()) {
        /* a new device: it starts recording at the trip start */
        set_defaults();
        S.tripStart = !T.found ? now : T.startAbs ? (double)T.startAt : now + T.startRel;
        if (S.tripStart > now) S.tripStart = now;
        S.simTime = S.tripStart;
        S.odometer = T.odometer;
        if (T.nPoints > 0) { S.lat = T.points[0].lat; S.lon = T.points[0].lon; }
        g_nRec = 0;
        while (S.nextPoint < T.nPoints && T.points[S.nextPoint].t <= 0) {
            TripPoint *p = &T.points[S.nextPoint++];
            S.engine = p->engine; S.speed = p->engine ? p->speed : 0; S.lat = p->lat; S.lon = p->lon;
        }
        set_tach();
        append_record(S.tripStart);
        S.reference = (long long)floor(S.tripStart) + S.clockOffset;
        write_history(0);
        g_dirty = 1;
    }
    advance(now);
}

static int end(int rc)
{
    if (g_dirty) {
        save_state();
        char path[1100];
        struct stat st;
        path_of(path, sizeof path, "eobr_history.bin");
        off_t onDisk = stat(path, &st) == 0 ? st.st_size : 0;
        int from = g_histSize < 0 || onDisk > (off_t)(g_nRec * sizeof(EOBR_DATA)) ? 0 : (int)(onDisk / sizeof(EOBR_DATA));
        if (from < g_nRec || from == 0) write_history(from);
    }
    if (g_lockFd >= 0) { flock(g_lockFd, LOCK_UN); close(g_lockFd); g_lockFd = -1; }
    pthread_mutex_unlock(&g_lock);
    return rc;
}

#define NEED_OPEN() do { if (!g_open) return end(S_DEV_NOT_CONNECTED); } while (0)

static void log_error(int type)
{
    if (S.nErrors == MAX_ERRORS) {
        memmove(S.errors, S.errors + 1, (MAX_ERRORS - 1) * sizeof(ErrEntry));
        S.nErrors--;
    }
    S.errors[S.nErrors].type = type;
    S.errors[S.nErrors].when = device_now();
    S.nErrors++;
    g_dirty = 1;
}

static void device_name(char *out, size_t cap)
{
    if (S.uniqueId[0]) copy_str(out, S.uniqueId, cap);
    else snprintf(out, cap, "<No Id: %s>", S.serial);
}

/* index of the record in force at device time t, or -1 */
static int record_at(long long t)
{
    int lo = 0, hi = g_nRec - 1, found = -1;
    while (lo <= hi) {
        int mid = (lo + hi) / 2;
        if (rec_time(&g_rec[mid]) <= t) { found = mid; lo = mid + 1; } else hi = mid - 1;
    }
    return found;
}

static int record_by_id(uint32_t id)
{
    int lo = 0, hi = g_nRec - 1;
    while (lo <= hi) {
        int mid = (lo + hi) / 2;
        if (g_rec[mid].recordID == id) return mid;
        if (g_rec[mid].recordID < id) lo = mid + 1; else hi = mid - 1;
    }
    return -1;
}

static int motion_class(const EOBR_DATA *r)
{
    return (r->speedometer.speed > 0 ? 1 : 0) | (r->engineUseIndicator ? 2 : 0) | (r->overallStatus ? 4 : 0);
}

/* the first record after index i whose motion class differs from record i's, or -1 */
static int next_change(int i, long long after)
{
    int cls = motion_class(&g_rec[i]);
    for (int j = i + 1; j < g_nRec; j++)
        if (motion_class(&g_rec[j]) != cls && rec_time(&g_rec[j]) > after) return j;
    return -1;
}

/* ---------- discovery and link ---------- */

static int search(const uint16_t *passkey)
{
    char key[STR_MAX * 2];
    u16_to_str(passkey, key, sizeof key);
    begin();
    g_found = !key[0] || !strcmp(key, "All Devices") || !strcmp(key, S.passkey);
    return end(S_SUCCESS);
}

EXPORT int SearchEOBRDevices(const uint16_t *passkey) { return search(passkey); }
EXPORT int SearchBTDevice(const uint16_t *passkey) { return search(passkey); }
EXPORT int GetEOBRQuantity(void) { begin(); return end(g_found ? 1 : 0); }

EXPORT int GetUniqIdContentCS(int devNum, uint16_t *name)
{
    char n[256] = "";
    begin();
    if (g_found && devNum == 1) device_name(n, sizeof n);
    str_to_u16(n, name, 255);
    return end(S_SUCCESS);
}

EXPORT void GetDeviceName(int devNum, char *name)
{
    char n[256] = "";
    begin();
    if (g_found && devNum == 0) device_name(n, sizeof n);
    if (name) copy_str(name, n, 255);
    end(S_SUCCESS);
}

EXPORT int DeleteBtAddress(void) { begin(); return end(S_SUCCESS); }

EXPORT int OpenDevice(const uint16_t *name)
{
    char n[256], mine[256];
    u16_to_str(name, n, sizeof n);
    begin();
    device_name(mine, sizeof mine);
    if (strcmp(n, mine) != 0) return end(S_DEV_NOT_CONNECTED);
    g_open = 1;
    log_error(LOG_POWER_UP);
    return end(S_SUCCESS);
}

EXPORT int CloseDevice(void) { begin(); g_open = 0; return end(S_SUCCESS); }
EXPORT int PingDevice(void) { begin(); return end(g_open ? S_SUCCESS : S_DEV_NOT_CONNECTED); }

/* ---------- clocks ---------- */

EXPORT int GetClock(EOBRTIMESTAMP *ts)
{
    begin(); NEED_OPEN();
    to_ts(device_now(), ts);
    return end(S_SUCCESS);
}

EXPORT int SetClock(EOBRTIMESTAMP ts)
{
    begin(); NEED_OPEN();
    long long t = from_ts(&ts);
    if (t < 0) return end(S_INVALID_DATE_TIME);
    S.clockOffset = t - (long long)floor(now_sys());
    g_dirty = 1;
    return end(S_SUCCESS);
}

EXPORT int GetGpsClock(EOBRTIMESTAMP *ts)
{
    begin(); NEED_OPEN();
    to_ts((long long)floor(now_sys()), ts);
    return end(S_SUCCESS);
}

EXPORT int GetReferenceTimestamp(EOBRTIMESTAMP *ts)
{
    begin(); NEED_OPEN();
    to_ts(S.reference, ts);
    return end(S_SUCCESS);
}

/* ---------- data ---------- */

EXPORT int GetCurrentData(EOBR_DATA *data, int32_t resetReference)
{
    begin(); NEED_OPEN();
    double now = now_sys();
    if (resetReference) {
        append_record(now);
        *data = g_rec[g_nRec - 1];
        S.reference = rec_time(data);
    } else {
        fill_record(data, S.nextRecordId > 1 ? S.nextRecordId - 1 : 0, now);
    }
    return end(S_SUCCESS);
}

EXPORT int GetHistoricalDataTimestamp(EOBRTIMESTAMP ts, EOBR_DATA *data)
{
    begin(); NEED_OPEN();
    long long t = from_ts(&ts);
    if (t < 0) return end(S_INVALID_DATE_TIME);
    int i = t > device_now() ? -1 : record_at(t);
    if (i < 0) return end(S_NO_HIST_DATA);
    *data = g_rec[i];
    return end(S_SUCCESS);
}

EXPORT int GetHistoricalDataRecordID(uint32_t id, EOBR_DATA *data)
{
    begin(); NEED_OPEN();
    int i = record_by_id(id);
    if (i < 0) return end(S_NO_HIST_DATA);
    *data = g_rec[i];
    return end(S_SUCCESS);
}

EXPORT int GetNextVehicleMotionChangeTimestamp(EOBRTIMESTAMP ts, EOBR_DATA *data)
{
    begin(); NEED_OPEN();
    long long t = from_ts(&ts);
    if (t < 0) return end(S_INVALID_DATE_TIME);
    memset(data, 0, sizeof *data);
    if (g_nRec == 0) return end(S_SUCCESS);
    int i = record_at(t);
    int j = i < 0 ? (rec_time(&g_rec[0]) > t ? 0 : -1) : next_change(i, t);
    if (j >= 0) *data = g_rec[j];
    return end(S_SUCCESS);   /* a zeroed record: the end of the history */
}

EXPORT int GetNextVehicleMotionChangeRecordID(uint32_t id, EOBR_DATA *data)
{
    begin(); NEED_OPEN();
    int i = record_by_id(id);
    int j = i < 0 ? -1 : next_change(i, rec_time(&g_rec[i]) - 1);
    if (j < 0) return end(S_NO_HIST_DATA);
    *data = g_rec[j];
    return end(S_SUCCESS);
}

EXPORT int GetRecordIDGivenTimestamp(EOBRTIMESTAMP ts, uint32_t *id)
{
    begin(); NEED_OPEN();
    long long t = from_ts(&ts);
    if (t < 0) return end(S_INVALID_DATE_TIME);
    int i = t > device_now() ? -1 : record_at(t);
    if (i < 0) return end(S_NO_HIST_DATA);
    *id = g_rec[i].recordID;
    return end(S_SUCCESS);
}

EXPORT int GetRecordGivenBlockPageEntry(uint32_t block, uint8_t page, uint8_t upperOrLower, uint8_t entry, EOBR_DATA *data)
{
    begin(); NEED_OPEN();
    long long n = (long long)block * 1280 + page * 20 + upperOrLower * 10 + entry;
    memset(data, 0, sizeof *data);
    if (n < g_nRec) *data = g_rec[n];
    else data->diagnosticData_bReserved = 0xBF;   /* end of memory */
    return end(S_SUCCESS);
}

EXPORT int GetNextBadBlock(uint16_t *badBlock, uint16_t lastIndex)
{
    (void)lastIndex;
    begin(); NEED_OPEN();
    *badBlock = 0;
    return end(S_SUCCESS);
}

/* ---------- J-bus ---------- */

static int diag_count(void) { return S.diagCleared ? 0 : T.nDiags; }

EXPORT int GetNumOfActiveJbusDiagId(uint8_t *n)
{
    begin(); NEED_OPEN();
    *n = (uint8_t)diag_count();
    return end(S_SUCCESS);
}

EXPORT int GetActiveJbusDiagnosticIDByIndex(uint8_t index, uint32_t *id)
{
    begin(); NEED_OPEN();
    if (index >= diag_count()) { *id = 0; return end(S_NO_DATA); }
    *id = T.diags[index].id;
    return end(S_SUCCESS);
}

EXPORT int GetJbusDiagDataDiagID(uint32_t id, JBUS_DIAG_DATA *data)
{
    begin(); NEED_OPEN();
    for (int i = 0; id != 0 && i < diag_count(); i++) {
        Diag *d = &T.diags[i];
        if (d->id != id) continue;
        memset(data, 0, sizeof *data);
        data->diagID = d->id;
        to_ts((long long)floor(S.tripStart + d->first) + S.clockOffset, &data->timestampInitial);
        to_ts((long long)floor(S.tripStart + d->last) + S.clockOffset, &data->timestampCurrent);
        data->activeBusType = (uint8_t)d->bus;
        data->diagErrorParam = d->param;
        data->fmi = (uint8_t)d->fmi;
        data->occurrenceCount = (uint8_t)d->count;
        data->lampStatus = (uint16_t)d->lamp;
        return end(S_SUCCESS);
    }
    return end(S_NO_DATA);
}

EXPORT int GetNumOfDevicesOnJbus(uint8_t *n)
{
    begin(); NEED_OPEN();
    *n = (uint8_t)T.nDevices;
    return end(S_SUCCESS);
}

EXPORT int GetJbusDeviceInfo(uint8_t index, uint8_t *bus, uint16_t *make, uint16_t *model, uint16_t *serial, uint16_t *source)
{
    begin(); NEED_OPEN();
    if (index >= T.nDevices) return end(S_NO_DATA);
    JDevice *d = &T.devices[index];
    *bus = (uint8_t)d->bus;
    str_to_u16(d->make, make, 5);
    str_to_u16(d->model, model, 25);
    str_to_u16(d->serial, serial, 25);
    *source = (uint16_t)d->source;
    return end(S_SUCCESS);
}

/* ---------- settings ---------- */

#define GETTER(name, type, expr) EXPORT int name(type *v) { begin(); NEED_OPEN(); *v = (type)(expr); return end(S_SUCCESS); }
#define SETTER(name, type, field) EXPORT int name(type v) { begin(); NEED_OPEN(); field = v; g_dirty = 1; return end(S_SUCCESS); }

GETTER(GetBusType, int32_t, S.busType)
SETTER(ChangeBusType, int32_t, S.busType)
GETTER(ReadDataCollectionRate, uint32_t, S.dataRate)
GETTER(GetSystemMode, int32_t, S.systemMode)
SETTER(SetSystemMode, int32_t, S.systemMode)
GETTER(GetEngineOffCommsTimeoutDuration, uint32_t, S.engineOffTimeout)
SETTER(SetEngineOffCommsTimeoutDuration, uint32_t, S.engineOffTimeout)

EXPORT int ChangeDataRate(uint32_t seconds)
{
    begin(); NEED_OPEN();
    if (seconds == 0) return end(S_UNKNOWN_ERROR);
    S.dataRate = seconds;
    g_dirty = 1;
    return end(S_SUCCESS);
}

EXPORT int GetCustomParam(uint32_t *value, uint32_t index)
{
    begin(); NEED_OPEN();
    if (index > 1) return end(S_UNKNOWN_ERROR);
    *value = S.customParam[index];
    return end(S_SUCCESS);
}

EXPORT int SetCustomParam(uint32_t value, uint32_t index)
{
    begin(); NEED_OPEN();
    if (index > 1) return end(S_UNKNOWN_ERROR);
    S.customParam[index] = value;
    g_dirty = 1;
    return end(S_SUCCESS);
}

static int get_str(const char *s, uint16_t *out) { begin(); NEED_OPEN(); str_to_u16(s, out, STR_MAX); return end(S_SUCCESS); }
static int set_str(char *field, const uint16_t *in)
{
    char v[STR_MAX];
    u16_to_str(in, v, sizeof v);
    begin(); NEED_OPEN();
    copy_str(field, v, STR_MAX);
    g_dirty = 1;
    return end(S_SUCCESS);
}

EXPORT int GetSerialNo(uint16_t *out) { return get_str(S.serial, out); }
EXPORT int SetSerialNum(const uint16_t *in) { return set_str(S.serial, in); }
EXPORT int GetUniqueIdentifier(uint16_t *out) { return get_str(S.uniqueId, out); }
EXPORT int SetUniqueIdentifier(const uint16_t *in) { return set_str(S.uniqueId, in); }
EXPORT int GetCompanyPasskey(uint16_t *out) { return get_str(S.passkey, out); }
EXPORT int SetCompanyPasskey(const uint16_t *in) { return set_str(S.passkey, in); }

EXPORT int GetEOBRRevisions(uint16_t *main, uint16_t *usb, uint16_t *record, uint16_t *boot, uint16_t *dlls)
{
    begin(); NEED_OPEN();
    str_to_u16(S.revMain, main, REV_MAX);
    str_to_u16(S.revUsb, usb, REV_MAX);
    str_to_u16(S.revRecord, record, REV_MAX);
    str_to_u16(S.revBoot, boot, REV_MAX);
    str_to_u16(S.revDlls, dlls, REV_MAX);
    return end(S_SUCCESS);
}

/* type 0 writes the bootloader, 1 (application) and 2 (download only) the main firmware; the new
   revision is the first line of the image file (printable characters, at most 9) */
EXPORT int FirmwareUpgrade(const uint16_t *path, int32_t type)
{
    char p[1024], line[256], rev[REV_MAX];
    size_t n = 0;
    u16_to_str(path, p, sizeof p);
    begin(); NEED_OPEN();
    FILE *fp = fopen(p, "rb");
    if (!fp) return end(S_UNKNOWN_ERROR);
    if (!fgets(line, sizeof line, fp)) line[0] = 0;
    fclose(fp);
    for (char *c = line; *c && *c != '\n' && *c != '\r' && n < REV_MAX - 1; c++)
        if (*c > ' ' && *c < 127) rev[n++] = *c;
    rev[n] = 0;
    if (n == 0 || type < 0 || type > 2) return end(S_UNKNOWN_ERROR);
    copy_str(type == 0 ? S.revBoot : S.revMain, rev, REV_MAX);
    g_dirty = 1;
    return end(S_SUCCESS);
}

EXPORT int ClearAllRecordData(const uint16_t *password, uint32_t flags)
{
    char pw[STR_MAX * 2], expected[STR_MAX + 8];
    u16_to_str(password, pw, sizeof pw);
    begin(); NEED_OPEN();
    snprintf(expected, sizeof expected, "EOBR%s", S.serial);
    if (strcmp(pw, expected) != 0) return end(S_COMMS_BUSY);
    if (flags & 0x01) {
        /* history: record ids go on counting; a fresh record marks the new reference */
        g_nRec = 0;
        g_histSize = -1;
        append_record(now_sys());
        S.reference = rec_time(&g_rec[0]);
    }
    if (flags & 0x02) reset_configuration();
    if (flags & 0x04) S.nErrors = 0;
    if (flags & 0x08) S.diagCleared = 1;
    g_dirty = 1;
    return end(S_SUCCESS);
}

EXPORT int GetErrorLog(uint8_t index, uint8_t *errorType, EOBRTIMESTAMP *ts)
{
    begin(); NEED_OPEN();
    if (index >= S.nErrors) return end(S_NO_DATA);
    *errorType = (uint8_t)S.errors[index].type;
    to_ts(S.errors[index].when, ts);
    return end(S_SUCCESS);
}

/* the technician tool's dashboard's simulation commands (low word 0x0010); any other value is only stored */
EXPORT int SetDebugFlags(uint32_t flags)
{
    begin(); NEED_OPEN();
    double now = now_sys();
    if ((flags & 0x80000010u) == 0x80000010u) {
        uint32_t flag = flags & ~0x80000010u;
        S.status = flag ? (S.status | flag) : 0;
        append_record(now);
    } else if ((flags & 0xFFFFu) == 0x0010u) {
        S.manual = 1;
        switch (flags >> 16) {
        case 0x01: S.engine = !S.engine; if (!S.engine) S.speed = 0; set_tach(); append_record(now); break;
        case 0x02: if (S.engine) { S.speed += 1.0; if (S.speed > 300) S.speed = 300; set_tach(); } break;
        case 0x04: S.speed -= 1.0; if (S.speed < 0) S.speed = 0; set_tach(); break;
        case 0x08: S.tach = 0; break;
        case 0x10: S.odometer = 0; break;
        }
        if ((flags >> 16) & 0x06) {
            /* a start or stop of motion is a motion change */
            if (g_nRec == 0 || (g_rec[g_nRec - 1].speedometer.speed > 0) != (S.speed > 0)) append_record(now);
        }
    } else {
        S.debugFlags = flags;
    }
    g_dirty = 1;
    return end(S_SUCCESS);
}
