/* Stands in for the phone's photo album (the player's native _saveConcept/_saveWallpaper): stores each JPG it is given in the folder photo_album under the working folder. */
#include <stdio.h>
#include <sys/stat.h>
#include <unistd.h>

static int save(const char *kind, const unsigned char *jpg)
{
    static int count;
    char path[64];
    size_t length = 2;
    FILE *file;
    /* Only the bytes arrive, so the JPG's length is found from its markers: segments up to the
       scan, then the scan's end marker. */
    if (jpg[0] != 0xFF || jpg[1] != 0xD8)
    {
        return 0;
    }
    while (jpg[length] == 0xFF && jpg[length + 1] != 0xDA)
    {
        length += 2 + (jpg[length + 2] << 8 | jpg[length + 3]);
    }
    while (jpg[length] != 0xFF || jpg[length + 1] != 0xD9)
    {
        length++;
    }
    length += 2;
    mkdir("photo_album", 0755);
    do
    {
        snprintf(path, sizeof path, "photo_album/%s_%d.jpg", kind, ++count);
    }
    while (access(path, F_OK) == 0);
    file = fopen(path, "wb");
    if (file == NULL)
    {
        return 0;
    }
    fwrite(jpg, 1, length, file);
    return fclose(file) == 0;
}

int _saveConcept(const unsigned char *jpg, int width, int height)
{
    return save("concept", jpg);
}

int _saveWallpaper(const unsigned char *jpg, int width, int height)
{
    return save("wallpaper", jpg);
}
