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

        /// <summary>The other modes the PLC languages open a blob in; here each reads (or, with write access, writes) its bytes.</summary>
        public static readonly BlobMode ReadOnly = new BlobMode();

        public static readonly BlobMode ReadBinary = new BlobMode();

        public static readonly BlobMode Restricted = new BlobMode();

        public static readonly BlobMode AccessInside = new BlobMode();

        /// <summary>Opens the blob for writing: its stream replaces the blob's data when it is closed.</summary>
        public static readonly BlobMode Write = new BlobMode();

        // Modes 009 and 011 open a blob in (CoreBlob.GetStream writes in WRITE and WriteOnly as in Write).
        public static readonly BlobMode AsText = new BlobMode();
        public static readonly BlobMode FastestAccess = new BlobMode();
        public static readonly BlobMode Normal = new BlobMode();
        public static readonly BlobMode READ = new BlobMode();
        public static readonly BlobMode ReadWrite = new BlobMode();
        public static readonly BlobMode Start = new BlobMode();
        public static readonly BlobMode UseSnapshot = new BlobMode();
        public static readonly BlobMode WRITE = new BlobMode();
        public static readonly BlobMode WriteOnly = new BlobMode();
        /// <summary>The blob opened for reading.</summary>
        public static readonly BlobMode OpenForRead = Read;
        /// <summary>The name the loader reads a blob under; the same as <see cref="Read"/>.</summary>
        public static readonly BlobMode ReadMode = Read;
        /// <summary>The blob's bytes as one plain block.</summary>
        public static readonly BlobMode Plain = Simple;
        /// <summary>The blob opened to replace its whole data (020's debug information), as <see cref="Write"/>.</summary>
        public static readonly BlobMode CompleteReplacement = Write;
        /// <summary>The blob's whole data read (020's debug information), as <see cref="Read"/>.</summary>
        public static readonly BlobMode LoadAll = Read;
        /// <summary>The blob read as text (064's storage transfer), as <see cref="AsText"/>.</summary>
        public static readonly BlobMode Text = AsText;
    }
}
