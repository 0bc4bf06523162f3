/*
 * Contract for getting a signature extractor for file load commands.
 */
namespace Siemens.Welrator.Safety.Core.CommandTarget.FileLoad
{
    internal interface IFileLoadBlFactory
    {
        IFileLoadSignatureExtractor GetFileLoadSignatureExtractor();
    }
}
