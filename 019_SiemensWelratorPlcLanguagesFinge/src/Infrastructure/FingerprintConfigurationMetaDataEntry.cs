/*
 * Pairs a configuration stream with the file name it was opened from; it only holds the two values
 * and never opens, reads or disposes the stream.
 */
using System.IO;

namespace Siemens.Welrator.PlcLanguages.FingerprintService.Infrastructure
{
  internal struct FingerprintConfigurationMetaDataEntry
  {
    private readonly Stream dataStream;
    private readonly string streamFileName;

    public FingerprintConfigurationMetaDataEntry(Stream dataStream, string streamFileName)
    {
      this.dataStream = dataStream;
      this.streamFileName = streamFileName;
    }

    public Stream Stream
    {
      get
      {
        return this.dataStream;
      }
    }

    public string ConfigFileName
    {
      get
      {
        return this.streamFileName;
      }
    }
  }
}
