/*
 * Stand-in for the vendor's DUT DLL, which DUT calls through DllImport("DUT"): a simulated chip.
 * Off Windows the build makes libDUT.so beside MPTool.exe. Opening a chip ID gives a handle; the
 * chip's e-fuse lives in a file in the working folder named after its hex ID ("8822B.efuse"):
 * the WiFi map (1024 bytes), then the BT map (1024 bytes), then the driver's write mask, one byte
 * per 16-byte row of the WiFi map (64 bytes). The file is blank the first time: every byte FF,
 * so every word is writable. A read gives what is stored and a write stores, so a second run
 * reads what the first wrote. The BT solo chip (8761) is opened apart and takes handle 0.
 */
#include <stdint.h>
#include <stdio.h>

#define WIFI_SIZE 1024
#define BT_SIZE 1024
#define MASK_SIZE 64
#define FILE_SIZE (WIFI_SIZE + BT_SIZE + MASK_SIZE)
#define SLOTS 64 /* slot 0 is the BT solo chip */

static char files[SLOTS][32];
static int opened[SLOTS];

/* Names the slot's file and creates it blank when it is not there; 0 when it can't be used. */
static int openChip(int slot, unsigned chipId)
{
    FILE *f;
    long size;
    int i;

    snprintf(files[slot], sizeof files[slot], "%X.efuse", chipId);
    f = fopen(files[slot], "rb");
    if (f == NULL) {
        f = fopen(files[slot], "wb");
        if (f == NULL)
            return 0;
        for (i = 0; i < FILE_SIZE; i++)
            fputc(0xFF, f);
        return fclose(f) == 0 && (opened[slot] = 1);
    }
    fseek(f, 0, SEEK_END);
    size = ftell(f);
    fclose(f);
    return size == FILE_SIZE && (opened[slot] = 1);
}

/* The chip's file at the given place, or NULL for a handle that is not open or a place outside. */
static FILE *seekChip(void *handle, const char *mode, long place, long end)
{
    intptr_t slot = (intptr_t)handle;
    FILE *f;

    if (slot < 0 || slot >= SLOTS || !opened[slot] || place < 0 || place >= end)
        return NULL;
    f = fopen(files[slot], mode);
    if (f != NULL)
        fseek(f, place, SEEK_SET);
    return f;
}

void *OpenDUT(unsigned chipId, int icInterface)
{
    int slot;

    (void)icInterface;
    for (slot = 1; slot < SLOTS; slot++)
        if (!opened[slot])
            return openChip(slot, chipId) ? (void *)(intptr_t)slot : NULL;
    return NULL;
}

int CloseDUT(void *handle)
{
    intptr_t slot = (intptr_t)handle;

    if (slot < 1 || slot >= SLOTS || !opened[slot])
        return 0;
    opened[slot] = 0;
    return 1;
}

int OpenBTSoloDUT(void)
{
    return openChip(0, 0x8761);
}

int OpenBTSoloDUT_UART(unsigned port, unsigned baud)
{
    (void)port;
    (void)baud;
    return openChip(0, 0x8761);
}

int CloseBTSoloDUT(void)
{
    opened[0] = 0;
    return 1;
}

int ReadEfuseMap(void *handle, int bt, unsigned char *map, unsigned length)
{
    long start = bt ? WIFI_SIZE : 0, size = bt ? BT_SIZE : WIFI_SIZE;
    FILE *f = length <= size ? seekChip(handle, "rb", start, start + size) : NULL;
    size_t n;

    if (f == NULL)
        return 0;
    n = fread(map, 1, length, f);
    fclose(f);
    return n == length;
}

int WriteEfuseByte(void *handle, int bt, unsigned address, unsigned char value)
{
    long start = bt ? WIFI_SIZE : 0, size = bt ? BT_SIZE : WIFI_SIZE;
    FILE *f = seekChip(handle, "r+b", start + (long)address, start + size);

    if (f == NULL)
        return 0;
    fputc(value, f);
    return fclose(f) == 0;
}

/* The mask byte of one row; 0x100 (no mask: the row can't be written) when it can't be read. */
int GetMaskByIndex(void *handle, unsigned index)
{
    long start = WIFI_SIZE + BT_SIZE;
    FILE *f = seekChip(handle, "rb", start + (long)index, start + MASK_SIZE);
    int mask;

    if (f == NULL)
        return 0x100;
    mask = fgetc(f);
    fclose(f);
    return mask;
}
