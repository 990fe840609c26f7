using System;
using System.IO;
using System.Diagnostics;

namespace Brimeto.BRANELOR.GalneNix.Oyster.GNSS
{
  /// <summary>
  /// How to write GNSS replay files.
  /// </summary>
  public sealed class GNSSReplayFileWriter : IDisposable
  {
    /// <summary>
    /// Gets or sets the base stream.
    /// </summary>
    /// <value>The base stream.</value>
    public Stream BaseStream { get; private set; }

    /// <summary>
    /// Gets or sets the elapsed timer.
    /// </summary>
    /// <value>The elapsed timer.</value>
    private Stopwatch ElapsedTimer { get; set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="GNSSReplayFileWriter"/> class.
    /// </summary>
    /// <param name="path">The path.</param>
    public GNSSReplayFileWriter(String path)
    {
      // FileMode.Create truncates any existing file at this path, so each writer starts a fresh
      // replay.
      this.BaseStream = new FileStream(path, FileMode.Create, FileAccess.Write);
      this.ElapsedTimer = new Stopwatch();
      // Timestamps written by Write count milliseconds from this point, not wall-clock time.
      this.ElapsedTimer.Start();
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="GNSSReplayFileWriter"/> class.
    /// </summary>
    /// <param name="stream">The stream.</param>
    public GNSSReplayFileWriter(Stream stream)
    {
      // The writer owns this stream from now on: Dispose disposes it.
      this.BaseStream = stream;
      this.ElapsedTimer = new Stopwatch();
      this.ElapsedTimer.Start();
    }

    /// <summary>
    /// Writes the specified data.
    /// </summary>
    /// <param name="data">The data.</param>
    public void Write(byte[] data)
    {
      // The time is read before any bytes go out, so it marks when the block arrived. A null array
      // throws on data.Length before anything is written.
      long currentTimestamp = this.ElapsedTimer.ElapsedMilliseconds;

      // Each block is a 4-byte Int32 length, then an 8-byte Int64 elapsed time, then the data,
      // both numbers in machine byte order. For example, 5 bytes at 1500 ms take 4 + 8 + 5 = 17
      // bytes.
      var dataLength = BitConverter.GetBytes(data.Length);
      this.BaseStream.Write(dataLength, 0, dataLength.Length);

      var currentDataTimestamp = BitConverter.GetBytes(currentTimestamp);
      this.BaseStream.Write(currentDataTimestamp, 0, currentDataTimestamp.Length);

      this.BaseStream.Write(data, 0, data.Length);
      // Flushing after every block pushes it to the stream before Write returns.
      this.BaseStream.Flush();
    }

    /// <summary>
    /// Closes this instance.
    /// </summary>
    public void Close()
    {
      this.BaseStream.Close();
    }
		
    #region IDisposable
		
    /// <summary>
    /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
    /// </summary>
    public void Dispose()
    {
      this.Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Releases unmanaged and - optionally - managed resources.
    /// </summary>
    /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
    private void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (this.BaseStream != null)
        {
          this.BaseStream.Dispose();
          // Clearing the reference makes a second Dispose do nothing. Write after Dispose throws.
          this.BaseStream = null;
        }
      }
    }
		
    #endregion IDisposable
  }
}
