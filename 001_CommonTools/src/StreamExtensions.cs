using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

namespace CommonTools
{
    public static class StreamExtensions
    {
        /// <summary>
        /// Write an array of bytes to the stream
        /// </summary>
        public static void Write(this Stream s, byte[] buffer)
        {
            s.Write(buffer, 0, buffer.Length);
        }

        /// <summary>
        /// Write a string to the stream
        /// </summary>
        /// <param name="s"></param>
        /// <param name="data"></param>
        /// <param name="encoding">System.Text.Encoding.Unicode</param>
        public static void Write(this Stream s, string data, System.Text.Encoding encoding)
        {
            Write(s, encoding.GetBytes(data));
        }

        /// <summary>
        /// Find the index of a needle in a stream
        /// </summary>
        public static int IndexOf(this Stream s, byte[] buffer)
        {
            byte[] needle = new byte[buffer.Length];
            // Reads a needle-sized window at every offset, so cost grows with stream length times
            // needle length. The stream must be seekable, and its position is left after the last
            // read.
            for (long i = 0; i <= s.Length - buffer.Length; i++)
            {
                s.Seek(i, SeekOrigin.Begin);
                s.Read(needle, 0, needle.Length);

                bool found = true;

                for (int j = 0; j < needle.Length; j++)
                {
                    if (needle[j] != buffer[j])
                    {
                        found = false;
                        break;
                    }
                }

                if (found) return (int)i;
            }

            return -1;
        }
    }
}
