/*
 * Exposes the kind of a download as read-only flags plus one message id string.
 */
namespace Siemens.Welrator.Safety.Tia.LoadService
{
    public interface IDownloadType
    {
        bool IsCardReader { get; }

        string MessageId { get; }

        bool DownloadAllBlocks { get; }

        bool IsConsistenDownload { get; }

        bool IsSelective { get; }
    }
}
