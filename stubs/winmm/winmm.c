/*
 * Stand-in for the Windows winmm wave-in device calls that CommonTools.InicofigHelper makes:
 * waveInGetNumDevs and waveInGetDevCaps. A capture device cannot be had here, so the devices
 * are the names in the environment variable WAVEIN_DEVICES, separated by ';' (none when it is
 * unset). Mono loads it as libwinmm.so from beside CommonTools.dll.
 */
#include <stdlib.h>
#include <string.h>

#define MMSYSERR_NOERROR 0
#define MMSYSERR_BADDEVICEID 2

/* WAVEINCAPS as CommonTools marshals it under Mono: szPname holds 32 UTF-8 bytes. */
typedef struct
{
    short wMid;
    short wPid;
    int vDriverVersion;
    char szPname[32];
    int dwFormats;
    short wChannels;
    short wReserved1;
} WAVEINCAPS;

/* Finds the name at index; returns its length, or -1 past the end. */
static int deviceName(int index, const char **start)
{
    const char *devices = getenv("WAVEIN_DEVICES");
    int current = 0;
    while (devices != NULL && *devices != '\0')
    {
        const char *end = strchr(devices, ';');
        int length = end == NULL ? (int)strlen(devices) : (int)(end - devices);
        if (length > 0)
        {
            if (current++ == index)
            {
                *start = devices;
                return length;
            }
        }
        devices = end == NULL ? devices + length : end + 1;
    }
    return -1;
}

unsigned int waveInGetNumDevs(void)
{
    const char *start;
    unsigned int count = 0;
    while (deviceName((int)count, &start) >= 0)
    {
        count++;
    }
    return count;
}

int waveInGetDevCaps(int deviceId, WAVEINCAPS *caps, int size)
{
    const char *start;
    int length = deviceName(deviceId, &start);
    if (length < 0 || caps == NULL || size < (int)sizeof(WAVEINCAPS))
    {
        return MMSYSERR_BADDEVICEID;
    }
    memset(caps, 0, sizeof(WAVEINCAPS));
    if (length > (int)sizeof(caps->szPname) - 1)
    {
        length = sizeof(caps->szPname) - 1;
        while (length > 0 && ((unsigned char)start[length] & 0xC0) == 0x80)
        {
            length--;
        }
    }
    memcpy(caps->szPname, start, length);
    caps->wChannels = 2;
    return MMSYSERR_NOERROR;
}
