/*
 * Tests two helpers that need no database. TryConvertTo turns a boxed decimal, an ISO date string
 * and DBNull into nullable values. OldDeloSigHelper.GetSigInBase64 reads a signature file that
 * holds either PKCS7 text armour or raw DER bytes, and gives the Base64 body in both cases.
 */
using System;
using System.IO;
using EdExtensions;
using Xunit;

namespace BackEnd.Tests
{
    public class EdExtensionsTests
    {
        [Fact]
        public void TryConvertTo_GivesNullableValues()
        {
            Assert.Equal(42, ((object)42m).TryConvertTo<int?>());
            Assert.Equal(new DateTime(2024, 5, 6), "2024-05-06".TryConvertTo<DateTime?>());
            Assert.Null(DBNull.Value.TryConvertTo<int?>());
            Assert.Equal(7, EdTypeConverter.TryConvertToUnsafe<int?>(7L));
        }

        [Fact]
        public void OldDeloSigHelper_RemovesPkcs7HeadersAndLineBreaks()
        {
            var path = Path.GetTempFileName();
            // The text mixes \r\n and \n endings, so both kinds must be stripped for the two
            // Base64 lines to join into one.
            File.WriteAllText(path, "----- BEGIN PKCS7 SIGNED -----\r\nQUJD\nREVG\r\n----- END PKCS7 SIGNED -----\r\n");
            Assert.Equal("QUJDREVG", OldDeloSigHelper.GetSigInBase64(path));
        }

        [Fact]
        public void OldDeloSigHelper_EncodesBinarySignature()
        {
            var path = Path.GetTempFileName();
            var bytes = new byte[] { 0x30, 0x82, 0x01, 0xFF, 0x00 };
            File.WriteAllBytes(path, bytes);
            Assert.Equal(Convert.ToBase64String(bytes), OldDeloSigHelper.GetSigInBase64(path));
        }
    }
}
