/*
 * Checks SolteTia's enum converters and the Russian number-to-words extension using plain data. It
 * covers storage-term text parsed into a kind and a year count, captions and descriptions mapped
 * back to their values, and integers written out in words.
 */
using System.Linq;
using SolteTia.Enums;
using SolteTia.Extensions;
using Xunit;

namespace BackEnd.Tests
{
    public class ExtensionsTests
    {
        /// <summary>
        /// Text after the term is ignored ("15 лет ст. 3" gives 15), "ЛС" reads as 75 years, and
        /// 150 years comes back as 99.
        /// </summary>
        [Theory]
        [InlineData("постоянно", StoreAttributeKind.Permanent, 0)]
        [InlineData("ЛС", StoreAttributeKind.PersonalStorage, 75)]
        [InlineData("10 лет", StoreAttributeKind.EventuallyDestroy, 10)]
        [InlineData("15 лет ст. 3", StoreAttributeKind.Normal, 15)]
        [InlineData("150 лет", StoreAttributeKind.Normal, 99)]
        public void StoreAttributeKindConverter_ParsesStorageTerm(string text, StoreAttributeKind kind, int years)
        {
            Assert.True(StoreAttributeKindConverter.TryParse(text, out var parsedKind, out var parsedYears));
            Assert.Equal(kind, parsedKind);
            Assert.Equal(years, parsedYears);
        }

        [Fact]
        public void StoreAttributeKindConverter_TextWithoutTerm_IsNotParsed()
        {
            // A failed parse sets both outputs to null, not to default values.
            Assert.False(StoreAttributeKindConverter.TryParse("без срока", out var kind, out var years));
            Assert.Null(kind);
            Assert.Null(years);
        }

        [Fact]
        public void StoreAttributeKindConverter_EachCaptionParsesBackToItsKind()
        {
            foreach (var caption in StoreAttributeKindConverter.GetCaptions())
            {
                var kind = StoreAttributeKindConverter.GetByCaption(caption);
                // Captions of None are not parsed back; every other caption must round-trip
                // through TryParse to its own kind.
                if (kind == StoreAttributeKind.None) continue;
                StoreAttributeKindConverter.TryParse(caption, out var parsed, out _);
                Assert.Equal(kind, parsed);
            }
        }

        [Fact]
        public void SentPackageResultKindConverter_MapsDescriptionsBack()
        {
            Assert.Equal(3, SentPackageResultKindConverter.Descriptions.Distinct().Count());
            foreach (var pair in SentPackageResultKindConverter.Pairs)
                Assert.Equal(pair.Key, SentPackageResultKindConverter.ValueToKey(pair.Value.ToUpper()));
            Assert.False(SentPackageResultKindConverter.Pairs.ContainsKey(default(SentPackageResultKind)));
        }

        [Theory]
        [InlineData(12, "двенадцать")]
        [InlineData(305, "триста пять")]
        [InlineData(2021, "две тысячи двадцать один")]
        [InlineData(11000, "одиннадцать тысяч")]
        [InlineData(1001001, "один миллион одна тысяча один")]
        public void IntToRuString_WritesNumberInWords(int value, string words)
        {
            // Thousands take feminine forms: 2021 gives "две тысячи", and 1001001 gives "одна
            // тысяча".
            Assert.Equal(words, value.IntToRuString());
        }
    }
}
