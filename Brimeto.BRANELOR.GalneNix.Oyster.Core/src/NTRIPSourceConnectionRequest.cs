/*
 * Opens a TCP connection to an NTRIP caster, asks it for one mount point with an HTTP-style GET
 * that may carry Basic credentials, and judges the first reply line. Start resolves the address
 * and queues Connect then SendRequest on a thread-pool thread. Reply bytes collect in a memory
 * stream until a line break arrives. An "ICY 200 OK" line hands the live connection to
 * SourceConnectionReceived subscribers and drops it from this object; any other line becomes an
 * HTTP status or an unknown response. The _isStarted flag refuses overlapping starts and is reset
 * on failure or end of connection.
 */
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using Brimeto.BRANELOR.GalneNix.CoralReef;
using Brimeto.BRANELOR.GalneNix.CoralReef.Connections;
using Brimeto.BRANELOR.GalneNix.CoralReef.Streams;

namespace Brimeto.BRANELOR.GalneNix.Oyster.Core
{
    public class NTRIPSourceConnectionRequest : IDisposable
    {
        public event ProtectedEventHandler<NTRIPRequestResponse, String> RequestCompleted;
        public event ProtectedEventHandler<HttpStatusCode> HTTPStatusReceived;
        public event ProtectedEventHandler<IConnection> SourceConnectionReceived;

        #region Private vars
        private SocketStream _stream;
        private IStreamConnection _connection;
        /// <summary>
        /// Set while a request is in progress and reset by every failure path and by
        /// OnEndOfConnection, so Start can run again afterwards.
        /// </summary>
        private EventWaitHandle _isStarted = new ManualResetEvent(false);
        private MemoryStream _memoryStream;
        private string _host, _mountPoint, _username, _password;
        private IPAddress _ipAddress;
        /// <summary>
        /// Stays -1 until Start has resolved an address and copied the port from the URI.
        /// </summary>
        private int _port = -1;
        #endregion

