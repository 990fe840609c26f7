using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;

namespace Brimeto.OBVANEX.FieldApp.Common
{
    /// <summary>
    /// The sign-in and sync service's client. Signing in gives a session token that the other calls
    /// carry; files are addressed by a path under the service's store.
    /// </summary>
    public class ServiceClient
    {
        private static readonly HttpClient _http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        private readonly string _baseUrl;

        public ServiceClient(string baseUrl, string token)
        {
            _baseUrl = (baseUrl ?? string.Empty).TrimEnd('/') + "/";
            Token = token;
        }

        public string Token { get; private set; }

        /// <summary>
        /// Returns the account's user name; a refused sign-in throws ServiceException.
        /// </summary>
        public string SignIn(string user, string password)
        {
            string body = JsonSerializer.Serialize(new Dictionary<string, string> { { "user", user }, { "password", password } });
            var reply = ReadJson(Send(HttpMethod.Post, "signin", Encoding.UTF8.GetBytes(body)));
            Token = reply["token"];
            return reply["user"];
        }

        /// <summary>
        /// The user the session belongs to, or null when the service no longer knows the session.
        /// </summary>
        public string GetSessionUser()
        {
            try
            {
                return ReadJson(Send(HttpMethod.Get, "session", null))["user"];
            }
            catch (ServiceException ex) when (ex.StatusCode == HttpStatusCode.Unauthorized)
            {
                return null;
            }
        }

        public void SignOut()
        {
            Send(HttpMethod.Post, "signout", null);
            Token = null;
        }

        /// <summary>
        /// The stored file, or null when there is none.
        /// </summary>
        public byte[] Download(string path)
        {
            try
            {
                return Send(HttpMethod.Get, "files/" + path, null);
            }
            catch (ServiceException ex) when (ex.StatusCode == HttpStatusCode.NotFound)
            {
                return null;
            }
        }

        public void Upload(string path, byte[] data)
        {
            Send(HttpMethod.Put, "files/" + path, data);
        }

        public void Delete(string path)
        {
            Send(HttpMethod.Delete, "files/" + path, null);
        }

        /// <summary>
        /// Names in a stored folder; folder names end with '/'.
        /// </summary>
        public List<string> List(string path)
        {
            return JsonSerializer.Deserialize<List<string>>(Send(HttpMethod.Get, "list/" + path, null));
        }

        private byte[] Send(HttpMethod method, string relativeUrl, byte[] body)
        {
            var request = new HttpRequestMessage(method, _baseUrl + relativeUrl);
            if (!string.IsNullOrEmpty(Token))
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", Token);
            }
            if (body != null)
            {
                request.Content = new ByteArrayContent(body);
            }
            using (var response = _http.Send(request))
            {
                byte[] content = response.Content.ReadAsByteArrayAsync().Result;
                if (!response.IsSuccessStatusCode)
                {
                    throw new ServiceException(response.StatusCode, Encoding.UTF8.GetString(content));
                }
                return content;
            }
        }

        private static Dictionary<string, string> ReadJson(byte[] content)
        {
            return JsonSerializer.Deserialize<Dictionary<string, string>>(content);
        }
    }

    /// <summary>
    /// The service refused a request; the message is the service's reason.
    /// </summary>
    public class ServiceException : Exception
    {
        public ServiceException(HttpStatusCode statusCode, string message) : base(message)
        {
            StatusCode = statusCode;
        }

        public HttpStatusCode StatusCode { get; private set; }
    }
}
