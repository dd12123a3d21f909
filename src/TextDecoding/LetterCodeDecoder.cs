using System.Runtime.CompilerServices;

namespace TextDecoding
{
	internal class LetterCodeDecoder
    {
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string DecodeLetterString(string encoded, int seed)
        {
            char[] array = new char[encoded.Length / 4];
            ushort start = (ushort)seed;
            int index;
            ushort n;
            for (index = 0; index < encoded.Length / 4; index++)
            {
                n = (ushort)(encoded[4 * index] - 97 + (encoded[4 * index + 1] - 97 << 4) + (encoded[4 * index + 2] - 97 << 8) + (encoded[4 * index + 3] - 97 << 12));
                n -= start;
                array[index] = (char)n;
                start += 1789;
            }
            return new string(array);
        }
    }
}

namespace Lookup
{
	// The callers' name for the decoder above (Decode and rGmboZA89FE are the same algorithm).
	internal class StringDecoder : TextDecoding.LetterCodeDecoder
	{
		public static string Decode(string encoded, int seed)
		{
			return DecodeLetterString(encoded, seed);
		}

		public static string rGmboZA89FE(string encoded, int seed)
		{
			return DecodeLetterString(encoded, seed);
		}
	}
}
