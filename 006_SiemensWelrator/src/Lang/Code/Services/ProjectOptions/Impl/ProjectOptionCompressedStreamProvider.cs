using System.IO;
using System.IO.Compression;

using Siemens.Automation.Compression;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.Code.Services.ProjectOptions.Impl
{
  /// <summary>
  /// Provider for an compressed output/input stream for project options.
  /// </summary>
  internal class ProjectOptionCompressedStreamProvider : ProjectOptionStreamProvider
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="ProjectOptionCompressedStreamProvider"/> class.
    /// </summary>
    /// <param name="persistence">The core persistence.</param>
    public ProjectOptionCompressedStreamProvider(ICorePersistence persistence) : base(persistence) {}

    /// <summary>
    /// Creates an output/input stream.
    /// </summary>
    /// <returns>The result stream.</returns>
    public override Stream CreateOutStream()
    {
      // Compression wraps whatever the base provider opens, so the folder and file rules stay in
      // one place and this class only adds the zlib layer.
      Stream stream = base.CreateOutStream();
      // A null base stream means the file could not be created, so callers get null rather than a
      // wrapper around nothing.
      if (stream != null)
        return new ZlibDeflateStream(stream, CompressionMode.Compress, false);

      return null;
    }

    /// <summary>
    /// Creates an output/input stream.
    /// </summary>
    /// <returns>The result stream.</returns>
    public override Stream CreateInStream()
    {
      // Reading must use the same zlib format as writing, because a file written by
      // CreateOutStream is only readable through this decompressing wrapper.
      Stream stream = base.CreateInStream();
      // A missing or locked options file yields null, so callers must treat null as "no stored
      // options".
      if (stream != null)
        return new ZlibDeflateStream(stream, CompressionMode.Decompress, false);

      return null;
    }
  }
}
