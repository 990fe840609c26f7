/*
 * Keeps thumbnail files on disk, one per source image and thumbnail type, plus a temp folder for
 * scratch images. Create must run first: it sets the shared Instance, makes both folders and
 * clears old files, and every other member relies on the folders and handler it stores. The
 * injected handler does the sizing, decoding and writing, while this class decides paths and
 * freshness by comparing creation times. The thumbnail lookups lock the instance, and because
 * Monitor locks are reentrant, GetThumbnail and GetThumbnailFileName can call other locked
 * methods.
 */
using System;
using System.Drawing;
using System.IO;
using Android.Graphics;

namespace Brimeto.OBVANEX.Dialog.Common
{
    public class ThumbnailCache
    {
        private IThumbnailHandler _handler;

        private string _thumbnailFolder;


        private string _tempFolder;


        /// <summary>
        /// Null until Create runs; each Create call replaces it.
        /// </summary>
        public static ThumbnailCache Instance { get; private set; }

        private ThumbnailCache()
        {
        }

        public Size GetSize(ThumbnailType type)
        {
            return _handler.GetSize(type);
        }


        public static void Create(string baseFolder, string userFolder, IThumbnailHandler handler)
        {
            Instance = new ThumbnailCache
                {
                    _handler = handler
                };

            Instance.CreateFolders(baseFolder, userFolder);
            // False trims thumbnails only once they total 5 MB or more; the temp files are all
            // deleted.
            Instance.PurgeThumbnailFolder(false);
            Instance.PurgeTempFolder();
        }

        public string GetTempFileName(string prefix)
        {
            DateTime now = DateTime.Now;
            // The timestamp resolves to the second, so calls with the same prefix within one
            // second return the same path.
            string tempFile = Path.Combine(_tempFolder, string.Format("{0}-{1}.jpg", prefix, now.ToString("yyyyMMdd-HHmmss")));
            return tempFile;
        }

        public bool ThumbnailExists(ThumbnailType type, string imageFileName)
        {
            lock (this)
            {
                if (imageFileName == null)
                    return false;

                //Filename is the full filepath + filename
                var thumbnailFilename = GetFileName(type, imageFileName);
                if (!File.Exists(thumbnailFilename))
                    return false;

                // A thumbnail created before its source is stale: it is deleted and false is
                // returned, so callers regenerate it.
                if (File.GetCreationTime(thumbnailFilename) < File.GetCreationTime(imageFileName))
                {
                    //thumbnail is out of date
                    File.Delete(thumbnailFilename);                    
                    return false;
                }
                return true;
            }
        }

        public Bitmap CreateThumbnail(ThumbnailType type, Bitmap source, string imageFileName)
        {
            lock (this)
            {
                var thumbnailFilename = GetFileName(type, imageFileName);
                // Returns null if the source file is gone, even though a bitmap was passed in.
                if (!File.Exists(imageFileName))
                    return null;
                
                // Removes any old thumbnail first; File.Delete ignores a missing file.
                File.Delete(thumbnailFilename);
                return _handler.CreateThumbnail(type, source, thumbnailFilename);
            }
        }

        public Bitmap GetThumbnail(ThumbnailType type, string imageFileName)
        {
            lock (this)
            {
                if (imageFileName == null)
                    return null;

                var thumbnailFilename = GetFileName(type, imageFileName);
                // A fresh thumbnail is decoded from disk; a stale one was just deleted by this
                // check and is rebuilt below.
                if (ThumbnailExists(type, imageFileName))
                {
                    return _handler.FromFile(thumbnailFilename);
                }

                // Thumbnail no longer exists, so create it from the actual image.
                if (!File.Exists(imageFileName))
                    return null;


                // Create it.
                return _handler.CreateThumbnail(type, imageFileName, thumbnailFilename);
            }
        }


        public String GetThumbnailFileName(ThumbnailType type, String imageFileName)
        {
            lock (this)
            {
                // Only makes sure the file exists and is current; the bitmap is discarded, and the
                // path is returned even if the source image is missing.
                GetThumbnail(type, imageFileName);
                return GetFileName(type, imageFileName);
            }
        }

        private void CreateFolders(string baseFolder, string userFolder)
        {
            //Folder for the Thumbnails
            _thumbnailFolder = Path.Combine(userFolder, "Thumbnails");
            if (!Directory.Exists(_thumbnailFolder))
                Directory.CreateDirectory(_thumbnailFolder);

            //Folder for the Temp Files
            _tempFolder = Path.Combine(baseFolder, "Temp");
            if (!Directory.Exists(_tempFolder))
                Directory.CreateDirectory(_tempFolder);
        }

        public void PurgeThumbnailFolder(bool disposeAll)
        {
            var fileNames = Directory.GetFiles(_thumbnailFolder);

            //get total size, only purge if folder is getting large
            long totalSize = 0L;
            foreach (var fileName in fileNames)
            {
                var fileInfo = new FileInfo(fileName);
                totalSize += fileInfo.Length;
            }

            //don't bother purging unless cache size is significant (5 MB)
            if (totalSize < 5 * 1024 * 1024 && !disposeAll)
                return;

            var timeNow = DateTime.Now;
            foreach (var fileName in fileNames)
            {
                var fileInfo = new FileInfo(fileName);
                if (disposeAll)
                {
                    File.Delete(fileName);
                    continue;
                }

                // TimeSpan.Days counts whole days: a file last accessed 2 days 23 hours ago is
                // kept, one accessed 3 days ago is deleted.
                if (timeNow.Subtract(fileInfo.LastAccessTime).Days > 2)
                    File.Delete(fileName);
            }
        }

        private void PurgeTempFolder()
        {
            // Only top-level files are deleted; subfolders are left in place.
            var fileNames = Directory.GetFiles(_tempFolder);

            foreach (var fileName in fileNames)
            {
                File.Delete(fileName);
            }
        }

        private string GetFileName(ThumbnailType type, string sourceFileName)
        {
            var size = _handler.GetSize(type);
            var nameOnly = Path.GetFileNameWithoutExtension(sourceFileName);
            // Uses only the base name and the type's size, e.g. /a/IMG_1.jpg at 160x120 becomes
            // Thumbnails/IMG_1-160x120 plus the handler's extension.
            return Path.Combine(_thumbnailFolder, nameOnly + "-" + size.Width + "x" + size.Height + _handler.FileExtension);
        }
    }
}
