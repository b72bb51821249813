// Stand-in for UnityEngine.WWW and WWWForm: real HTTP requests (POST, urlencoded, or multipart when the form holds
// binary data). The request is made when the WWW is created, so a run stays the same every time; a
// coroutine that yields it goes on in the next frame.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
    public sealed class WWW
    {
        static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        byte[] m_Bytes = new byte[0];
        string m_Error;

        public WWW(string url, WWWForm form)
        {
            HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, url);
            request.Content = form.Content();
            try
            {
                using (HttpResponseMessage response = s_Client.Send(request))
                {
                    m_Bytes = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                    if (!response.IsSuccessStatusCode)
                    {
                        m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                m_Error = e.InnerException != null ? e.InnerException.Message : e.Message;
            }
        }

        public string error { get { return m_Error; } }
        public string text { get { return Encoding.UTF8.GetString(m_Bytes); } }

        // as a form encodes it: spaces as '+', the rest %XX (UTF-8)
        public static string EscapeURL(string s, Encoding e)
        {
            return WebUtility.UrlEncode(s);
        }
    }

    public sealed class WWWForm
    {
        List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();
        List<string> m_FileNames = new List<string>();
        List<byte[]> m_Files = new List<byte[]>();

        public void AddField(string fieldName, string value)
        {
            m_Fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty));
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString());
        }

        // sent as a file part named fieldName.dat, application/octet-stream
        public void AddBinaryData(string fieldName, byte[] contents)
        {
            m_FileNames.Add(fieldName);
            m_Files.Add(contents);
        }

        internal HttpContent Content()
        {
            if (m_Files.Count == 0)
            {
                return new FormUrlEncodedContent(m_Fields);
            }
            MultipartFormDataContent multipart = new MultipartFormDataContent();
            foreach (KeyValuePair<string, string> f in m_Fields)
            {
                multipart.Add(new StringContent(f.Value, Encoding.UTF8), f.Key);
            }
            for (int i = 0; i < m_Files.Count; i++)
            {
                ByteArrayContent file = new ByteArrayContent(m_Files[i]);
                file.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/octet-stream");
                multipart.Add(file, m_FileNames[i], m_FileNames[i] + ".dat");
            }
            return multipart;
        }
    }
}
