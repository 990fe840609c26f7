using System.Collections.Generic;
using System.IO;
using Android.App;
using Android.Content;
using Android.Database;
using Android.Net;
using Android.OS;
using Brimeto.OBVANEX.Dialog.Common;
using Java.IO;
using Application = Android.App.Application;

namespace Brimeto.OBVANEX.FieldApp
{
    /// <summary>
    /// The authority must match the host in ContentUri.
    /// </summary>
    [ContentProvider(new[] { "fieldinspector.contentprovider.image" })]
    internal class ImageContentProvider : ContentProvider
    {
        public static Android.Net.Uri ContentUri = Android.Net.Uri.Parse("content://fieldinspector.contentprovider.image/");

        // Holds the path of the file created by the latest OpenFile call. Each call overwrites it.
        public static string LastImageFilePath { get; private set; }

        Dictionary<string, string> _mimeTypes = new Dictionary<string, string>();

        public ImageContentProvider()
        {
            _mimeTypes.Add(".jpg", "image/jpeg");
            _mimeTypes.Add(".jpeg", "image/jpeg");
        }

        public override string GetType(Android.Net.Uri uri)
        {
            // The extension is taken from the whole URI string and matched case-sensitively, so
            // ".JPG" yields null.
            var extension = Path.GetExtension(uri.ToString());
            if (_mimeTypes.ContainsKey(extension))
                return _mimeTypes[extension];
            return null;
        }

        public override bool OnCreate()
        {
            return true;
        }

        // The uri and mode are ignored. Every call creates a new temp file and returns it
        // read-write so the caller can write the image into it.
        public override ParcelFileDescriptor OpenFile(Android.Net.Uri uri, string mode)
        {
            LastImageFilePath = ThumbnailCache.Instance.GetTempFileName("img");

            var file = new Java.IO.File(LastImageFilePath);
            // Opening with ReadWrite alone does not create a missing file, so the file is created
            // first.
            file.CreateNewFile();

            var pfd = ParcelFileDescriptor.Open(file, ParcelFileMode.ReadWrite);
            return pfd;
        }

        // Insert, Delete, Query and Update do nothing. Only OpenFile is served.
        public override Android.Net.Uri Insert(Android.Net.Uri uri, ContentValues values)
        {
            return null;
        }

        public override int Delete(Android.Net.Uri uri, string selection, string[] selectionArgs)
        {
            return 0;
        }

        public override ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            return null;
        }

        public override int Update(Android.Net.Uri uri, ContentValues values, string selection, string[] selectionArgs)
        {
            return 0;
        }
    }
}
