using System;
using System.IO;
using System.Diagnostics;
using Brimeto.BRANELOR.GalneNix.CoralReef;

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
    private long _lastTimestamp;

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

      // Each block is a 2-byte big-endian length, then a 4-byte big-endian delay in milliseconds
      // since the previous block, then the data, as GNSSReplayConnection reads it. For example, 5
      // bytes take 2 + 4 + 5 = 11 bytes.
      var dataLength = BitConverter.GetBytes(ByteOrdering.Convert((ushort)data.Length, ByteOrderType.BigEndian));
      this.BaseStream.Write(dataLength, 0, dataLength.Length);

      var currentDataTimestamp = BitConverter.GetBytes(ByteOrdering.Convert((uint)(currentTimestamp - _lastTimestamp), ByteOrderType.BigEndian));
      _lastTimestamp = currentTimestamp;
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
