namespace _CALBEZA_Software
{
    /// <summary>
    /// Reads big-endian values, as CAF and FLAC store them.
    /// </summary>
    public static class BinaryDataHelper
    {
        public static ushort GetUInt16(byte[] bytes, int offset) { return (ushort)GetUInt64(bytes, offset, 16); }

        public static uint GetUInt32(byte[] bytes, int offset) { return (uint)GetUInt64(bytes, offset, 32); }

        public static ulong GetUInt64(byte[] bytes, int offset) { return GetUInt64(bytes, offset, 64); }

        /// <summary>
        /// Reads bitCount bits that start bitOffset bits into bytes[byteOffset], counted from the
        /// byte's most significant bit.
        /// </summary>
        public static ulong GetUInt64(byte[] bytes, int byteOffset, int bitCount, int bitOffset = 0)
        {
            ulong value = 0;
            for (int bit = bitOffset; bit < bitOffset + bitCount; bit++)
            {
                value = (value << 1) | (((ulong)bytes[byteOffset + bit / 8] >> (7 - bit % 8)) & 1);
            }
            return value;
        }
    }
}
