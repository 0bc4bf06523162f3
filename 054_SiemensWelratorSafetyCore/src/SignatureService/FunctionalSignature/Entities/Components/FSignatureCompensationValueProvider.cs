/*
 * Supplies per-element compensation values for functional signatures from one of two sources, or
 * from none. The abstract base checks its dependencies. Its GetCompensationValues asks a derived
 * ReadCompensationValues for a map from signature type to value and defines each entry on elements
 * that implement IFSignatureCompensatable. The block-storage variant reads values for the current
 * calculation version from a supplement on the element's block and drops zero values; on the Coded
 * path it uses the plain counterpart of a coded block. The knowledge-base variant looks the
 * element up by name, keeps corrections whose calculation path overlaps the configured path, and
 * parses their type and value text. The dummy variant defines nothing.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.Extensions;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.FOM;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.FOM.Implementation.CompensationData;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components
{
    internal abstract class FSignatureCompensationValueProviderBase : IFSignatureCompensationValueProvider
    {
        protected readonly IFCpu m_Cpu;
        /// <summary>
        /// Flags of the calculation path this provider serves; a path counts as relevant when it
        /// shares at least one flag with this value.
        /// </summary>
        protected readonly FSignaturePathType m_PathType;
        protected readonly IFailsafeDevSetting m_FailsafeDevSetting;

        /// <summary>
        /// A null cpu or null developer setting throws ArgumentNullException; the path type is not
        /// checked.
        /// </summary>
        protected FSignatureCompensationValueProviderBase(IFCpu cpu, IFailsafeDevSetting failsafeDevSetting, FSignaturePathType pathType)
        {
            m_Cpu = cpu ?? throw new ArgumentNullException(nameof(cpu));
            m_FailsafeDevSetting = failsafeDevSetting ?? throw new ArgumentNullException(nameof(failsafeDevSetting));
            m_PathType = pathType;
        }

        /// <summary>
        /// Implementations must return a map, which may be empty, because the caller iterates the
        /// result without a null check.
        /// </summary>
        protected abstract IDictionary<FSignatureType, IFSignatureValue> ReadCompensationValues(IFunctionalElement element);

        /// <summary>
        /// Elements that are not IFSignatureCompensatable are skipped without reading anything. For
        /// other elements, each returned entry is defined in turn, so an empty map defines nothing.
        /// </summary>
        public virtual void GetCompensationValues(IFunctionalElement element)
        {
            var compensatableElement = element as IFSignatureCompensatable;
            if (compensatableElement != null)
            {
                ReadCompensationValues(element)
                    .ForEach(t => compensatableElement.DefineCompensationValue(t.Key, t.Value));
            }
        }

        /// <summary>
        /// Parses the path name without regard to case. Enum.TryParse also accepts numeric text and
        /// comma-separated names such as "plain, coded". Text that cannot be parsed throws
        /// FunctionalSignatureException instead of returning false.
        /// </summary>
        protected bool IsRelevantCalculationPath(string calculationPath)
        {
            FSignaturePathType calculationPathType;
            if (!Enum.TryParse(calculationPath, true, out calculationPathType))
            {
                throw new FunctionalSignatureException($"Found undefined calculationPath '{calculationPath}' in KnowledgeBase");
            }

            return IsRelevantCalculationPath(calculationPathType);
        }

        protected bool IsRelevantCalculationPath(FSignaturePathType calculationPathType)
        {
            // Relevant when the two flag sets share any bit. For example, with m_PathType Coded, a
            // path of Plain | Coded is relevant and Plain alone is not; a path with no flags is
            // never relevant.
            return (calculationPathType & m_PathType) > 0;
        }
    }

    internal class FSignatureCompensationValueProviderBlockStorage : FSignatureCompensationValueProviderBase
    {
        private readonly IFSignatureValueFactory m_SignatureValueFactory;

        /// <summary>
        /// Always Plain | Coded, so the path check before reading depends only on whether
        /// m_PathType contains one of these flags, not on the element.
        /// </summary>
        private FSignaturePathType m_ValidFSignaturePathType = FSignaturePathType.Plain | FSignaturePathType.Coded;

        public FSignatureCompensationValueProviderBlockStorage(IFCpu cpu, IFSignatureValueFactory signatureValueFactory, IFailsafeDevSetting failsafeDevSetting, FSignaturePathType pathType)
                : base(cpu, failsafeDevSetting, pathType)
        {
            // A null value factory throws ArgumentNullException after the base checks have passed.
            m_SignatureValueFactory = signatureValueFactory ?? throw new ArgumentNullException(nameof(signatureValueFactory));
        }

        /// <summary>
        /// Returns an empty map when the element has no usable supplement. Otherwise it converts
        /// each stored value for the current version and skips zeros, so a type stored with value 0
        /// gets no compensation entry.
        /// </summary>
        protected override IDictionary<FSignatureType, IFSignatureValue> ReadCompensationValues(IFunctionalElement element)
        {
            IDictionary<FSignatureType, IFSignatureValue>  compensationDictionary = new Dictionary<FSignatureType, IFSignatureValue>();

            IBlockSignatureSupplementInternal blockSignatureSupplement;
            if (!TryGetBlockSignatureSupplement(element, out blockSignatureSupplement))
            {
                return compensationDictionary;
            }

            foreach (KeyValuePair<FSignatureType, uint> compensationValue in GetCompensationValues(blockSignatureSupplement))
            {
                if (compensationValue.Value != 0u)
                {
                    compensationDictionary.Add(compensationValue.Key, m_SignatureValueFactory.CreateFSignatureValue(compensationValue.Value));
                }
            }
             
            return compensationDictionary;
        }

        /// <summary>
        /// Chains three checks, each of which returns false with a null out value on failure. The
        /// element must be a block element on a relevant path, a plain block must be found, and
        /// that block must carry an IBlockSignatureSupplementInternal.
        /// </summary>
        private bool TryGetBlockSignatureSupplement(IFunctionalElement element, out IBlockSignatureSupplementInternal blockSignatureSupplement)
        {
            blockSignatureSupplement = null;

            if (!IsBlockFunctionalElementWithRelevantCalculationPath(element)) { return false; }

            // This cast cannot fail, because the previous check already tested for
            // IBlockFunctionalElement.
            IBlockFunctionalElement blockFunctionalElement = (IBlockFunctionalElement)element;

            IFBlock plainFBlock;
            if (!TryGetPlainFBlock(blockFunctionalElement, out plainFBlock)) { return false; }

            blockSignatureSupplement = plainFBlock.GetSupplement<IBlockSignatureSupplementInternal>();

            if (blockSignatureSupplement == null) { return false; }

            return true;
        }

        private bool IsBlockFunctionalElementWithRelevantCalculationPath(IFunctionalElement element)
        {
            return element is IBlockFunctionalElement
                   && IsRelevantCalculationPath(m_ValidFSignaturePathType);
        }

        /// <summary>
        /// Falls back to an empty map when the supplement has no compensation, or has none stored
        /// for FSignatureCalculationVersion.CurrentVersion, so values stored for other versions are
        /// ignored.
        /// </summary>
        private IDictionary<FSignatureType, uint> GetCompensationValues(IBlockSignatureSupplementInternal blockSignatureSupplement)
        {
            IFunctionalSignatureCompensation functionalSignatureCompensation;
            IDictionary<FSignatureType, uint> compensationValues;
            if (blockSignatureSupplement.TryGetFunctionalSignatureCompensation(out functionalSignatureCompensation) &&
                functionalSignatureCompensation.TryGetCompensationValuesForVersion(FSignatureCalculationVersion.CurrentVersion, out compensationValues))
            {   
               return compensationValues;
            }

            return new Dictionary<FSignatureType, uint>();
        }

        /// <summary>
        /// On the Coded path, the values come from the plain block that belongs to the coded block.
        /// If there is no plain block, plainFBlock becomes null and the method returns false.
        /// In that case no values are read.
        /// </summary>
        private bool TryGetPlainFBlock(IBlockFunctionalElement blockFunctionalElement, out IFBlock plainFBlock)
        {
            plainFBlock = blockFunctionalElement.FBlock;
            if (plainFBlock == null) { return false; }

            // The block is replaced only on the Coded path and only when its extension is an
            // IFCodedBlock; a block without such an extension is used as it is on every path.
            if (m_PathType == FSignaturePathType.Coded)
            {
                IFCodedBlock codedBlock = blockFunctionalElement.FBlock.FBlockExtension as IFCodedBlock;
                if (codedBlock != null)
                {
                    plainFBlock = codedBlock.HasPlainBlock ? codedBlock.PlainBlock.FBlock : null;
                }
            }

            return plainFBlock != null;
        }
    }

    /// <summary>
    /// Provider that reads nothing and defines no compensation values on any element.
    /// </summary>
    internal class FSignatureCompensationValueProviderDummy : IFSignatureCompensationValueProvider
    {
        public void GetCompensationValues(IFunctionalElement element)
        {
        }
    }

    /// <summary>
    /// Reads corrections from the library know-how, keyed by the element's name on the given CPU.
    /// </summary>
    internal class FSignatureCompensationValueProviderKlb : FSignatureCompensationValueProviderBase
    {
        private readonly IFailsafeKnowHowFactory m_FailsafeKnowHowFactory;
        private readonly IFSignatureValueFactory m_SignatureValueFactory;

        public FSignatureCompensationValueProviderKlb(IFCpu cpu, IFailsafeKnowHowFactory failsafeKnowHowFactory, IFSignatureValueFactory signatureValueFactory, IFailsafeDevSetting failsafeDevSetting, FSignaturePathType pathType)
                : base(cpu, failsafeDevSetting, pathType)
        {
            m_FailsafeKnowHowFactory = failsafeKnowHowFactory ?? throw new ArgumentNullException(nameof(failsafeKnowHowFactory));
            m_SignatureValueFactory = signatureValueFactory ?? throw new ArgumentNullException(nameof(signatureValueFactory));
        }

        /// <summary>
        /// Fetched from the factory on every access; the result is not cached.
        /// </summary>
        private ILibraryKnowHowPlus LibKnowHowPlus => m_FailsafeKnowHowFactory.LibraryKnowHowPlus;

        /// <summary>
        /// Returns an empty map when the element has no library info, no signature info or no
        /// corrections. A correction whose path, type or value text cannot be parsed throws
        /// FunctionalSignatureException. Two relevant corrections of the same type make
        /// Dictionary.Add throw ArgumentException.
        /// </summary>
        protected override IDictionary<FSignatureType, IFSignatureValue> ReadCompensationValues(IFunctionalElement element)
        {
            var compensationValues = new Dictionary<FSignatureType, IFSignatureValue>();
            var libElementInfo = LibKnowHowPlus.GetLibElementInfo(m_Cpu, element.Name, false);
            if (libElementInfo != null && libElementInfo.FunctionalSignatureInfo != null && libElementInfo.FunctionalSignatureInfo.HasCorrections)
            {
                foreach (ILibElementFunctionalSignatureCorrection corrValues in libElementInfo.FunctionalSignatureInfo.Corrections)
                {
                    // The path is parsed before anything else, and irrelevant corrections are
                    // skipped before their type and value are parsed, so bad type or value text in
                    // them raises no error.
                    if(IsRelevantCalculationPath(corrValues.CalculationPath))
                    { 
                        compensationValues.Add(ParseSignatureType(corrValues.SignatureType), ParseValue(corrValues.Value));
                    }
                }
            }

            return compensationValues;
        }

        /// <summary>
        /// With the worst-case developer setting active, the stored text is ignored and a value
        /// from Random.Next, between 0 and int.MaxValue - 1, is used instead. In that mode invalid
        /// text never throws, and each call can give a different value. Otherwise the text must
        /// parse as a uint in the current culture: "42" gives 42, while "-1" or "4294967296" throws
        /// FunctionalSignatureException.
        /// </summary>
        private IFSignatureValue ParseValue(string value)
        {
            if (m_FailsafeDevSetting.IsDeveloperSettingActive(DevelopmentSettings.ActivateWorstCaseCompensationValues))
            {
                var rnd = new Random();
               
                return m_SignatureValueFactory.CreateFSignatureValue(rnd.Next());
            }

            uint parsedValue;
            if (!uint.TryParse(value, out parsedValue))
            {
                throw new FunctionalSignatureException($"Found invalid value '{value}' in KnowledgeBase");
            }

            return m_SignatureValueFactory.CreateFSignatureValue(parsedValue);
        }

        /// <summary>
        /// Matching ignores case, and a name that cannot be parsed throws
        /// FunctionalSignatureException instead of yielding a default type.
        /// </summary>
        private FSignatureType ParseSignatureType(string signatureType)
        {
            FSignatureType parsedSigType;
            if (!Enum.TryParse(signatureType, true, out parsedSigType))
            {
                throw new FunctionalSignatureException($"Found undefined signaturetype '{signatureType}' in KnowledgeBase");
            }

            return parsedSigType;
        }
    }
}
