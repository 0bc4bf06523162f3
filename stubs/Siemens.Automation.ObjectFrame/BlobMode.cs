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
        // Members the PLC languages name that this copy lacked.
        public static readonly BlobMode AccessInside = new BlobMode();
        public static readonly BlobMode AsText = new BlobMode();
        public static readonly BlobMode CompleteReplacement = new BlobMode();
        public static readonly BlobMode FastestAccess = new BlobMode();
        public static readonly BlobMode LoadAll = new BlobMode();
        public static readonly BlobMode Normal = new BlobMode();
        public static readonly BlobMode OpenForRead = new BlobMode();
        public static readonly BlobMode Plain = new BlobMode();
        public static readonly BlobMode READ = new BlobMode();
        public static readonly BlobMode ReadBinary = new BlobMode();
        public static readonly BlobMode ReadMode = new BlobMode();
        public static readonly BlobMode ReadOnly = new BlobMode();
        public static readonly BlobMode ReadWrite = new BlobMode();
        public static readonly BlobMode Restricted = new BlobMode();
        public static readonly BlobMode Start = new BlobMode();
        public static readonly BlobMode UseSnapshot = new BlobMode();
        public static readonly BlobMode WRITE = new BlobMode();
        public static readonly BlobMode Write = new BlobMode();
        public static readonly BlobMode WriteOnly = new BlobMode();
    }
}