        #region ClassLifeCycle Methods
        public NTRIPSourceConnectionRequest()
        {
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// True means only that the address resolved and the connection work was queued; the real
        /// outcome comes later through RequestCompleted. Returns false when a request is already
        /// active or when address resolution fails or throws.
        /// </summary>
        public bool Start(Uri uri, string mountPoint, string username, string password)
        {
            Log.Instance<NTRIPSourceConnectionRequest>(this).TraceFormat(
                "[NTRIPRequest] Start entered. uri: {0}, mountPoint: {1}, username: {2}",
                uri, mountPoint, username);

            // A zero timeout makes WaitOne a non-blocking check of the flag.
            if (_isStarted.WaitOne(0, false))
            {
                return false;
            }
            _isStarted.Set();

            _host = uri.Host;
            _mountPoint = mountPoint;
            _username = username;
            _password = password;

            bool result = false;
            try
            {
                _ipAddress = IPAddressHelper.FromUri(uri);
                if (_ipAddress != null)
                {
                    _port = uri.Port;
                    // Start returns before the socket is opened, because Connect and SendRequest
                    // run on the pool thread.
                    ThreadPool.QueueUserWorkItem((param) => OnStartThread());
                    result = true;
                }
                else
                {
                    // Resetting lets a later Start with a resolvable URI go ahead instead of being
                    // refused.
                    _isStarted.Reset();
                }
            }
            catch (Exception e)
            {
                _isStarted.Reset();
                Log.Instance<NTRIPSourceConnectionRequest>(this).Error(e.Message, e);
            }
            return result;
        }

        public void Dispose()
        {
            Log.Instance<NTRIPSourceConnectionRequest>(this).Trace("[NTRIPRequest] Dispose entered.");
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Handlers are attached before Open is called. On a false Open or an exception,
        /// RequestCompleted gets NoResponse with a reason and the method returns false.
        /// </summary>
        private bool Connect()
        {
            Log.Instance<NTRIPSourceConnectionRequest>(this).TraceFormat("[NTRIPRequest] Connect entered.");

            _connection = null;
            try
            {
                _stream = new SocketStream(_ipAddress, _port);
                _connection = new StreamConnection(_stream);
                // Each connection gets a new, empty buffer that OnDataBufferReceived appends reply
                // bytes to.
                _memoryStream = new MemoryStream();
                _connection.DataBufferReceived += OnDataBufferReceived;
                _connection.EndOfConnection += OnEndOfConnection;
                if (_connection.Open())
                    return true;
                RequestCompleted.Publish(NTRIPRequestResponse.NoResponse, "Connection could not be opened");
            }
            catch (Exception e)
            {
                Log.Instance<NTRIPSourceConnectionRequest>(this).Debug("[NTRIPRequest] Source Request Exception.");
                Log.Instance<NTRIPSourceConnectionRequest>(this).Error(e.Message, e);
                RequestCompleted.Publish(NTRIPRequestResponse.NoResponse, e.Message);
            }
            return false;
        }
        /// <summary>
        /// Catches everything so a failure on the pool thread is logged and clears the flag instead
        /// of escaping the work item.
        /// </summary>
        private void OnStartThread()
        {
            Log.Instance<NTRIPSourceConnectionRequest>(this).TraceFormat("[NTRIPRequest] OnStartThread entered.");

            try
            {
                if (Connect())
                {
                    SendRequest();
                }
                else
                {
                    _isStarted.Reset();
                }
            }
            catch (Exception e)
            {
                _isStarted.Reset();
                Log.Instance<NTRIPSourceConnectionRequest>(this).Error(e.Message, e);
            }
        }
        /// <summary>
        /// All cleanup sits inside the _connection check, so after a successful handoff has set
        /// _connection to null, the stream and buffer are left as they are.
        /// </summary>
        private void Disconnect()
        {
            Log.Instance<NTRIPSourceConnectionRequest>(this).Trace("[NTRIPRequest] Disconnect entered.");

            if (_connection != null)
            {
                _connection.EndOfConnection -= OnEndOfConnection;
                _connection.DataBufferReceived -= OnDataBufferReceived;
                // Each resource is closed in its own try, and its field is cleared in finally, so
                // one failing close does not keep the others open.
                try
                {
                    _connection.Close();
                    _connection.Dispose();
                }
                catch (Exception e)
                {
                    Log.Instance<NTRIPSourceConnectionRequest>(this).Error(e.Message, e);
                }
                finally
                {
                    _connection = null;
                }
                if (_stream != null)
                {
                    try
                    {
                        _stream.Close();
                    }
                    catch (Exception e)
                    {
                        Log.Instance<NTRIPSourceConnectionRequest>(this).Error(e.Message, e);
                    }
                    finally
                    {
                        _stream = null;
                    }
                }
                if (_memoryStream != null)
                {
                    try
                    {
                        _memoryStream.Close();
                        _memoryStream.Dispose();
                    }
                    catch (Exception e)
                    {
                        Log.Instance<NTRIPSourceConnectionRequest>(this).Error(e.Message, e);
                    }
                    finally
                    {
                        _memoryStream = null;
                    }
                }
            }
        }
        private void SendRequest()
        {
            Log.Instance<NTRIPSourceConnectionRequest>(this).Trace("[NTRIPRequest] SendRequest entered.");

            if (_connection == null)
            {
                return;
            }
            // With mount point "M" and host "h", the first line is "GET /M HTTP/1.1". Each header
            // ends in CRLF, and the empty line added below ends the header block.
            string request = "GET /" + _mountPoint + " HTTP/1.1\r\n" +
                    "Host: " + _host + "\r\n" +
                    "User-Agent: NTRIP Brimeto GNSS Status\r\n" +
                    "Accept: */*\r\n" +
                    "Connection: Keep-Alive\r\n";
            string authorization = null;
            // The header is added only when both username and password are non-empty. For "u" and
            // "p", the ASCII bytes of "u:p" are Base64-encoded.
            if (!String.IsNullOrEmpty(_username) && !String.IsNullOrEmpty(_password))
            {
                authorization = "Authorization: Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes(_username + ":" + _password));
                request += authorization + "\r\n";
            }
            request += "\r\n";

            // The encoded credentials are replaced by asterisks in the trace output.
            Log.Instance<NTRIPSourceConnectionRequest>(this)
                .TraceFormat("[NTRIPRequest] making server request with the following:\n{0}",
                    authorization == null ? request : request.Replace(authorization, "Authorization: Basic ***"));

            _connection.SendData(Encoding.ASCII.GetBytes(request));
        }
        /// <summary>
        /// An empty or whitespace reply gives NoResponse. Text containing "ERROR - Bad Password"
        /// gives 401. Otherwise the first space-separated token must start with "http/", or
        /// UnknownResponse is published. The second token becomes the status, so "HTTP/1.1 404 Not
        /// Found" gives 404.
        /// </summary>
        private void ParseErrorResponse(string response)
        {
            Log.Instance<NTRIPSourceConnectionRequest>(this).TraceFormat(
                "[NTRIPRequest] ParseErrorResponse entered. response: {0}", response);

            if (string.IsNullOrEmpty(response.Trim().ToLower(CultureInfo.InvariantCulture)))
            {
                RequestCompleted.Publish(NTRIPRequestResponse.NoResponse, "");
                return;
            }

            HttpStatusCode statusCode = HttpStatusCode.InternalServerError;
            if (!response.Contains("ERROR - Bad Password"))
            {
                var arr = response.Split(' ');
                if (!arr[0].Trim().ToLower().StartsWith("http/", StringComparison.Ordinal))
                {
                    RequestCompleted.Publish(NTRIPRequestResponse.UnknownResponse, response);
                    return;
                }
                try
                {
                    // A token that is not a number, or a missing second token such as in
                    // "HTTP/1.1", throws and falls back to 500.
                    statusCode = (HttpStatusCode)int.Parse(arr[1].Trim().ToLower(), CultureInfo.InvariantCulture);
                }
                catch (Exception e)
                {
                    statusCode = HttpStatusCode.InternalServerError;
                    Log.Instance<NTRIPSourceConnectionRequest>(this).Error(e.Message, e);
                }
            }
            else
            {
                statusCode = HttpStatusCode.Unauthorized;
            }
            // Both events fire for every reply that reaches this point, the status first.
            HTTPStatusReceived.Publish(statusCode);
            RequestCompleted.Publish(NTRIPRequestResponse.HTTPResponse, response);
        }
        /// <summary>
        /// Success needs the exact text "ICY 200 OK" after trimming and lowercasing, so "HTTP/1.1
        /// 200 OK" counts as a failure and goes to ParseErrorResponse.
        /// </summary>
        private bool ParseResponse(string line)
        {
            Log.Instance<NTRIPSourceConnectionRequest>(this).TraceFormat(
                "[NTRIPRequest] ParseResponse entered. response: {0}", line);

            bool result = false;
            switch (line.Trim().ToLower(CultureInfo.InvariantCulture))
            {
                case "icy 200 ok":
                    result = true;
                    break;
                default:
                    ParseErrorResponse(line);
                    break;
            }
            return result;
        }
        #endregion

        #region Event Handlers

        #region Publication Event Handlers
        private void OnDataBufferReceived(byte[] data)
        {
            if (Log.Instance<NTRIPSourceConnectionRequest>(this).IsTraceEnabled)
            {
                Log.Instance<NTRIPSourceConnectionRequest>(this).TraceFormat(
                    "[NTRIPRequest] OnDataBufferReceived entered. data: \n  {0}", ByteArrayPrinter.PrettyPrint(data));
            }

            if (_connection == null)
            {
                return;
            }
            if (_memoryStream == null)
            {
                return;
            }
            _memoryStream.Write(data, 0, data.Length);
            // Rewinding makes ReadLine start at the first byte of everything received so far, not
            // just this chunk.
            _memoryStream.Seek(0, SeekOrigin.Begin);
            StreamReader reader = new StreamReader(_memoryStream);
            string line = reader.ReadLine();
            // ReadLine also returns text when no line break has arrived yet, so the line is parsed
            // only once a line break is present in the bytes received so far.
            int length = (int)_memoryStream.Length;
            byte[] buffer = _memoryStream.GetBuffer();
            bool hasLineBreak = Array.IndexOf(buffer, (byte)'\n', 0, length) >= 0 ||
                Array.IndexOf(buffer, (byte)'\r', 0, length) >= 0;
            // Either CR or LF anywhere counts, so "ICY 200" followed by a chunk " OK\r\n" is
            // parsed when the second chunk arrives.
            if (!string.IsNullOrEmpty(line) && hasLineBreak)
            {
                if (ParseResponse(line))
                {
                    // Both handlers are removed before the handoff, so later data and close events
                    // no longer reach this object.
                    _connection.DataBufferReceived -= OnDataBufferReceived;
                    _connection.EndOfConnection -= OnEndOfConnection;
                    _connection.Rewind();
                    SourceConnectionReceived.Publish(_connection);
                    RequestCompleted.Publish(NTRIPRequestResponse.Success, "");
                    // Clearing the field keeps Disconnect and Dispose from closing the connection
                    // that subscribers now own.
                    _connection = null;
                }
                else
                {
                    // RequestCompleted has usually already fired from ParseErrorResponse, so
                    // subscribers see two completions for a refused request.
                    RequestCompleted.Publish(NTRIPRequestResponse.NoConnection, "Failed to open connection");
                }
            }
            else
            {
                // An empty or not yet complete first line gets here; the position moves back to
                // the end so the next chunk is appended rather than written over the data.
                _memoryStream.Seek(0, SeekOrigin.End);
            }
        }
        /// <summary>
        /// Releases this object's resources and clears the flag, so a dropped connection lets Start
        /// be called again.
        /// </summary>
        private void OnEndOfConnection(bool unexpected)
        {
            Log.Instance<NTRIPSourceConnectionRequest>(this).Trace("[NTRIPRequest] OnEndOfConnection entered.");

            Disconnect();
            _isStarted.Reset();
        }
        #endregion
        #endregion

        #region Protected and Private Dispose Methods
        private void Dispose(bool disposing)
        {
            Log.Instance<NTRIPSourceConnectionRequest>(this).TraceFormat(
                "[NTRIPRequest] Dispose entered. disposing: {0}", disposing);

            // Nothing is released on the finalizer path.
            if (!disposing)
            {
                return;
            }
            Disconnect();
            if (_isStarted != null)
            {
                // The flag is closed and set to null, so it cannot be used after disposal.
                _isStarted.Close();
                _isStarted = null;
            }
        }
        #endregion
    }
}
