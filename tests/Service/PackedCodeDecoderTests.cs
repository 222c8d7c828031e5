using Codec;
using Xunit;

namespace CloudDrive.Tests.Service
{
    public class PackedCodeDecoderTests
    {
        [Fact]
        public void DecodesUnsignedAndSignedCodes()
        {
            var denied = PackedCodeDecoder.Decode(0x80070005);
            Assert.False(denied.IsPositive);
            Assert.Equal(PackedCodeDecoder.CodeCategory.Category7, denied.Category);
            Assert.Equal(5u, (uint)denied.Value);

            // Bit 29 is not part of the category.
            var other = PackedCodeDecoder.Decode(0x20010002);
            Assert.True(other.IsPositive);
            Assert.Equal(PackedCodeDecoder.CodeCategory.Category1, other.Category);

            var signed = PackedCodeDecoder.DecodeSigned(-1);
            Assert.False(signed.IsPositive);
            Assert.Equal(8191u, (uint)signed.Category);
            Assert.Equal(65535u, (uint)signed.Value);
        }
    }
}
