/*
 * Wraps a byte array or an existing stream so that SharpZipLib can read entry content through
 * IStaticDataSource.GetSource.
 */
using System;
using ICSharpCode.SharpZipLib.Zip;
using System.IO;

namespace CommonTools
{
    public class StreamDataSource : IStaticDataSource
    {
        public byte[] Buffer { get; private set; }
        public Stream myStream { get; private set; }
        public StreamDataSource(byte[] buffer)
        {
            Buffer = buffer;
            MemoryStream ms = new MemoryStream(buffer);
            myStream = ms;
        }

        /// <summary>
        /// Buffer stays null here, because only the byte-array constructor sets it.
        /// </summary>
        public StreamDataSource(Stream stream)
        {
            myStream = stream;
        }

        /// <summary>
        /// Returns the same stream instance on every call, so its read position carries over
        /// between calls.
        /// </summary>
        public Stream GetSource()
        {
            return myStream;
        }
    }
}
