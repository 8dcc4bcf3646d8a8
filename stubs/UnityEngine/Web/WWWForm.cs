// Stand-in for Unity's UnityEngine.WWWForm: fields sent urlencoded, or multipart/form-data once a binary part is added.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;

namespace UnityEngine
{
    public class WWWForm
    {
        class Part
        {
            public string name, value, fileName, mimeType;
            public byte[] bytes;
        }

        readonly List<Part> parts = new List<Part>();

        public void AddField(string fieldName, string value)
        {
            parts.Add(new Part { name = fieldName, value = value ?? "" });
        }

        // Unity's defaults: "<field>.png"/image/png for PNG data, else "<field>.dat"/application/octet-stream.
        public void AddBinaryData(string fieldName, byte[] contents)
        {
            bool png = contents.Length > 8 && contents[0] == 0x89 && contents[1] == 0x50 && contents[2] == 0x4E && contents[3] == 0x47;
            // Only a field name and bytes are taken here; Unity's AddBinaryData also accepts an
            // optional file name and MIME type that replace these defaults.
            parts.Add(new Part { name = fieldName, bytes = contents, fileName = fieldName + (png ? ".png" : ".dat"), mimeType = png ? "image/png" : "application/octet-stream" });
        }

        internal HttpContent ToContent()
        {
            if (!parts.Exists(p => p.bytes != null))
            {
                return new FormUrlEncodedContent(parts.ConvertAll(p => new KeyValuePair<string, string>(p.name, p.value)));
            }
            string boundary = Guid.NewGuid().ToString("N");
            MultipartFormDataContent m = new MultipartFormDataContent(boundary);
            m.Headers.ContentType = MediaTypeHeaderValue.Parse("multipart/form-data; boundary=" + boundary);
            foreach (Part p in parts)
            {
                HttpContent c = p.bytes == null ? new StringContent(p.value) : new ByteArrayContent(p.bytes);
                c.Headers.ContentDisposition = new ContentDispositionHeaderValue("form-data") { Name = "\"" + p.name + "\"" };
                if (p.bytes != null)
                {
                    c.Headers.ContentDisposition.FileName = "\"" + p.fileName + "\"";
                    c.Headers.ContentType = new MediaTypeHeaderValue(p.mimeType);
                }
                m.Add(c);
            }
            return m;
        }
    }
}
