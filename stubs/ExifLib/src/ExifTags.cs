// Stand-in for ExifLib (not served): the EXIF tags part 094 asks for; values are the EXIF tag numbers.
namespace ExifLib
{
    public enum ExifTags
    {
        GPSLatitude = 0x0002,
        GPSLongitude = 0x0004,
        GPSImgDirection = 0x0011,
        DateTimeOriginal = 0x9003,
        XPComment = 0x9C9C
    }
}
