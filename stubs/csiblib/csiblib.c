/*
 * Stand-in for csiblib, the maker's native coordinate-transform engine, which can't be had here.
 * 001's build compiles this file with the machine's cc into csiblib.so, the library that
 * Brimeto/Geodetic/CoordinateTransformer.cs loads. It keeps a copy of the CSIB (coordinate system
 * information block) it is given and transforms WGS84 <-> local as the identity on latitude,
 * longitude and height.
 *
 * The calls pass the CSIB without its length, so this stand-in reads a CSIB as a block whose first
 * 4 bytes hold its whole length (little-endian, the 4 bytes included). A length of 0 is an empty
 * CSIB: that is what the bytes after an empty .NET byte[] read as. Return codes: 0 success,
 * 1 malformed CSIB, 2 out of memory, 3 no CSIB loaded (zero handle).
 */
#include <stdlib.h>
#include <string.h>

typedef struct
{
    double latitude;
    double longitude;
    double height;
    double elevation;
    unsigned char height_is_valid;
    unsigned char elevation_is_valid;
} Geog;

typedef struct
{
    unsigned int length;
    unsigned char *csib;
} CsibData;

#define MAX_CSIB_LENGTH (16u * 1024u * 1024u)

short LoadCSIB(void **csib_data, const unsigned char *csib)
{
    unsigned int length = 0;
    CsibData *data;

    if (csib != NULL)
        length = csib[0] | (csib[1] << 8) | (csib[2] << 16) | ((unsigned int) csib[3] << 24);
    if ((length != 0 && length < 4) || length > MAX_CSIB_LENGTH)
        return 1;

    data = (CsibData *) calloc(1, sizeof(CsibData));
    if (data == NULL)
        return 2;
    if (length > 0)
    {
        data->csib = (unsigned char *) malloc(length);
        if (data->csib == NULL)
        {
            free(data);
            return 2;
        }
        memcpy(data->csib, csib, length);
    }
    data->length = length;
    *csib_data = data;
    return 0;
}

void UnloadCSIB(void **csib_data)
{
    CsibData *data = (CsibData *) *csib_data;
    if (data != NULL)
    {
        free(data->csib);
        free(data);
    }
    *csib_data = NULL;
}

static short Identity(const void *csib_data, const Geog *from, Geog *to)
{
    if (csib_data == NULL)
        return 3;
    to->latitude = from->latitude;
    to->longitude = from->longitude;
    to->height = from->height;
    to->elevation = from->elevation;
    to->height_is_valid = from->height_is_valid;
    to->elevation_is_valid = from->elevation_is_valid;
    return 0;
}

short WGS84ToLocal(void *csib_data, Geog *wgs84, Geog *local)
{
    return Identity(csib_data, wgs84, local);
}

short LocalToWGS84(void *csib_data, Geog *local, Geog *wgs84)
{
    return Identity(csib_data, local, wgs84);
}
