/*
 * Reads base-128 variable-length integers as used in the protobuf wire format, and maps
 * zigzag-coded values back to signed ints.
 */
using System;
using System.Text;


namespace PomeloProtobuf
{
    public class Decoder
    {
        public Decoder() { }
        //解码
        public static uint decodeUInt32(int offset, byte[] bytes, out int length)
        {
            uint n = 0;

            length = 0;
            // The low seven bits of each byte are added at rising powers of 128, and a byte below
            // 128 ends the number: 0xAC, 0x02 gives 44 + 2 * 128 = 300 with length 2.
            for (int i = offset; i < bytes.Length; i++)
            {
                length++;
                uint m = Convert.ToUInt32(bytes[i]);
                n = n + Convert.ToUInt32((m & 0x7f) * Math.Pow(2, (7 * (i - offset))));
                if (m < 128)
                {
                    break;
                }
            }

            return n;
        }

        public static uint decodeUInt32(byte[] bytes)
        {
            int length;
            return decodeUInt32(0, bytes, out length);
        }

        public static int decodeSInt32(byte[] bytes)
        {
            uint n = decodeUInt32(bytes);
            int sig = n % 2 == 1 ? -1 : 1;

            // Odd values are negative: 3 gives -(4 / 2) = -2, and 4 gives 2.
            int flag = Convert.ToInt32(((n % 2 + n) / 2) * sig);
            return flag;
        }
    }
}
