/*
 * Copies bytes between streams through one 32 KB buffer, either until the input ends or for a
 * given byte count.
 */
using System;
using System.IO;

namespace FENLEVIA.Karvonite
{
    internal static class StreamManager
    {
        private const int bufferSize = 32768;

        internal static void CopyStream(Stream input, Stream output)
        {
            int bytesWritten;
            byte[] writeBuffer = new byte[bufferSize];
            // Stops at the first read that returns 0 bytes, the end of the input; the output is
            // flushed once at the end.
            while ((bytesWritten = input.Read(writeBuffer, 0, bufferSize)) > 0)
            {
                output.Write(writeBuffer, 0, bytesWritten);
            }
            output.Flush();
        }

        internal static void CopyStream(Stream input, long bytes, Stream output)
        {
            byte[] writeBuffer = new byte[bufferSize];
            // A count of up to one buffer takes a single ReadBlock, which may return fewer bytes
            // if the input ends early.
            if(bytes <= bufferSize)
            {
                output.Write(writeBuffer, 0, ReadBlock(input, writeBuffer, Convert.ToInt32(bytes)));
                return;
            }
            long fragment = 0;
            // Whole blocks first, then the remainder: 70000 bytes gives 2 blocks of 32768, 65536
            // in all, and a last read of 4464.
            int numBlocks = Convert.ToInt32(Decimal.Truncate(bytes / ((decimal)bufferSize)));
            for(int i = 0;i < numBlocks;i++)
            {
                int read = ReadBlock(input, writeBuffer, bufferSize);
                fragment += read;
                output.Write(writeBuffer, 0 , read);
            }
            // The remainder is what is left after the bytes actually read, not after the block
            // count times the buffer size.
            fragment = ReadBlock(input, writeBuffer, Convert.ToInt32(bytes - fragment));
            output.Write(writeBuffer, 0, Convert.ToInt32(fragment));
        }

        /// <summary>
        /// A read may return fewer bytes than asked for; this reads on until count bytes are in the
        /// buffer or the input ends, and returns how many it read.
        /// </summary>
        private static int ReadBlock(Stream input, byte[] buffer, int count)
        {
            int read = 0;
            int last;
            while (read < count && (last = input.Read(buffer, read, count - read)) > 0)
            {
                read += last;
            }
            return read;
        }
    }
}
