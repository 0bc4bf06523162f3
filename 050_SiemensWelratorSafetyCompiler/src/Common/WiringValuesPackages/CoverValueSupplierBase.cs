/*
 * Base class for suppliers that read cover data blocks. Both public entry points reject a null
 * supply, store it in MemberSupply, and then call the derived parameterless GetValue or the
 * private NeedsSupply. Derived code therefore reads the current data block only through
 * MemberSupply or FCommunication. That state stays on the instance between calls, so derived code
 * always sees the most recently passed supply.
 */
using System;
using Siemens.Welrator.Safety.Compiler.Interfaces.Compiler.BlockSupply;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Compiler.BlockSupply;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Compiler.Common.WiringValuesPackages
{
    internal abstract class CoverValueSupplierBase : IValueDbMemberSupplier
    {
        public abstract FailsafeLibraryPlusBlockParamType HandledAlgorithm { get; }

        protected abstract long GetValue();

        public bool NeedsSupply(ValueDbMemberSupply memberSupply)
        {
            if (memberSupply == null) throw new ArgumentNullException("memberSupply");
            // The supply must be stored before the check, because derived code reads MemberSupply
            // rather than a parameter.
            MemberSupply = memberSupply;
            return NeedsSupply();
        }

        public long GetValue(ValueDbMemberSupply memberSupply)
        {
            if (memberSupply == null) throw new ArgumentNullException("memberSupply");
            MemberSupply = memberSupply;
            return GetValue();
        }

        protected ValueDbMemberSupply MemberSupply
        {
            get;
            private set;
        }

        /// <summary>
        /// Works only when the current data block carries a communication cover extension.
        /// </summary>
        protected IFCommunication FCommunication => MemberSupply.DataBlock.GetFBlockExtension<ICommunicationCoverInstance>().FCommunication;

        /// <summary>
        /// Every supply is accepted, so NeedsSupply always returns true for a non-null argument.
        /// </summary>
        private bool NeedsSupply()
        {
            return true;
        }
    }
}
