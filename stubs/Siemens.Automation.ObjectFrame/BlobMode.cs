// Stands in for the host framework's Siemens.Automation.ObjectFrame class BlobMode, as the PLC languages name it.
namespace Siemens.Automation.ObjectFrame
{
    public class BlobMode
    {
        /// <summary>The blob's bytes as they are stored.</summary>
        public static readonly BlobMode Read = new BlobMode();

        /// <summary>The blob's bytes as one plain block.</summary>
        public static readonly BlobMode Simple = new BlobMode();

        /// <summary>The name the certificate download reads the blob under; the same as <see cref="Read"/>.</summary>
        public static readonly BlobMode BlobModeRead = Read;

        /// <summary>The blob opened for reading.</summary>
        public static readonly BlobMode OpenForRead = Read;

        /// <summary>The blob's bytes as one plain block.</summary>
        public static readonly BlobMode Plain = Simple;

        /// <summary>The blob opened for writing.</summary>
        public static readonly BlobMode Write = new BlobMode();
    }
}
