/* Stand-in for Windows' kernel32.dll: only GetTimeZoneInformation, which ScannerService.GetServerZone P/Invokes.
   Fills TIME_ZONE_INFORMATION from the machine's own time zone (TZ or /etc/localtime), its daylight changes found by
   scanning the current year; dates in Windows' yearly form (wYear 0, wDay the week of the month, 5 = last).
   scripts/start.sh builds it as the main site's bin/libkernel32.so, on the site's LD_LIBRARY_PATH, where Mono finds
   "kernel32" (not in bin/ alone: the site runs shadow copies of its assemblies, elsewhere). */
#define _DEFAULT_SOURCE
#include <stdint.h>
#include <string.h>
#include <time.h>

typedef struct { uint16_t wYear, wMonth, wDayOfWeek, wDay, wHour, wMinute, wSecond, wMilliseconds; } SYSTEMTIME;
typedef struct {
    int32_t Bias; uint16_t StandardName[32]; SYSTEMTIME StandardDate; int32_t StandardBias;
    uint16_t DaylightName[32]; SYSTEMTIME DaylightDate; int32_t DaylightBias;
} TIME_ZONE_INFORMATION;

static void name(uint16_t *to, const char *from)
{
    for (int i = 0; i < 31 && from[i]; i++)
        to[i] = (unsigned char)from[i];
}

/* the change at t, as the wall clock shows it just before (offset: the offset before) */
static void change(SYSTEMTIME *to, time_t t, long offset)
{
    struct tm d, week;
    t += offset;
    gmtime_r(&t, &d);
    week = d;
    week.tm_mday += 7;
    timegm(&week);
    to->wMonth = d.tm_mon + 1; to->wDayOfWeek = d.tm_wday; to->wHour = d.tm_hour; to->wMinute = d.tm_min;
    to->wDay = week.tm_mon != d.tm_mon ? 5 : (d.tm_mday + 6) / 7;
}

/* TIME_ZONE_ID_UNKNOWN (0, no daylight time), TIME_ZONE_ID_STANDARD (1) or TIME_ZONE_ID_DAYLIGHT (2) */
uint32_t GetTimeZoneInformation(TIME_ZONE_INFORMATION *tzi)
{
    time_t now = time(NULL), t, start;
    struct tm cur, std, dst, prev, tm = { 0 };
    tzset();
    localtime_r(&now, &cur);
    std = dst = cur;
    tm.tm_year = cur.tm_year; tm.tm_mday = 1;
    start = timegm(&tm);
    memset(tzi, 0, sizeof *tzi);
    for (t = start, localtime_r(&t, &prev); t < start + 366 * 86400; t += 3600) {
        localtime_r(&t, &tm);
        if (tm.tm_isdst != prev.tm_isdst) {
            for (t -= 3600; localtime_r(&t, &tm), tm.tm_isdst == prev.tm_isdst; t += 60)
                ;
            change(tm.tm_isdst ? &tzi->DaylightDate : &tzi->StandardDate, t, prev.tm_gmtoff);
        }
        if (tm.tm_isdst)
            dst = tm;
        else
            std = tm;
        prev = tm;
    }
    tzi->Bias = -std.tm_gmtoff / 60;
    tzi->DaylightBias = -(dst.tm_gmtoff - std.tm_gmtoff) / 60;
    name(tzi->StandardName, std.tm_zone);
    name(tzi->DaylightName, dst.tm_zone);
    return dst.tm_isdst ? (cur.tm_isdst ? 2 : 1) : 0;
}
