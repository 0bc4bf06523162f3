using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang;
using Siemens.Welrator.Lang.BlockLogic.GeneralDocumentUtilities;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;
using Siemens.Welrator.Lang.Documents.DOLInternal.TIA.DocumentService.Handles;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal;
using Siemens.Welrator.Lang.Load.ProgUnit.Online.PlcEntity.PlcContent;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.XmlUtilities;
using FeatureToggles=Siemens.Welrator.Lang.SharedServices.FeatureToggles;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.PlcContentInfo
{
    /// <summary>
    /// An abstract class containing common methods and properties used by different types of document creators
    /// Used for getting the <see cref="Document"/> documents based on the given <see cref="SplDocument"/> instance
    /// </summary>
    internal abstract class AbstractDocumentCreator
    {
        #region Fields

        // keys
        protected const string c_Key = "Key";
        /// <summary>
        /// These names must match the attribute and element names in the XML read back from the
        /// controller, or the read values come out null.
        /// </summary>
        protected const string c_Name = "Name";
        protected const string c_Unit = "Unit";
        protected const string c_Path = "Path";
        protected const string c_Fingerprints = "Fingerprints";

        #endregion


        #region Methods

        /// <summary>
        /// Creates a record from an offline project object. Each record that is created takes the
        /// current key and moves it on by one, so keys run in sequence across a batch.
        /// </summary>
        internal abstract Document CreateDocument(SplDocument document, ISplDocumentHandleService documentHandleService, IDocumentUtilities documentUtilities, ref uint key);

        /// <summary>
        /// Creates a record from controller XML. The key is taken as given and not moved on,
        /// because the caller owns the numbering here.
        /// </summary>
        internal abstract Document CreateDocument(XElement documentElement, uint key);

        /// <summary>
        /// A new provider is created on every get, so the fingerprints read by one call are not
        /// shared with another. The result is null if the factory's product is not an XElement
        /// provider.
        /// </summary>
        protected static VelvoTroEntityProvider<XElement> FingerprintProvider
        {
            // get provider for reading and writing the fingerprints
            get { return PlcFingerprintsProviderFactory.Instance.Create<XElement>(null, null) as VelvoTroEntityProvider<XElement>; }
        }

        /// <summary>
        /// To get fingerprint information(details) for given document
        /// </summary>
        /// <param name="documentHandleService"></param>
        /// <param name="document"></param>
        /// <returns></returns>
        protected static IEnumerable<IFingerprintInfo> GetFingerprintInfos(ISplDocumentHandleService documentHandleService,
            SplDocument document)
        {
            // get document
            ICoreObject documentCoreObject = documentHandleService.TryGetDocumentHandle(document.Id);

            // A document without a handle has no fingerprints. A handle is assumed to offer a
            // fingerprint container.
            if (documentCoreObject == null)
            {
                return Enumerable.Empty<IFingerprintInfo>();
            }

            IFingerprintContainer fingerprintContainer = documentCoreObject.GetService<IFingerprintContainer>();

            // compute fingerprints
            fingerprintContainer.ComputeFingerprints();

            // prepare fingerprints info list
            return
                (from fingerprint in fingerprintContainer.Fingerprints
                    select new FingerprintInfo()
                    {
                        // Fingerprints must be computed before this list is built, or it would
                        // hold stale or missing data. ToList evaluates the list right away, after
                        // that computation.
                        Id = fingerprint.Id.ToString(),
                        IsValid = fingerprint.IsValid,
                        IsEnabled = fingerprint.IsEnabled,
                        Data = fingerprint.RawData,
                        Fragments = (fingerprint as IFingerprintFragments)?.Fragments?.Select(fragment =>
                            new FingerprintFragment { Id = fragment.Key, RawData = fragment.Value }).ToList()
                    }).Cast<IFingerprintInfo>().ToList();
        }

        /// <summary>
        /// Decode Xml encode string
        /// </summary>
        /// <param name="value">string to be decoded</param>
        /// <returns>decoded value</returns>
        protected static string DecodeStringFromXml(string value)
        {
            // Reverses XML name encoding, so escaped characters come back as the original text. A
            // null value from a missing attribute is passed straight through.
            return XmlConvert.Instance.DecodeName(value);
        }

        /// <summary>
        /// Get the Fingerprint Infos from the (xContainer)XElement
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        protected static IEnumerable<IFingerprintInfo> GetFingerprintInfosFromXContainer(XElement element)
        {
            // get provider for reading the fingerprints
            VelvoTroEntityProvider<XElement> plcEntityProvider = FingerprintProvider;
            // Without a provider the result is null, not an empty list, so callers must handle
            // null.
            if (plcEntityProvider == null) { return null; }

            // read online content infos
            plcEntityProvider.ReadDestinationData(null, element);

            // The cast assumes the provider also implements IFingerprintInfoContainer. If it does
            // not, this line throws InvalidCastException.
            return ((IFingerprintInfoContainer)plcEntityProvider).FingerprintInfos;
        }

        #endregion
    }
}
