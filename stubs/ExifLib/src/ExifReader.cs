// Stand-in for ExifLib (not served): reads a file's EXIF tags through the served MetadataExtractor.
using System;
using System.Collections.Generic;
using System.Linq;
using MetadataExtractor;
using MetadataExtractor.Formats.Exif;

namespace ExifLib
{
    public sealed class ExifReader : IDisposable
    {
        private readonly IReadOnlyList<Directory> _directories;

        /// <summary>Reads the file's metadata; a file without EXIF data throws.</summary>
        public ExifReader(string fileName)
        {
            _directories = ImageMetadataReader.ReadMetadata(fileName);
            // Throws a plain Exception here, where ExifLib throws its own ExifLibException.
            if (!_directories.OfType<ExifDirectoryBase>().Any() && !_directories.OfType<GpsDirectory>().Any())
                throw new Exception("Unable to locate EXIF content");
        }

        /// <summary>Gets a tag as DateTime, double, double[] (rationals) or string; false when absent or of another type.</summary>
        public bool GetTagValue<T>(ExifTags tag, out T result)
        {
            result = default(T);
            var id = (int)tag;
            var dirs = tag == ExifTags.GPSLatitude || tag == ExifTags.GPSLongitude || tag == ExifTags.GPSImgDirection
                ? _directories.OfType<GpsDirectory>().Cast<Directory>()
                : _directories.OfType<ExifDirectoryBase>().Where(d => !(d is GpsDirectory));
            var dir = dirs.FirstOrDefault(d => d.ContainsTag(id));
            if (dir == null) return false;
            object value;
            if (typeof(T) == typeof(DateTime))
            {
                if (!dir.TryGetDateTime(id, out DateTime time)) return false;
                value = time;
            }
            else if (typeof(T) == typeof(double[]))
            {
                var rationals = dir.GetObject(id) as Rational[];
                if (rationals == null) return false;
                value = rationals.Select(r => r.ToDouble()).ToArray();
            }
            else if (typeof(T) == typeof(double))
            {
                if (!dir.TryGetDouble(id, out double number)) return false;
                value = number;
            }
            else if (typeof(T) == typeof(string))
            {
                var text = dir.GetDescription(id);
                if (text == null) return false;
                value = text;
            }
            else return false;
            result = (T)value;
            return true;
        }

        /// <summary>
        /// Does nothing, since the constructor reads all the metadata at once, whereas ExifLib's
        /// reader keeps the file open until it is disposed.
        /// </summary>
        public void Dispose() { }
    }
}
