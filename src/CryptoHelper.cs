/*
 * Forces a byte array to an exact length so that key and signature components have a fixed width.
 */
using System.Collections.Generic;
using System.Linq;

namespace SHS.SAT.CommunicationFramework.FapiFramework.CommHiAnalyzerProvider
{
    internal static class CryptoHelper
    {
        public static IEnumerable<byte> ResizeArray(byte[] byteArray, int length)
        {
            // With length 32, a 31-byte input gets one 0x00 prepended and a 33-byte input loses
            // its first byte. An input of exactly 32 bytes is returned as the same array.
            var diff = byteArray.Length - length;

            if (diff == 0)
            {
                return byteArray;
            }

            if (diff > 0)
            {
                return byteArray.Skip(diff).Take(length);
            }

            return Enumerable.Repeat((byte)0x00, -diff).Concat(byteArray);
        }
    }
}
