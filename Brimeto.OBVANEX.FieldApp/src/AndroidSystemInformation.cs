/*
 * Reports storage figures for the file system that holds the application data folder, and memory
 * figures taken from the Java runtime.
 */
#region Using Directives

using System;
using Java.IO;
using Brimeto.MGISSDK.Utilities;
using Android.OS;
using Brimeto.OBVANEX.FieldApp.Common;
using Environment = Android.OS.Environment;

#endregion

namespace Brimeto.OBVANEX.FieldApp
{
    public class AndroidSystemInformation : ISystemInformation
    {
        #region Constructor
        public AndroidSystemInformation()
        {
            // The folder is fixed at construction; later changes to DataFolder do not affect this
            // instance.
            _folder = new File(ApplicationController.DataFolder);
        }
        #endregion

        #region Properties
        public long FreeHardDiskSpace
        {
            get
            {
                // FreeSpace and TotalSpace are in bytes and describe the whole partition, not just
                // the folder's contents.
                return _folder.FreeSpace;
            }
        }

        public long HardDiskCapacity
        {
            get
            {
                return _folder.TotalSpace;
            }
        }

        public long FreeMemory
        {
            get
            {
                // Computed as the Java runtime's maximum heap size minus the native heap size
                // reported by Debug.
                return Java.Lang.Runtime.GetRuntime().MaxMemory() - Debug.NativeHeapSize;
            }
        }

        public long MemoryCapacity
        {
            get
            {
                return Java.Lang.Runtime.GetRuntime().MaxMemory();
            }
        }
        #endregion

        #region Private Variables

        private File _folder;

        #endregion
    }
}
