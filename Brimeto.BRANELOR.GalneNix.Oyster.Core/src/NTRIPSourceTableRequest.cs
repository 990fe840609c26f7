/*
 * Fetches an NTRIP caster's source table over a network connection and reports the outcome through
 * events. Start checks the URI, marks the request busy and queues the work on the thread pool.
 * There, Connect opens the connection and hooks its events, and SendRequest sends a plain GET.
 * Incoming bytes are buffered until the connection ends; OnEndOfConnection then rewinds and parses
 * them, and the first line picks the source table path or the error path. Entries are sorted by
 * distance and published before a completion code, and the busy flag is cleared so Start can run
 * again.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Core
{
	/// <summary>
	/// Outcome carried by RequestCompleted, paired with a message that is the status line, an
	/// exception message or a fixed text.
	/// </summary>
	public enum NTRIPRequestResponse
	{
		NoConnection,
		NoResponse,
		HTTPResponse,
		UnknownResponse,
		Success
	}

	public class NTRIPSourceTableRequest : IDisposable
	{
		public event CoralReef.ProtectedEventHandler<NTRIPRequestResponse, string> RequestCompleted;
		public event CoralReef.ProtectedEventHandler<HttpStatusCode> HTTPStatusReceived;
		public event CoralReef.ProtectedEventHandler<NTRIPSourceTable> SourceTableReceived;
		/// <summary>
		/// Busy flag: set while a request is queued or running, and reset on failure or at end of
		/// connection.
		/// </summary>
		EventWaitHandle _isStarted = new ManualResetEvent(false);
		CoralReef.Connections.NetworkConnection _connection;
		Uri _serverUri;
		/// <summary>
		/// Collects the received bytes for one request; it is created in Connect and read only once
		/// the connection ends.
		/// </summary>
		MemoryStream _memoryStream;
		double _latitudeRadians;
		double _longitudeRadians;
		/// <summary>
		/// Set only by the positional Start; when true, entries are built with the stored
		/// coordinates.
		/// </summary>
		bool _positionValid;

		public NTRIPSourceTableRequest()
			: base()
		{
		}

		public bool Start(Uri uri)
		{
			CoralReef.Log.Instance(this).TraceFormat("[NTRIPRequest] Start entered. uri: {0}", uri);
			// A zero timeout tests the flag without blocking; if it is set, another request is
			// still active and this call returns false.
			if(_isStarted.WaitOne(0, false))
				return false;

			_isStarted.Set();
			bool result = false;
			try
			{
				// A URI that yields no IP address is rejected and the flag cleared. Otherwise true
				// only means the work was queued, and the result arrives later through events.
				if(CoralReef.IPAddressHelper.FromUri(uri) != null)
				{
					_serverUri = uri;
					System.Threading.ThreadPool.QueueUserWorkItem
					(delegate
					{
						OnStartThread();
					});

					result = true;
				}
				else
					_isStarted.Reset();
			}
			catch(Exception e)
			{
				_isStarted.Reset();
				Brimeto.BRANELOR.GalneNix.CoralReef.Log.Instance(this).Error(e.Message, e);
			}
			return result;
		}

		/// <summary>
		/// Same as Start(Uri), but first stores the position in radians used when building each
		/// entry.
		/// </summary>
		public bool Start(Uri uri, double latitudeRadians, double longitudeRadians)
		{
			CoralReef.Log.Instance(this).TraceFormat("[NTRIPRequest] Start entered. uri: {0}, latRadians: {1}, longRadians: {2}", uri, latitudeRadians, longitudeRadians);
			if(_isStarted.WaitOne(0, false))
				return false;

			_isStarted.Set();
			_latitudeRadians = latitudeRadians;
			_longitudeRadians = longitudeRadians;
			_positionValid = true;
			bool result = false;
			try
			{
				if(CoralReef.IPAddressHelper.FromUri(uri) != null)
				{
					_serverUri = uri;
					System.Threading.ThreadPool.QueueUserWorkItem
					(delegate
					{
						OnStartThread();
					});

					result = true;
				}
				else
					_isStarted.Reset();
			}
			catch(Exception e)
			{
				_isStarted.Reset();
				Brimeto.BRANELOR.GalneNix.CoralReef.Log.Instance(this).Error(e.Message, e);
			}
			return result;
		}

		public void Dispose()
		{
			CoralReef.Log.Instance(this).Trace("[NTRIPRequest] Dispose entered.");
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		bool Connect()
		{
			CoralReef.Log.Instance(this).Trace("[NTRIPRequest] Connect entered.");
			_connection = null;
			try
			{
				CoralReef.Log.Instance(this).Debug("[NTRIPRequest] Started.");
				_connection = new CoralReef.Connections.NetworkConnection(_serverUri);
				_memoryStream = new MemoryStream();
				// Both handlers are attached before Open, so anything the connection raises after
				// opening reaches this object.
				_connection.DataBufferReceived += new CoralReef.ProtectedEventHandler<byte[]>(OnDataBufferReceived);
				_connection.EndOfConnection += new CoralReef.ProtectedEventHandler<bool>(OnEndOfConnection);
				// A failed open or any exception publishes NoResponse before returning false, so
				// callers get a RequestCompleted event even when no connection exists.
				if(_connection.Open())
					return true;
				CoralReef.ProtectedEventHandlerHelper.Publish(RequestCompleted, NTRIPRequestResponse.NoResponse, "Connection could not be opened");
			}
			catch(Exception e)
			{
				CoralReef.Log.Instance(this).Debug("[NTRIPRequest] Source Table Request Exception.");
				CoralReef.Log.Instance(this).Error(e.Message, e);
				CoralReef.ProtectedEventHandlerHelper.Publish(RequestCompleted, NTRIPRequestResponse.NoResponse, e.Message);
			}
			return false;
		}

		/// <summary>
		/// Runs on the pool thread; a failed connect or a thrown exception clears the busy flag so
		/// a later Start can proceed.
		/// </summary>
		void OnStartThread()
		{
			CoralReef.Log.Instance(this).TraceFormat("[NTRIPRequest] OnStartThread entered.");
			try
			{
				if(Connect())
					SendRequest();
				else
					_isStarted.Reset();
			}
			catch(Exception e)
			{
				_isStarted.Reset();
				CoralReef.Log.Instance(this).Error(e.Message, e);
			}
		}

		void Disconnect()
		{
			CoralReef.Log.Instance(this).Trace("[NTRIPRequest] Disconnect entered.");
			if(_connection != null)
			{
				// A newly built delegate still removes the one added in Connect, because delegates
				// compare equal by target and method.
				_connection.EndOfConnection -= new CoralReef.ProtectedEventHandler<bool>(OnEndOfConnection);
				_connection.DataBufferReceived -= new CoralReef.ProtectedEventHandler<byte[]>(OnDataBufferReceived);
				try
				{
					_connection.Close();
					_connection.Dispose();
				}
				catch(Exception e)
				{
					CoralReef.Log.Instance(this).Error(e.Message, e);
				}
				finally
				{
					_connection = null;
				}
				// The buffer is released here only when a connection existed; normally
				// OnEndOfConnection has already disposed it and set it to null.
				if(_memoryStream != null)
				{
					try
					{
						_memoryStream.Close();
						_memoryStream.Dispose();
					}
					catch(Exception e)
					{
						CoralReef.Log.Instance(this).Error(e.Message, e);
					}
					finally
					{
						_memoryStream = null;
					}
				}
			}
		}

		void ParseErrorResponse(string response)
		{
			CoralReef.Log.Instance(this).TraceFormat("[NTRIPRequest] ParseErrorResponse entered. Response: {0}", response);
			// Blank or whitespace-only text is reported as NoResponse with an empty message.
			if(string.IsNullOrEmpty(response.Trim().ToLower(CultureInfo.InvariantCulture)))
			{
				CoralReef.ProtectedEventHandlerHelper.Publish(RequestCompleted, NTRIPRequestResponse.NoResponse, "");
				return;
			}

			string[] items = response.Split(' ');
			if(!items[0].Trim().StartsWith("http/", StringComparison.InvariantCultureIgnoreCase))
			{
				CoralReef.ProtectedEventHandlerHelper.Publish(RequestCompleted, NTRIPRequestResponse.UnknownResponse, response);
				return;
			}
			// Defaults to 500. For example, "HTTP/1.1 401 Unauthorized" splits to "401" and
			// publishes 401, while a bare "HTTP/1.1" throws on items[1], is logged and publishes
			// 500.
			int statusValue = (int)HttpStatusCode.InternalServerError;
			try
			{
				statusValue = int.Parse(items[1].Trim(), CultureInfo.InvariantCulture);
			}
			catch(Exception e)
			{
				CoralReef.Log.Instance(this).Error(e.Message, e);
			}

			// The status code is published before RequestCompleted, so listeners see it before the
			// request is reported finished.
			CoralReef.ProtectedEventHandlerHelper.Publish(HTTPStatusReceived, (HttpStatusCode)statusValue);
			CoralReef.ProtectedEventHandlerHelper.Publish(RequestCompleted, NTRIPRequestResponse.HTTPResponse, response);
		}

		void SendRequest()
		{
			CoralReef.Log.Instance(this).Trace("[NTRIPRequest] SendRequest entered.");
			if(_connection == null)
				return;

			// Requesting the root path asks the caster for its table; the empty line ends the
			// header block.
			string request = "GET / HTTP/1.0\r\nUser-Agent: NTRIP Brimeto GNSS Status\r\nConnection: Keep-Alive\r\n\r\n";
			_connection.SendData(Encoding.ASCII.GetBytes(request));
		}

		void ParseSourceTable(StreamReader reader)
		{
			CoralReef.Log.Instance(this).Trace("[NTRIPRequest] ParseSourceTable entered.");
			List<NTRIPSourceTableEntry> entries = new System.Collections.Generic.List<NTRIPSourceTableEntry>();
			string line = null;
			string[] items = null;

			bool success = true;
			do
			{
				try
				{
					line = reader.ReadLine();
				}
				catch(Exception e)
				{
					// A read failure ends the loop, publishes NoConnection and blocks the success
					// events below.
					CoralReef.Log.Instance(this).DebugFormat("[NTRIPRequest] ParseSourceTable - Exception reading data.");
					CoralReef.ProtectedEventHandlerHelper.Publish(RequestCompleted, NTRIPRequestResponse.NoConnection, e.Message);
					line = null;
					success = false;
					CoralReef.Log.Instance(this).Error(e.Message, e);
				}
				if(line != null)
				{
					items = line.Split(';');
					// Only lines whose first semicolon field is STR, in any case, become entries;
					// other records are skipped, as are lines for which FromString returns null.
					string sourceTableEntry = items[0].Trim().ToLower(CultureInfo.InvariantCulture);
					switch(sourceTableEntry)
					{
						case "str":
							NTRIPSourceTableEntry entry = _positionValid ? NTRIPSourceTableEntry.FromString(items, _latitudeRadians, _longitudeRadians) : NTRIPSourceTableEntry.FromString(items);
							if(entry != null)
								entries.Add(entry);
							break;
					}
				}
			}
			while(line != null);
			if(success)
			{
				// Entries are sorted by ascending DistanceKM, and OrderBy is stable, so equal
				// distances keep their table order.
				CoralReef.ProtectedEventHandlerHelper.Publish(SourceTableReceived, new NTRIPSourceTable(entries.OrderBy(delegate(NTRIPSourceTableEntry entry)
				{
					return entry.DistanceKM;
				}).ToList()));
				CoralReef.ProtectedEventHandlerHelper.Publish(RequestCompleted, NTRIPRequestResponse.Success, "SOURCETABLE 200 OK");
			}
		}

		void ParseStreamData(StreamReader reader)
		{
			CoralReef.Log.Instance(this).Trace("[NTRIPRequest] ParseStreamData entered");
			string line = null;

			try
			{
				line = reader.ReadLine();
			}
			catch(Exception e)
			{
				CoralReef.Log.Instance(this).DebugFormat("[NTRIPRequest] ParseStreamData - Exception reading data.");
				CoralReef.ProtectedEventHandlerHelper.Publish(RequestCompleted, NTRIPRequestResponse.NoResponse, e.Message);
				CoralReef.Log.Instance(this).Error(e.Message, e);
				return;
			}

			// An empty buffer means the server closed without sending any line; this is reported
			// as UnknownResponse.
			if(line == null)
			{
				CoralReef.Log.Instance(this).DebugFormat("[NTRIPRequest] ParseStreamData - StreamReader returned null at reader.ReadLine()");
				CoralReef.ProtectedEventHandlerHelper.Publish(RequestCompleted, NTRIPRequestResponse.UnknownResponse, "No data returned in stream");
				return;
			}

			// The trimmed first line, compared case-insensitively, picks the path: SOURCETABLE or
			// LINKTABLE 200 OK leads to table parsing, and anything else, such as an HTTP status
			// line, goes to ParseErrorResponse.
			switch(line.Trim().ToLower(CultureInfo.InvariantCulture))
			{
				case "sourcetable 200 ok":
				case "linktable 200 ok":
					ParseSourceTable(reader);
					break;
				default:
					ParseErrorResponse(line);
					break;
			}
		}

		void OnDataBufferReceived(byte[] data)
		{
			CoralReef.Log.Instance(this).DebugFormat("[NTRIPRequest] Received {0} bytes", data.Length);
			if(CoralReef.Log.Instance(this).IsTraceEnabled)
				CoralReef.Log.Instance(this).TraceFormat("[NTRIPRequest] OnDataBufferReceived entered. Data: {0}", CoralReef.ByteArrayPrinter.PrettyPrint(data));

			// Bytes only accumulate here, and nothing is parsed until the connection ends.
			if(_memoryStream != null)
				_memoryStream.Write(data, 0, data.Length);
		}

		void OnEndOfConnection(bool unexpected)
		{
			CoralReef.Log.Instance(this).TraceFormat("[NTRIPRequest] OnEndOfConnection entered. unexpected: {0}", unexpected);

			if(unexpected)
				CoralReef.Log.Instance(this).DebugFormat("[NTRIPRequest] Unexpected End Of Connection reached");
			else
				CoralReef.Log.Instance(this).DebugFormat("[NTRIPRequest] End Of Connection reached");

			if(_memoryStream != null)
			{
				CoralReef.Log.Instance(this).DebugFormat("[NTRIPRequest] Parsing stream data...");
				// Writing left the position at the end, so the stream is rewound before the reader
				// sees it.
				_memoryStream.Seek(0, SeekOrigin.Begin);
				ParseStreamData(new StreamReader(_memoryStream));
				_memoryStream.Close();
				_memoryStream.Dispose();
				// With the buffer nulled, Disconnect does not dispose it a second time.
				_memoryStream = null;
				CoralReef.Log.Instance(this).DebugFormat("[NTRIPRequest] Parsing stream data...Completed");
			}

			CoralReef.Log.Instance(this).DebugFormat("[NTRIPRequest] Disconnected.");
			Disconnect();
			// The flag is cleared last, so a new Start can begin only after this connection is
			// torn down.
			_isStarted.Reset();
		}

		void Dispose(bool disposing)
		{
			CoralReef.Log.Instance(this).TraceFormat("[NTRIPRequest] Dispose entered. disposing: {0}", disposing);
			// Only explicit disposal releases the connection and the wait handle; with false
			// nothing happens.
			if(!disposing)
				return;

			Disconnect();

			if(_isStarted != null)
			{
				// The field is nulled so that a second Dispose skips the handle.
				_isStarted.Close();
				_isStarted = null;
			}
		}
	}
}
