// Replacement for the BestHTTP client (used by WWWRequest): the response of a finished request.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace BestHTTP
{
    public class HTTPResponse
    {
        private List<byte[]> fragments;
        private Texture2D texture;

        internal HTTPResponse(int statusCode, string message, byte[] data, List<byte[]> fragments)
        {
            StatusCode = statusCode;
            Message = message ?? "";
            Data = data;
            this.fragments = fragments;
        }

        public int StatusCode { get; private set; }

        public string Message { get; private set; }

        /// <summary>2xx, or 304 Not Modified.</summary>
        public bool IsSuccess
        {
            get { return (StatusCode >= 200 && StatusCode < 300) || StatusCode == 304; }
        }

        /// <summary>The body; null when the request streamed it into fragments.</summary>
        public byte[] Data { get; private set; }

        public string DataAsText
        {
            get { return Data == null ? null : Encoding.UTF8.GetString(Data); }
        }

        /// <summary>A blank texture: sized from a PNG header when the body is a PNG, else 100x100 (no image decoding).</summary>
        public Texture2D DataAsTexture2D
        {
            get
            {
                if (texture == null && Data != null)
                {
                    int w = 100;
                    int h = 100;
                    if (Data.Length >= 24 && Data[0] == 0x89 && Data[1] == (byte)'P' && Data[2] == (byte)'N' && Data[3] == (byte)'G')
                    {
                        w = (Data[16] << 24) | (Data[17] << 16) | (Data[18] << 8) | Data[19];
                        h = (Data[20] << 24) | (Data[21] << 16) | (Data[22] << 8) | Data[23];
                    }
                    texture = new Texture2D(w, h);
                }
                return texture;
            }
        }

        /// <summary>The body fragments of a streaming request not taken yet (null when none); taking clears them.</summary>
        public List<byte[]> GetStreamedFragments()
        {
            List<byte[]> result = fragments;
            fragments = null;
            return result != null && result.Count > 0 ? result : null;
        }
    }
}
