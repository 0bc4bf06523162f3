/*
 * Reads communication signature values from compiled block data. Each value is a member of one of
 * two multi-instances inside the instance data block, chosen by the communication's direction. The
 * constructor finds the block's evtalinble in the coded tree. Each read resolves the member path
 * through the resolver, prefers a long value from the evtalinble's value database converted to the
 * target type, and otherwise uses the resolved data member's value. The name, the UDT and the
 * debug text come from the communication object and the base class.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;

using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Extensions;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using CoverDirection = Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER.Direction;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation
{
    // The part 053 namespace Siemens.Welrator.Safety.Convert, now in the same assembly, would hide System.Convert here.
    using Convert = global::System.Convert;
    internal class CodedFCommunicationDataAccessor : BaseFCommunicationDataAccessor, IDisposable
    {
        /// <summary>
        /// Maps each direction to its multi-instance member name. MultiinstanceName uses it to
        /// build member paths, and GetDirectionFromDriverType uses it to detect the direction by
        /// probing which member exists.
        /// </summary>
        private readonly IDictionary<Direction, string> m_CommunicationMultiinstanceNames = new Dictionary<Direction, string>
                                                                                             {
                                                                                                 { CoverDirection.downstream, "F_PS_COMM_HOST" },
                                                                                                 { CoverDirection.upstream, "F_PS_COMM_DEVICE" }
                                                                                             };

        private ICodedTree m_CodedTree;
        private IBlockEvtalinble m_BlockEvtalinble;

        public CodedFCommunicationDataAccessor(IFCommunication fCommunication, ICodedTree codedTree, IDataMemberResolver dataMemberResolver)
            : base(fCommunication, dataMemberResolver)
        {
            if (codedTree == null)
            {
                throw new ArgumentNullException(nameof(codedTree));
            }

            if (dataMemberResolver == null)
            {
                throw new ArgumentNullException(nameof(dataMemberResolver));
            }

            m_CodedTree = codedTree;
            // Must run after m_CodedTree is set; throws if the tree has no evtalinble for the
            // instance.
            InitBlockEvtalinble();
        }

        public override string CommunicationName => FlexibleFLinkConstants.GetCommunicationName(FCommunication.Instance);

        /// <summary>
        /// For example, a downstream communication reads the path "F_PS_COMM_HOST.dnF_WD_TIME".
        /// </summary>
        public override int Timeout => ReadDataFromDataBlock<int>($"{MultiinstanceName}.dnF_WD_TIME");

        /// <summary>
        /// MultiinstanceName uses FCommunication.Direction, whereas this property derives the
        /// direction from whichever multi-instance the compiled block actually contains.
        /// </summary>
        public override int Direction => GetDirectionFromDriverType();

        public override bool HasUdt => FCommunication.HasCommunicationCoverSchema && FCommunication.Schema.Udt != null;

        public override IUdt Udt => FCommunication.Schema.Udt;

        public override int RtgNumber => ReadDataFromDataBlock<int>($"{MultiinstanceName}.wRTG_NO");

        public override uint CommunicationStructureCrc => ReadDataFromDataBlock<uint>($"{MultiinstanceName}.dwSTRUCTURE_CRC");

        public override bool HasPassValues => TryGetUserEvtalinbleUdt(out var _);

        public override string CommunicationGuid => ReadUuidFromDataBlock("abyUUID");

        /// <summary>
        /// The dictionary indexer throws KeyNotFoundException for any direction not in the map.
        /// </summary>
        private string MultiinstanceName => m_CommunicationMultiinstanceNames[FCommunication.Direction];

        /// <summary>
        /// Probes the map in enumeration order and returns the first direction whose member name
        /// exists in the compile interface. If neither exists, it asserts in debug builds and
        /// returns -1.
        /// </summary>
        private int GetDirectionFromDriverType()
        {
            foreach (var minstName in m_CommunicationMultiinstanceNames)
            {
                if (m_DataMemberResolver.TryResolveCompileInterfaceMember(Instance.CompileInterface, minstName.Value, out var _))
                {
                    return (int)minstName.Key;
                }
            }

            Debug.Assert(false, "CodedfCommunicationDataAccessor GetDirectionFromDriverType");
            return -1;
        }

        /// <summary>
        /// Reads 16 bytes one member at a time, along the paths
        /// "&lt;multi-instance&gt;.abyUUID.abyUUID[0]" through "[15]". It turns them into a GUID
        /// with the RFC 4122 byte-order extension and formats that as 32 hex digits without
        /// hyphens, uppercased.
        /// </summary>
        private string ReadUuidFromDataBlock(string sCommunicationGuidMemberName)
        {
            byte[] uuidAsByteArray = new byte[16];
            for (int i = 0; i < 16; i++)
            {
                uuidAsByteArray[i] = ReadDataFromDataBlock<byte>(string.Format("{0}.{1}.{2}[{3}]", MultiinstanceName, sCommunicationGuidMemberName, sCommunicationGuidMemberName, i));
            }

            return uuidAsByteArray.FromRfc4122ByteArray().ToString("N").ToUpper(CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Resolves the path to a member and throws if the member is missing. When the value
        /// database holds a long for that member, Convert.ChangeType converts it, and an
        /// out-of-range value throws OverflowException (a long 300 read as byte, for instance).
        /// Otherwise the value comes from the resolved data member. The out parameter
        /// valueDatabaseType is not used afterwards.
        /// </summary>
        private T ReadDataFromDataBlock<T>(string memberName)
        {
            ICompileInterfaceMember miCrc = GetCompileInterfaceMemberFromBlock(memberName);

            if (m_BlockEvtalinble.HasValueDatabase && m_BlockEvtalinble.ValueDatabase.GetTypeInstance<long>().TryGetValue(miCrc, out var longValue, out ValueDatabaseType valueDatabaseType))
            {
                return (T)Convert.ChangeType(longValue, typeof(T));
            }

            return m_DataMemberResolver.ResolveDataMember(miCrc).GetValue<T>();
        }

        /// <summary>
        /// Goes through Instance, so it also throws when the communication has no cover instance.
        /// </summary>
        private void InitBlockEvtalinble()
        {
            if (!m_CodedTree.TryGetEvtalinble(Instance, out m_BlockEvtalinble))
            {
                throw new FunctionalSignatureException("A blockevtalinble for the communication " + FCommunication.CommunicationName + " could not be found");
            }
        }

        /// <summary>
        /// Only drops the tree reference. m_BlockEvtalinble stays set, so reads still work after
        /// Dispose.
        /// </summary>
        public void Dispose()
        {
            m_CodedTree = null;
        }
    }
}
