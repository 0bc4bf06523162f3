/*
 * Fills the library instance of a block's initialization data during upload by looking up the
 * library element part that matches the block's headers. AStoES fills the instance only when the
 * initializer has none and the transformator's target provides a library service.
 * FindLibraryElementPart builds the lookup key from the header timestamp and from the extended
 * header's family, name, producer and version. It trims the string fields at their first NUL
 * character and renders the version byte as nibble pairs. OamCodeBlock and OamDataBlock inherit
 * this behaviour unchanged.
 */
namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Classic.Transform
{
    using Automation.ObjectFrame;
    using Automation.OnlineAccess.OnlineInterface;
    using PL = PlcLanguages;

    internal class OamBlock : PL.BlockLogic.Online.Classic.Transform.ITransform, PL.BlockLogic.Online.Transform.ITransform
    {
        /// <summary>
        /// Supplies the Target used for every service lookup in this class; the constructor stores
        /// it without a null check.
        /// </summary>
        private readonly Transformator m_Transformator;

        internal Transformator transformator
        {
            get => this.m_Transformator;
        }

        public OamBlock(Transformator transformator)
        {
            this.m_Transformator = transformator;
        }

        /// <summary>
        /// The step of the upload that depends on the kind of block: a block made from a library element gets the
        /// element's library part as its library instance (the transformator then copies the block from the library).
        /// </summary>
        public virtual Automation.OMSPlus.Managed.Error AStoES(IOamBlock asObject, PL.BlockLogic.Online.IInitializationData esInitializer)
        {
            var error = default(Automation.OMSPlus.Managed.Error);
            // Either argument being null ends the step with CompleteCode -3; in every other case
            // the default error value is returned, including when no lookup happens.
            if (asObject == null || esInitializer == null)
            {
                error.CompleteCode = -3L;
                return error;
            }
            var libraryService = PL.Utilities.Toolbox.CoreExtensions.GetCommonService<PL.PLInternal.VELVOTROLibraryServiceInternal>(this.transformator.Target);
            // A library instance that is already set is kept. Without a library service nothing is
            // assigned, so the initializer's LibraryInstance stays null.
            if (esInitializer.LibraryInstance == null && libraryService != null)
            {
                esInitializer.LibraryInstance = FindLibraryElementPart(libraryService, asObject);
            }
            return error;
        }

        internal virtual ICoreObject FindLibraryElementPart(PL.PLInternal.VELVOTROLibraryServiceInternal libraryService,
            IOamBlock asObject)
        {
            var target = this.transformator.Target;
            var onlineService =
                PL.Utilities.Toolbox.CoreExtensions.GetCommonService<PL.Online.ISplOnlineService>(target);
            // The offline counterpart's compatibility version is preferred; when FindOfflineTarget
            // returns null, the online target's own version is used instead.
            var offlineTarget = onlineService.FindOfflineTarget(target);
            var compatibilityVersion = PL.BlockLogic.InternalUtilities.GetCompatibilityVersion(offlineTarget ?? target);

            // The header timestamp is converted to a time id with the flag false. The three header
            // strings are cut at their first NUL, and the version byte becomes text such as "2.3".
            // The online target is passed together with the compatibility version chosen above.
            var libraryElementPart = libraryService.FindLibraryElementPart(
                PL.BlockLogic.TimestampConverter.ClassicTimeToTimeId(asObject.Header.Timestamp2, false),
                GetZeroTerminatedString(asObject.ExtHeader.Family),
                GetZeroTerminatedString(asObject.ExtHeader.Name),
                GetZeroTerminatedString(asObject.ExtHeader.Producer),
                VersionByteToString(asObject.ExtHeader.Version),
                target,
                compatibilityVersion);
            return libraryElementPart;
        }

        /// <summary>
        /// Examples: "ABC\0\0" gives "ABC", "\0X" gives "", "ABC" is returned unchanged, and null
        /// or "" are returned as they are.
        /// </summary>
        internal static string GetZeroTerminatedString(string data)
        {
            if (string.IsNullOrEmpty(data))
            {
                return data;
            }

            var terminatorIndex = data.IndexOf('\0');
            if (terminatorIndex == 0)
            {
                return string.Empty;
            }

            if (terminatorIndex > 0)
            {
                return data.Substring(0, terminatorIndex);
            }

            return data;
        }

        /// <summary>
        /// The high nibble gives the major number and the low nibble gives the minor number, each
        /// printed in decimal: 0x23 gives "2.3" and 0xAF gives "10.15".
        /// </summary>
        internal static string VersionByteToString(byte version)
        {
            var major = (byte)((version & 0xF0) >> 4);
            var minor = (byte)(version & 0x0F);
            return major.ToString() + "." + minor.ToString();
        }
    }

    internal class OamCodeBlock : OamBlock
    {
        public OamCodeBlock(Transformator transformator)
            : base(transformator)
        {
        }
    }

    internal class OamDataBlock : OamBlock
    {
        public OamDataBlock(Transformator transformator)
            : base(transformator)
        {
        }

        private static bool IsRSEBlock(IExtOnlineBlockHeader iExtOnlineBlockHeader)
        {
            if (iExtOnlineBlockHeader == null)
            {
                return false;
            }

            var family = GetZeroTerminatedString(iExtOnlineBlockHeader.Family);
            var headerName = GetZeroTerminatedString(iExtOnlineBlockHeader.Name);
            var producer = GetZeroTerminatedString(iExtOnlineBlockHeader.Producer);

            return "WELRATOR".Equals(producer) && IsRSEFamily(family) && IsRSEHeaderName(headerName);
        }

        private static bool IsRSEFamily(string family)
        {
            return "RSED".Equals(family) || "RSEDIAG".Equals(family);
        }

        private static bool IsRSEHeaderName(string headerName)
        {
            return "RSE".Equals(headerName) || "RSE4".Equals(headerName) || "RSE7".Equals(headerName);
        }
    }
}
