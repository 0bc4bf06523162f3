/*
 * Supplies, for the KeepFormerValue algorithm, the value currently stored in a member of the
 * supplied data block, so that the member keeps its former value. The source's target name must be
 * SourceDB. Its member name is resolved through the compile interface of memberSupply.DataBlock to
 * a data member, whose value is returned as a long.
 */
using Siemens.Welrator.Safety.Compiler.Interfaces.Compiler.BlockSupply;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Compiler.BlockSupply;
using Siemens.Welrator.Safety.Interface.FOM;
using System;
using System.Diagnostics.CodeAnalysis;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.WiringValuesPackages
{
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling",
        Justification = "Readable ATM.")]
    internal class KeepFormerValueSupplier : IValueDbMemberSupplier
    {
        public KeepFormerValueSupplier(IDataMemberResolver dataMemberResolver)
        {
            if (dataMemberResolver == null)
            {
                throw new ArgumentNullException("dataMemberResolver");
            }
            m_DataMemberResolver = dataMemberResolver;
        }

        private const string SourceDbIdentifier = "SourceDB";

        private readonly IDataMemberResolver m_DataMemberResolver;

        public FailsafeLibraryPlusBlockParamType HandledAlgorithm
        {
            get
            {
                return FailsafeLibraryPlusBlockParamType.KeepFormerValue;
            }
        }

        public bool NeedsSupply(ValueDbMemberSupply memberSupply)
        {
            return true;
        }

        public long GetValue(ValueDbMemberSupply memberSupply)
        {
            return GetStoredValue(memberSupply);
        }

        /// <summary>
        /// Falls back to zero when the data block is null or the resolved member's value is null or
        /// empty. A non-empty value is converted with GetValue&lt;long&gt;.
        /// </summary>
        private long GetStoredValue(ValueDbMemberSupply memberSupply)
        {
            var value = 0L;
            var idbBlock = GetDataBlock(memberSupply);
            if (idbBlock != null)
            {
                var dataMember = this.ResolveMember(idbBlock, memberSupply.Source.Target.MemberName);
                if (!(string.IsNullOrEmpty(dataMember.Value)))
                {
                    value = dataMember.GetValue<long>();
                }
            }
            return value;
        }

        private IFDataMember ResolveMember(IFDataBlock idbBlock, string fullMemberName)
        {
            ICompileInterfaceMember ciMember;
            // A member name that cannot be resolved in the block's compile interface raises
            // ArgumentException naming both the member and the block.
            if (!(m_DataMemberResolver.TryResolveCompileInterfaceMember(idbBlock.CompileInterface, fullMemberName, out ciMember)))
            {
                throw new ArgumentException(string.Format("Invalid parameter {0} for {1} compileInterface", fullMemberName, idbBlock));
            }
            return m_DataMemberResolver.ResolveDataMember(ciMember);
        }

        private IFDataBlock GetDataBlock(ValueDbMemberSupply memberSupply)
        {
            // SourceDB is the only accepted target; any other name raises
            // InvalidOperationException listing the expected and actual names.
            if (memberSupply.Source.Target.Name == SourceDbIdentifier)
            {
                return memberSupply.DataBlock;
            }
            throw new InvalidOperationException(
                "The KeepFormerValue supplier has no correct target name information! We expect one of \"" +
                string.Join(",", new string[] { SourceDbIdentifier }) + "\", but was: " + memberSupply.Source.Target.Name);
        }
    }
}
