/*
 * Base signature strategy; it finds its core object and time stamps through the service provider.
 * When the predicate accepts the current mode, a signature is taken first from an
 * ExternalSignature expando attribute, parsed as a long. Otherwise it comes from the computed
 * fingerprint, trimmed to 8 bytes. Whenever that lookup yields null, the signature is built from
 * the block's time stamps. Mode comes from the shared utility, or Unknown when no core object is
 * found. Subclasses reuse the time stamp helpers and the stored predicate.
 */
using System;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.DOL.Services.MemoryLayoutSignature;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Fingerprints;

namespace Siemens.Welrator.Lang.BlockInterface.Core.BL
{
    class MemoryLayoutSignatureStrategy
    {
        protected readonly IServiceProvider m_ServiceProvider;
        protected readonly Predicate<MemoryLayoutSignatureMode> m_IsSignatureEnabledMode;

        public MemoryLayoutSignatureStrategy(
            IServiceProvider serviceProvider, 
            Predicate<MemoryLayoutSignatureMode> isSignatureEnabledPredicate)
        {
            if (serviceProvider == null)
            {
                throw new ArgumentNullException(nameof(serviceProvider));
            }
            
            m_ServiceProvider = serviceProvider;
            m_IsSignatureEnabledMode = isSignatureEnabledPredicate;
        }

        /// <summary>
        /// A null from the fingerprint lookup falls back to a signature built from the matching
        /// time stamp.
        /// </summary>
        public virtual IMemoryLayoutSignatureDescription CallerSignature => GetSignatureDescription(FingerprintId.CallerMemoryLayout) ?? GetCallerSignatureFromTimeStamp();
        public virtual IMemoryLayoutSignatureDescription StructureSignature => GetSignatureDescription(FingerprintId.StructureMemoryLayout) ?? GetStructureSignatureFromTimeStamp();

        public virtual MemoryLayoutSignatureMode Mode
        {
            get
            {
                var coreObject = GetCoreObject();
                if (coreObject != null)
                {
                    return MemoryLayoutSignatureServiceUtil.Instance.GetSignatureMode(coreObject);
                }
                return MemoryLayoutSignatureMode.Unknown;
            }
        }

        protected IMemoryLayoutSignatureDescription GetStructureSignatureFromTimeStamp()
        {
            var structureModified = GetIECPLTimeStamps().StructureModified;
            return MemoryLayoutSignatureServiceUtil.Instance.GetSignatureDescriptionFromTimeStamp(structureModified);
        }

        protected IMemoryLayoutSignatureDescription GetCallerSignatureFromTimeStamp()
        {
            var parameterModified = GetIECPLTimeStamps().ParameterModified;
            return MemoryLayoutSignatureServiceUtil.Instance.GetSignatureDescriptionFromTimeStamp(parameterModified);
        }
        
        private IMemoryLayoutSignatureDescription GetSignatureDescription(FingerprintId fingerprintId)
        {            
            // Mode is virtual, so a subclass's overridden mode is what the predicate checks here.
            if(m_IsSignatureEnabledMode(this.Mode))
            {
                var coreObject  = GetCoreObject();

                // Only the two memory-layout fingerprint ids are handled; any other id returns
                // null, and the caller falls back to a time stamp.
                if(fingerprintId != FingerprintId.CallerMemoryLayout && fingerprintId != FingerprintId.StructureMemoryLayout)
                {
                    return null;
                }

                var expandoAttributeAccess = GetExpandoAttributeAccess(coreObject);
                // The external signature takes precedence for both caller and structure
                // signatures.
                object expandoSignature    = expandoAttributeAccess.GetAttribute("ExternalSignature");

                if( expandoSignature != null )
                {
                    return GetExternalSignature(expandoSignature.ToString());
                }

                // The caller signature comes from a fingerprint only in Standard mode. Any other
                // enabled mode falls back to the parameter-modified time stamp.
                if(fingerprintId == FingerprintId.CallerMemoryLayout && MemoryLayoutSignatureServiceUtil.Instance.GetSignatureMode(coreObject) != MemoryLayoutSignatureMode.Standard)
                    return null;

                // The correction value is always 0 on this path, and the byte array may be null
                // when the fingerprint is invalid.
                return new MemoryLayoutSignatureDescription(GetSignatureFromFingerprint(coreObject, fingerprintId), 0);
            }

            return null;
        }

        private ICoreObject GetCoreObject()                                                    => (ICoreObject)m_ServiceProvider.GetService(typeof(ICoreObject));
        private IGenericAttributeSet GetExpandoAttributeAccess(ICoreObject block)              => (IGenericAttributeSet)block.GetAttributeSet(typeof(IExpandoInformationData));
        /// <summary>
        /// The attribute text is parsed as a long and turned into 8 bytes in the machine's byte
        /// order; long.Parse throws on non-numeric text.
        /// </summary>
        private IMemoryLayoutSignatureDescription GetExternalSignature(string signature)       => new MemoryLayoutSignatureDescription(BitConverter.GetBytes(long.Parse(signature)), 0);
        private IIECPLTimeStamps GetIECPLTimeStamps()                                          => (IIECPLTimeStamps)m_ServiceProvider.GetService(typeof (IIECPLTimeStamps));

        private static byte[] GetSignatureFromFingerprint(ICoreObject coreObject, FingerprintId signatureFingerprintId)
        {            
            // Get the fingerprint with the signature.
            var signatureFingerPrint = MemoryLayoutSignatureUtility.Instance.GetComputedFingerprint(coreObject, signatureFingerprintId);

            // Default signature.
            var signature = new byte[8];

            // If signature does not exist, use the default.
            if (signatureFingerPrint != null)
            {                
                // A fingerprint that exists but is disabled is treated as an error rather than as
                // a missing signature.
                if(!signatureFingerPrint.IsEnabled)
                {
                    throw new InvalidOperationException("It is not expected that the fingerprint is not enabled at all!");    
                }

                // Try to get a signature from fingerprint.
                signature = signatureFingerPrint.IsValid ? signatureFingerPrint.RawData
                                                         : null;
            }

            // Null here means the fingerprint existed but was invalid. An absent fingerprint
            // instead keeps the 8-byte default array.
            if(signature == null)
            {
                return null;
            }

            // Raw data longer than 8 bytes is cut to its first 8; shorter data stays at its own
            // length.
            return signature.Take(8).ToArray();
        }
    }
}
