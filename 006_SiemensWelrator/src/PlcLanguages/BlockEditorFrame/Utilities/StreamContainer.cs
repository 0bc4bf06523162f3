using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Utilities
{
    /// <summary>
    /// Represents a container that disposes the enclosed streams on Dispose.
    /// </summary>
    public sealed class StreamContainer : IDisposable, IEnumerable<Stream>
    {
        private readonly IEnumerable<Stream> m_Streams;

        /// <summary>
        /// Initializes a new instance of the StreamContainer class for the specified streams.
        /// </summary>
        /// <param name="streams">The streams to enclose in the container.</param>
        public StreamContainer(IEnumerable<Stream> streams)
        {
            if (streams == null) throw new ArgumentNullException("streams");

            // Copied to an array so that a lazy sequence is run once and both enumeration and
            // Dispose see the same streams.
            m_Streams = streams.ToArray();
        }

        /// <summary>
        /// Disposes the enclosed streams.
        /// </summary>
        public void Dispose()
        {
            // A stream that throws on Dispose stops the loop, leaving the rest undisposed. Calling
            // Dispose again disposes every stream again.
            foreach (var stream in m_Streams)
            {
                stream.Dispose();
            }
        }

        /// <summary>
        /// Returns an enumerator that iterates through the enclosed streams.
        /// </summary>
        /// <returns>An enumerator for the enclosed streams.</returns>
        public IEnumerator<Stream> GetEnumerator()
        {
            return m_Streams.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
