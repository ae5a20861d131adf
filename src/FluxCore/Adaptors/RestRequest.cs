using System;
using System.Collections.Generic;
using System.Linq;

namespace FluxCore.Adaptors
{
    /// <summary>
    /// One request to a RestClient: a resource path relative to the client's base URL, a verb, query
    /// parameters and an optional body.
    /// </summary>
    public class RestRequest
    {
        private readonly List<KeyValuePair<string, string>> _query = new List<KeyValuePair<string, string>>();

        public RestRequest(string resource, Method method)
        {
            Resource = resource;
            Method = method;
        }

        public string Resource { get; private set; }
        public Method Method { get; private set; }
        public string Body { get; private set; }
        public string ContentType { get; private set; }

        public string PathAndQuery
        {
            get
            {
                string path = Resource.TrimStart('/');
                if (_query.Count == 0)
                {
                    return path;
                }

                return path + "?" + string.Join("&",
                    _query.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value ?? "")));
            }
        }

        /// <summary>
        /// For a RequestBody parameter the name is the content type and the value the body.
        /// </summary>
        public void AddParameter(string name, string value, ParameterType type)
        {
            if (type == ParameterType.RequestBody)
            {
                ContentType = name;
                Body = value;
            }
            else
            {
                AddQueryParameter(name, value);
            }
        }

        public void AddQueryParameter(string name, string value)
        {
            _query.Add(new KeyValuePair<string, string>(name, value));
        }
    }
}
