/*
 * Base class for builders that turn a knowledge-base coded identification input into a calculation
 * input. Build uses CanHandle to check that the input's identification type equals the one given
 * to the constructor, lets the derived class create the object in OnBuild, and then appends one
 * uint start value per kind listed in the knowledge-base input, in that order. Each value comes
 * from a collector looked up in a dictionary that is filled on first use. SetInputs must run
 * before any build that uses the parent CRC collector, because that collector reads and extends
 * the shared calculation inputs.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Factories;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.Common;

using ModuleOperandRange = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities
{
    // The part 053 namespace Siemens.Welrator.Safety.Convert, now in the same assembly, would hide System.Convert here.
    using Convert = global::System.Convert;
    internal abstract class CodedIdentificationCalculationBuilderBase : ICodedIdentificationCalculationInputBuilder
    {
        #region ctors

        protected CodedIdentificationCalculationBuilderBase(CodedIdentificationType identificationTypeToBuild, ICodedIdentificationItemFactory identificationFactory)
        {
            IdentificationFactory = identificationFactory;
            m_IdentificationTypeToBuild = identificationTypeToBuild;
        }

        #endregion

        #region ICodedIdentificationCalculationInputBuilder

        /// <summary>
        /// A matching identification type is the only criterion, and a null input throws rather
        /// than returning false.
        /// </summary>
        public bool CanHandle(ICodedIdentificationInput codedIdentificationInputKb)
        {
            if (codedIdentificationInputKb == null)
            {
                throw new ArgumentNullException("codedIdentificationInputKb");
            }

            return m_IdentificationTypeToBuild == codedIdentificationInputKb.CodedIdentificationType;
        }

        public ICodedIdentificationCalculationInput Build(CodedIdentificationBuild build)
        {
            if (build == null)
            {
                throw new ArgumentNullException("build");
            }

            // This runs the same check as CanHandle, so a build whose
            // KnowledgeBaseCodedIdentificationInput is null throws ArgumentNullException from
            // there.
            if (!CanHandle(build.KnowledgeBaseCodedIdentificationInput))
            {
                throw new FailsafeException("Cannot build the CodedIdentificationCalculationInput, because this instance does not handle the IdentificationTypeToBuild");
            }

            // Start values are added only after OnBuild returns, so whatever the derived class
            // puts into StartValues stays ahead of them.
            var retVal = OnBuild(build);

            SetStartValues(retVal, build);

            return retVal;
        }

        /// <summary>
        /// Stores the shared collection that ParentStartValueCollector reads and extends. It must
        /// be set before building any input whose knowledge base lists ParentInstanceNameCrc.
        /// </summary>
        public void SetInputs(ICodedIdentificationCalculationInputs inputs)
        {
            CodedIdentificationCalculationInputs = inputs;
        }

        #endregion

        

        #region protected

        protected ICodedIdentificationItemFactory IdentificationFactory { get; private set; }

        protected abstract ICodedIdentificationCalculationInput OnBuild(CodedIdentificationBuild build);

        #endregion

        #region private

        /// <summary>
        /// Four kinds return fixed constants that ignore the build, and the last two are computed
        /// from the build's block evtalinble. Dictionary.Add throws on a duplicate key, so each
        /// kind can be registered only once.
        /// </summary>
        private void AddStartValueCollectors(IDictionary<CodedIdentificationContentValue, Func<CodedIdentificationBuild, uint>> startValueCollectors)
        {
            startValueCollectors.Add(CodedIdentificationContentValue.FgiVersion, t => CrcSeedSupportedConstant);
            startValueCollectors.Add(CodedIdentificationContentValue.WatchdogTimeOutMs, t => RcvConstant);
            startValueCollectors.Add(CodedIdentificationContentValue.NumberOfInformationBytesToSend, t => SndConstant);
            startValueCollectors.Add(CodedIdentificationContentValue.InOutSubModuleByteLengthForRevisionCounter, t => InOutSendConstant);
            startValueCollectors.Add(CodedIdentificationContentValue.ParentInstanceNameCrc, ParentStartValueCollector);
            startValueCollectors.Add(CodedIdentificationContentValue.AddressRangeCrc, AddressRangeCollector);
        }

        /// <summary>
        /// Reaches the module's address logic through the cover driver instance on the evtalinble's
        /// data block.
        /// </summary>
        private uint AddressRangeCollector(CodedIdentificationBuild build)
        {
            var coverModule = GetCoverModuleFromRequiredInstance(build);
            return CreateAddressRangeCrc(coverModule.Module.AddressLogic);
        }

        private uint CreateAddressRangeCrc(IFModuleAddressLogic fModuleAddressLogic)
        {
            // The order Prid start, Prid end, Prod start, Prod end feeds the CRC chain, so
            // reordering these lines changes the result.
            var addresses = new List<uint>(capacity: 4);
            addresses.Add((uint)fModuleAddressLogic.GetStartAddress(ModuleOperandRange.Prid).ByteAdr);
            addresses.Add((uint)fModuleAddressLogic.GetEndAddress(ModuleOperandRange.Prid).ByteAdr);
            addresses.Add((uint)fModuleAddressLogic.GetStartAddress(ModuleOperandRange.Prod).ByteAdr);
            addresses.Add((uint)fModuleAddressLogic.GetEndAddress(ModuleOperandRange.Prod).ByteAdr);

            // This is a modulus by 0x00FFFFFF, not a bit mask. For example, a raw value of
            // 0x01000000 (16777216) becomes 1.
            var rawStartvalue = CalculateRawStartValue(addresses) % CrcCrop;

            // Zero is replaced by 1, so results range from 1 to 0x00FFFFFE. For example, raw
            // values 0x00FFFFFF and 0x01FFFFFE both reduce to 0 and yield 1.
            if (rawStartvalue == 0)
            {
                return 1;
            }

            return rawStartvalue;
        }

        /// <summary>
        /// The first address itself is the starting value, and each further address's BitConverter
        /// bytes are passed to Crc32.Calc together with the running result. A single address comes
        /// back unchanged, and an empty sequence makes ElementAt throw.
        /// </summary>
        private static uint CalculateRawStartValue(IEnumerable<uint> addresses)
        {
            var retValue = addresses.ElementAt(0);

            foreach (var address in addresses.Skip(1))
            {
                retValue = Crc32.Calc(BitConverter.GetBytes(address), retValue);
            }

            return retValue;
        }

        private uint ParentStartValueCollector(CodedIdentificationBuild build)
        {
            // Only the first parent evtalinble is used, and First throws when there is none.
            var parentBlockEvtalinble = build.BlockEvtalinble.ParentEvtalinbles.First();
            // If the parent has no calculation input yet, one is added and built before the lookup
            // below.
            if (!CodedIdentificationCalculationInputs.ContainsInstance(parentBlockEvtalinble))
            {
                CodedIdentificationCalculationInputs.AddAndBuildCalculationInput(parentBlockEvtalinble);
            }

            ICodedIdentificationCalculationInput codedIdentificationCalculationInput;
            CodedIdentificationCalculationInputs.TryGetCalculationInput(parentBlockEvtalinble, out codedIdentificationCalculationInput);
            
            // The result is the sum of the parent's start values, for example 223 + 7 + 5 = 235.
            // Summing as long avoids wraparound, and Convert.ToUInt32 throws OverflowException if
            // the total exceeds uint.MaxValue.
            return Convert.ToUInt32(codedIdentificationCalculationInput.StartValues.Sum(t => (long) t));
        }

        private ICoverModule GetCoverModuleFromRequiredInstance(CodedIdentificationBuild build)
        {
            return GetRequiredCoverInstance(build).Module;
        }

        private IDriverCoverInstance GetRequiredCoverInstance(CodedIdentificationBuild build)
        {
            // Needs a data block carrying a driver extension with a cover instance; a channel on
            // an FB-only evtalinble cannot take this path.
            return build.BlockEvtalinble.DataBlock.GetFBlockExtension<IDriverInstance>().GetDriverConceptInstance<IDriverCoverInstance>();
        }

        /// <summary>
        /// Values are appended in the order of the knowledge-base list. An unknown kind throws
        /// partway through, leaving the values before it already in StartValues.
        /// </summary>
        private void SetStartValues(ICodedIdentificationCalculationInput input, CodedIdentificationBuild build)
        {
            var startValues = input.StartValues;

            foreach (var knowledgeBaseStartValueType in build.KnowledgeBaseCodedIdentificationInput.StartValues)
            {
                Func<CodedIdentificationBuild, uint> codedIdentificationCalculationInputValueCollector;
                if (!StartValueCollectors.TryGetValue(knowledgeBaseStartValueType, out codedIdentificationCalculationInputValueCollector))
                {
                    throw new FailsafeException( String.Format( "Cannot get collector for: {0} for builder type: {1}",knowledgeBaseStartValueType, GetType().FullName ) );
                }

                startValues.Add(codedIdentificationCalculationInputValueCollector(build));
            }

        }

        #endregion

        #region Fields

        /// <summary>
        /// RcvConstant feeds WatchdogTimeOutMs, SndConstant feeds NumberOfInformationBytesToSend,
        /// InOutSendConstant feeds InOutSubModuleByteLengthForRevisionCounter, and
        /// CrcSeedSupportedConstant feeds FgiVersion.
        /// </summary>
        private const int RcvConstant = 7;
        private const int SndConstant = 5;
        private const int InOutSendConstant = 9;
        private const uint CrcCrop = 0x00FFFFFF;
        private const int CrcSeedSupportedConstant = 223;

        private readonly CodedIdentificationType m_IdentificationTypeToBuild;
        
        /// <summary>
        /// Built once per instance on the first read of StartValueCollectors, and never rebuilt
        /// afterwards.
        /// </summary>
        private Dictionary<CodedIdentificationContentValue, Func<CodedIdentificationBuild, uint>> m_StartValueCollectors;
        #endregion

        #region Properties

        private ICodedIdentificationCalculationInputs CodedIdentificationCalculationInputs { get; set; }

        private Dictionary<CodedIdentificationContentValue, Func<CodedIdentificationBuild, uint>> StartValueCollectors
        {
            get
            {
                if (m_StartValueCollectors == null)
                {
                    m_StartValueCollectors = new Dictionary<CodedIdentificationContentValue, Func<CodedIdentificationBuild, uint>>();
                    AddStartValueCollectors(m_StartValueCollectors);
                }
                return m_StartValueCollectors;
            }
        }

        #endregion
    }
}
