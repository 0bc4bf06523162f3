/*
 * Reads an F-module's signature values from members of the "M_REC" multi-instance in the module's
 * instance data block. The constructor locates the block's evtalinble in the coded tree. Each read
 * resolves the member path, prefers a long from the evtalinble's value database converted to the
 * target type, and otherwise uses the resolved data member's value.
 */
using System;

using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_MODULE;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation
{
    // The part 053 namespace Siemens.Welrator.Safety.Convert, now in the same assembly, would hide System.Convert here.
    using Convert = global::System.Convert;
    internal class CodedFModuleDataAccessor : BaseFModuleDataAccessor, IDisposable
    {
        private ICodedTree m_CodedTree;
        private IBlockEvtalinble m_BlockEvtalinble;
        /// <summary>
        /// Parameter paths are built from this prefix, for example "M_REC.bBASE_ID_DELAYED".
        /// </summary>
        private string MiName => "M_REC";
        private string BaseIdDelayedParameter => MiName + ".bBASE_ID_DELAYED";
        private string DesignatedCycleTimeParameter => MiName + ".dnDESIGNATED_CYCLE_TIME";

        public CodedFModuleDataAccessor(IFModule fModule, ICodedTree codedTree, IDataMemberResolver dataMemberResolver)
            : base(fModule, dataMemberResolver)
        {
            m_CodedTree = codedTree ?? throw new ArgumentNullException(nameof(codedTree));
            // Must follow the assignment of m_CodedTree; throws if no evtalinble exists for the
            // module's block.
            InitBlockEvtalinble();
        }

        /// <summary>
        /// The &amp;&amp; short-circuits: when the CRC seed is not supported, the result is false
        /// and the block is never read, so a missing member does not throw in that case.
        /// </summary>
        public override bool BaseIdDelayed => m_Module.ModuleInformationExtension.F_CRC_Seed_Supported && ReadDataFromDataBlock<bool>(BaseIdDelayedParameter);

        public override uint DesignatedCycleTime => ReadDataFromDataBlock<uint>(DesignatedCycleTimeParameter);

        /// <summary>
        /// Throws FunctionalSignatureException when the module has no instance data block. Both the
        /// constructor's lookup and every member resolution go through this property.
        /// </summary>
        private IFInstanceDataBlock Instance
        {
            get
            {
                if (!m_Module.HasIdb) throw new FunctionalSignatureException("The FModule " + m_Module.Name + " has no instance");

                return m_Module.Idb;
            }
        }

        private void InitBlockEvtalinble()
        {
            if (!m_CodedTree.TryGetEvtalinble(Instance, out m_BlockEvtalinble))
            {
                throw new FunctionalSignatureException("An IBlockEvtalinble for the FModule " + m_Module.Name + " could not be found");
            }
        }

        private T ReadDataFromDataBlock<T>(string memberName)
        {
            var myCompileInterfaceMember = GetCompileInterfaceMemberFromBlock(memberName);

            // Convert.ChangeType turns a long into a bool as nonzero to true, so 0 gives false and
            // 1 gives true. A negative long converted to uint throws OverflowException.
            if (m_BlockEvtalinble.HasValueDatabase && m_BlockEvtalinble.ValueDatabase.GetTypeInstance<long>().TryGetValue(myCompileInterfaceMember, out var longValue, out ValueDatabaseType valueDatabaseType))
            {
                return (T)Convert.ChangeType(longValue, typeof(T));
            }

            return m_DataMemberResolver.ResolveDataMember(myCompileInterfaceMember).GetValue<T>();
        }

        /// <summary>
        /// Same lookup as the communication base class, but run against the module's instance block
        /// and with a module-specific error message.
        /// </summary>
        private ICompileInterfaceMember GetCompileInterfaceMemberFromBlock(string memberName)
        {
            if (m_DataMemberResolver.TryResolveCompileInterfaceMember(Instance.CompileInterface, memberName, out var memberValue))
            {
                return memberValue;
            }

            throw new FunctionalSignatureException("The FModule instance has no member " + memberName);
        }

        public void Dispose()
        {
            m_CodedTree = null;
        }
    }
}
