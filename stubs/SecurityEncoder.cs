// Stand-in for the sign-in service's key encoder, a plain stand-in: it encodes the key as Base64
// of its UTF-8 bytes, so that the client ID that a target registers is not the key itself.
using System;
using System.Text;

namespace Sage.Security
{
    public static class StringEncoder
    {
        public static string EncodeKey(string key)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(key));
        }
    }
}
