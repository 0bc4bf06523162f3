/*
 * Reads the configured OPC UA consumer safety parameters from block data in the coded tree so the
 * functional signature can be calculated. The constructor stores the coded tree and builds a map
 * from the consumer's request and response instance data blocks to their evtalinbles. Each
 * overridden property resolves a member path on one of those blocks. It then reads the value from
 * the evtalinble's value database when one holds it, and otherwise from the data member resolver.
 * Some values are post-processed: the base ID is assembled from four longs, the provider level is
 * mapped from a raw code to 0–4, and the timeout and error interval limit are scaled.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Extensions;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.OpcUa.Base.FunctionalSignature.Calculation;
using IEnumerableExtensions = Siemens.Welrator.Safety.Interface.Extensions.IEnumerableExtensions;

namespace Siemens.Welrator.Safety.OpcUa.Client.FunctionalSignature.Calculation
{
    // The part 053 namespace Siemens.Welrator.Safety.Convert, now in the same assembly, would hide System.Convert here.
    using Convert = global::System.Convert;
    internal class OpcUaConsumerCodedDataAccessor : OpcUaConsumerDataAccessorBase
    {
        private readonly ICodedTree m_CodedTree;
        /// <summary>
        /// Filled once by InitBlockEvtalinbles with one entry for each instance the consumer has;
        /// ReadDataFromDataBlock indexes it directly by block.
        /// </summary>
        private IDictionary<IFInstanceDataBlock, IBlockEvtalinble> m_BlockEvtalinbles;

        public OpcUaConsumerCodedDataAccessor(IFOpcUaConsumer fOpcUaConsumer, ICodedTree codedTree, IDataMemberResolver dataMemberResolver)
            : base(fOpcUaConsumer, dataMemberResolver)
        {
            if (codedTree == null)
            {
                throw new ArgumentNullException("codedTree");
            }
            m_CodedTree = codedTree;
            // The block evtalinbles are looked up eagerly, so a missing evtalinble makes
            // construction fail instead of a later read.
            InitBlockEvtalinbles();
        }

        private void InitBlockEvtalinbles()
        {
            m_BlockEvtalinbles = new Dictionary<IFInstanceDataBlock, IBlockEvtalinble>();
            if (m_FOpcUaConsumer.HasResponseInstance)
            {
                m_BlockEvtalinbles.Add(ResponseInstance, InitBlockEvtalinble(ResponseInstance));
            }

            if (m_FOpcUaConsumer.HasRequestInstance)
            {
                // If the request and response resolve to the same block, this second Add throws on
                // the duplicate key.
                m_BlockEvtalinbles.Add(RequestInstance, InitBlockEvtalinble(RequestInstance));
            }
        }

        #region Overrides of OpcUaConsumerDataAccessorBase

        /// <summary>
        /// Every property that reads from RequestInstance or ResponseInstance throws when the
        /// consumer does not have that instance, or when that instance has no evtalinble entry.
        /// </summary>
        public override uint SafetyProviderIDConfigured => ReadDataFromDataBlock<uint>(RequestInstance, "F_OPC_UA_CONSUMER_REQUEST.udnSAFETY_PROVIDER_ID_SPI");

        public override uint SafetyConsumerIDConfigured => ReadDataFromDataBlock<uint>(RequestInstance, "F_OPC_UA_CONSUMER_REQUEST.udnSAFETY_CONSUMER_ID_SPI");

        public override string SafetyBaseIDConfigured => ReadUuidFromDataBlock(RequestInstance, "F_OPC_UA_CONSUMER_REQUEST", "audnSAFETY_BASE_ID_SPI");

        public override byte SafetyProviderLevel => GetProviderLevel(ResponseInstance);

        public override uint SafetyStructureSignature => ReadDataFromDataBlock<uint>(ResponseInstance, "F_OPC_UA_CONSUMER_RESPONSE.udnSAFETY_STRUCTURE_SIGNATURE_SPI");

        public override uint SafetyConsumerTimeout => GetConsumerTimeOut(ResponseInstance);

        public override bool SafetyOperatorAckNecessary => ReadDataFromDataBlock<bool>(ResponseInstance, "F_OPC_UA_CONSUMER_RESPONSE.bSAFETY_OA_NEC_SPI");

        public override ushort SafetyErrorIntervalLimit => GetErrorIntervalLimit(ResponseInstance);

        public override IUdt SafetyDataUdt => GetUserEvtalinblePassValuesUdt().Udt;

        public override uint DesignatedCycleTime => ReadDataFromDataBlock<uint>(ResponseInstance, "F_OPC_UA_CONSUMER_RESPONSE.dnDESIGNATED_CYCLE_TIME");

        #endregion

        private IFInstanceDataBlock RequestInstance
        {
            get
            {
                if (m_FOpcUaConsumer.HasRequestInstance)
                {
                    // The as-cast yields null when the request block is not an
                    // IFInstanceDataBlock, and a null key then makes the Add in
                    // InitBlockEvtalinbles throw ArgumentNullException.
                    return m_FOpcUaConsumer.RequestInstance.FBlock as IFInstanceDataBlock;
                }
                throw new FunctionalSignatureException($"The OpcUaConsumer {m_FOpcUaConsumer.Name} has no request instance");
            }
        }

        private IBlockEvtalinble InitBlockEvtalinble(IFInstanceDataBlock fInstanceDataBlock)
        {
            IBlockEvtalinble blockEvtalinble;
            // A failed lookup is always an error here; no fallback evtalinble is used.
            if (m_CodedTree.TryGetEvtalinble(fInstanceDataBlock, out blockEvtalinble))
            {
                return blockEvtalinble;
            }

            throw new FunctionalSignatureException($"A blockevtalinble for the communication {m_FOpcUaConsumer.Name} could not be found");
        }

        private T ReadDataFromDataBlock<T>(IFInstanceDataBlock instanceDataBlock, string memberName)
        {
            // The member is resolved first because both value sources below are keyed by the
            // resolved member, so an unknown path throws before any value is read.
            ICompileInterfaceMember compileInterfaceMember = GetCompileInterfaceMemberFromBlock(instanceDataBlock, memberName);
            IBlockEvtalinble blockEvtalinble = m_BlockEvtalinbles[instanceDataBlock];

            // Values in the value database are read as long and converted to T; for example, a
            // stored 1 read as bool gives true, and a long outside uint's range makes
            // Convert.ChangeType throw OverflowException.
            if (blockEvtalinble.HasValueDatabase && blockEvtalinble.ValueDatabase.GetTypeInstance<long>().TryGetValue(compileInterfaceMember, out var value, out ValueDatabaseType valueDatabaseType))
            {
                return (T)Convert.ChangeType(value, typeof(T));
            }

            // Fallback when there is no value database or it has no entry for this member.
            return m_DataMemberResolver.ResolveDataMember(compileInterfaceMember).GetValue<T>();
        }

        private string ReadUuidFromDataBlock(IFInstanceDataBlock instanceDataBlock, string instanceName, string sGuidMemberName)
        {
            long[] guidPartArray = new long[4];

            // The ID is an array member read element by element in index order; for example,
            // F_OPC_UA_CONSUMER_REQUEST with audnSAFETY_BASE_ID_SPI gives paths ending in
            // audnSAFETY_BASE_ID_SPI.audnSAFETY_BASE_ID_SPI[0] through [3].
            for (int i = 0; i < 4; i++)
            {
                guidPartArray[i] = ReadDataFromDataBlock<long>(instanceDataBlock, $"{instanceName}.{sGuidMemberName}.{sGuidMemberName}[{i}]");
            }

            // The four parts are combined in index order and returned in string form; a missing
            // element has already thrown from member resolution by this point.
            return guidPartArray.FromLongArray().ToString();
        }

        private ICompileInterfaceMember GetCompileInterfaceMemberFromBlock(IFInstanceDataBlock instanceDataBlock, string memberName)
        {
            if (m_DataMemberResolver.TryResolveCompileInterfaceMember(instanceDataBlock.CompileInterface, memberName, out var compileInterfaceMember))
            {
                return compileInterfaceMember;
            }

            throw new FunctionalSignatureException($"The OpcUaProvider instance has no member {memberName}");
        }

        private byte GetProviderLevel(IFInstanceDataBlock instanceDataBlock)
        {
            uint providerLevelValue = ReadDataFromDataBlock<uint>(instanceDataBlock, "F_OPC_UA_CONSUMER_RESPONSE.udnSAFETY_PROVIDER_LEVEL_SPI");

            // Only the five listed raw values are accepted: 0 stays 0, and the other four map to
            // levels 1 through 4 in the order shown; any other value throws below.
            switch (providerLevelValue)
            {
                case 0: return 0;
                case 294725761: return 1;
                case 1685866068: return 2;
                case 3735723502: return 3;
                case 2873619259: return 4;
            }
            
            throw new FunctionalSignatureException($"The provider level {providerLevelValue} is not supported");
        }

        private uint GetConsumerTimeOut(IFInstanceDataBlock instanceDataBlock)
        {
            // The raw value is multiplied by 1000; for example, 150 gives 150000.
            return ReadDataFromDataBlock<uint>(instanceDataBlock, "F_OPC_UA_CONSUMER_RESPONSE.dnWATCHDOG_TIMEOUT_SPI") * 1000;
        }

        private ushort GetErrorIntervalLimit(IFInstanceDataBlock instanceDataBlock)
        {
            // Integer division truncates, so 90000 gives 1 and 59999 gives 0, and the quotient is
            // then narrowed to ushort.
            return (ushort)(ReadDataFromDataBlock<uint>(instanceDataBlock, "F_OPC_UA_CONSUMER_RESPONSE.dnERROR_INTERVAL_LIMIT_SPI") / 60000);
        }
    }
}
