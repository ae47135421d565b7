using System.IO;
using System.IO.Compression;
using System.Text;

namespace CommonTools
{
    /// <summary>
    /// This class contains static methods which will take any stream, along with an encoding (if required)
    /// and compress it or decompress it.
    /// </summary>
    public static class ZipHelper
    {
        #region Compression

        /// <summary>
        /// Compresses a range of a byte array
        /// </summary>
        public static MemoryStream Compress(byte[] buffer, int offset, int length)
        {
            // The MemoryStream covers only the given range. The seek to 0 inside Compress goes to
            // the start of that range, not the start of the array.
            return Compress(new MemoryStream(buffer, offset, length));
        }

        public static MemoryStream Compress(string text, Encoding encoding)
        {
            byte[] buffer = encoding.GetBytes(text);
            return Compress(buffer, 0, buffer.Length);
        }

        /// <summary>
        /// Overloaded Compress Stream, which simply yields a new MemoryStream to write the compressed bytes to.
        /// </summary>
        public static MemoryStream Compress(Stream input)
        {
            MemoryStream output = new MemoryStream();

            // Set our start position to the beginning of the stream for reading.
            if (input.CanSeek)
                input.Seek(0, SeekOrigin.Begin);

            // Using our GZipStream, we copy the bytes from the source stream into our output stream 
            // which are then compressed by the algorithm.
            using (GZipStream gzipStream = new GZipStream(output, CompressionMode.Compress, true))
                input.CopyTo(gzipStream);


            // Ensure that the input stream is set back to its initial position.
            if (input.CanSeek)
                input.Seek(0, SeekOrigin.Begin);

            // Before we return our output stream to the function that called it, ensure that its
            // pointer is located at the beginning.
            output.Seek(0, SeekOrigin.Begin);

            return output;
        }

        #endregion

        #region Decompression

        /// <summary>
        /// Decompresses a range of a byte array into a new MemoryStream.
        /// 
        /// We return a MemoryStream because our Decompress Stream method only returns new MemoryStreams, not just Byte[].
        /// Returning a Byte[] would be wasteful in this regard.
        /// </summary>
        public static MemoryStream Decompress(byte[] buffer, int offset, int length)
        {
            return Decompress(new MemoryStream(buffer, offset, length));
        }

        public static MemoryStream Decompress(Stream input)
        {
            MemoryStream output = new MemoryStream();

            // Set our start position to the beginning of the stream for reading.
            if (input.CanSeek)
                input.Seek(0, SeekOrigin.Begin);

            // Using our GZipStream, we copy the bytes from the source stream into our output stream 
            // which are then decompressed by the algorithm.
            using (GZipStream gzipStream = new GZipStream(input, CompressionMode.Decompress, true))
                gzipStream.CopyTo(output);

            // Ensure that the input stream is set back to its initial position.
            if (input.CanSeek)
                input.Seek(0, SeekOrigin.Begin);

            // Before we return our output stream to the function that called it, ensure that its
            // pointer is located at the beginning.
            output.Seek(0, SeekOrigin.Begin);

            return output;
        }

        #endregion

        #region Conversion Methods

        /// <summary>
        /// Converts a MemoryStream to a string using the encoding provided.
        /// </summary>
        public static string ConvertMemoryStreamToString(MemoryStream ms, Encoding encoding)
        {
            // Set our position of the MemoryStream to the beginning to ensure we read exactly what we need.
            ms.Seek(0, SeekOrigin.Begin);

            // Convert our MemoryStream to a byte array and encode it to a string to be returned.
            // ToArray returns the whole content regardless of position.
            return encoding.GetString(ms.ToArray());
        }

        /// <summary>
        /// Write the stream to a Filename. To be used with decompressed streams only.
        /// </summary>
        public static void WriteToFile(Stream s, string filename)
        {
            // FileMode.Create overwrites an existing file. Copying starts from the stream's
            // current position.
            using (FileStream fs = new FileStream(filename, FileMode.Create))
            {
                s.CopyTo(fs);
            }

            if (s.CanSeek)
                s.Seek(0, SeekOrigin.Begin);
        }

        #endregion
    }
}
