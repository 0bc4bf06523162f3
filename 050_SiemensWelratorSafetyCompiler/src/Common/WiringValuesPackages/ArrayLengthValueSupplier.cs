using System;
using System.Linq;
using Siemens.Welrator.Safety.Compiler.Interfaces.Compiler.BlockSupply;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Compiler.BlockSupply;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Common.WiringValuesPackages
{
    /// <summary>
    /// Provides values for the ArraySize of the target DB.
    /// </summary>
    /// <seealso cref="Siemens.Welrator.Safety.Compiler.Interfaces.Compiler.BlockSupply.IValueDbMemberSupplier" />
    internal class ArrayLengthValueSupplier : IValueDbMemberSupplier
    {
        /// <summary>
        /// Gets the algorithm the data supplier is handling.
        /// </summary>
        /// <value>
        /// The algorithm.
        /// </value>
        public FailsafeLibraryPlusBlockParamType HandledAlgorithm
        {
            get { return FailsafeLibraryPlusBlockParamType.ArraySize; }
        }

        /// <summary>
        /// Determines whether the member supply needs to provide a coded value.
        /// </summary>
        /// <param name="memberSupply">The namespace local data type member supply including the source and target information.</param>
        /// <returns>true if is value needs to supplied; false otherwise.</returns>
        public bool NeedsSupply(ValueDbMemberSupply memberSupply)
        {
            if (memberSupply == null)
            {
                throw new ArgumentNullException("memberSupply");
            }

            return true;
        }

        /// <summary>
        /// Returns the element count of a fixed-size array member of the data block.
        /// </summary>
        public long GetValue(ValueDbMemberSupply memberSupply)
        {
            if (memberSupply == null)
            {
                throw new ArgumentNullException("memberSupply");
            }

            ICompileInterfaceMember arrayMember;
            arrayMember = memberSupply.DataBlock.CompileInterface.GetChildByNameOrDefault(memberSupply.Source.Target.MemberName);

            // The member must be a structure but not a generic array; a missing member is reported
            // with the same message as a wrong kind.
            if (arrayMember == null || arrayMember.AreYouNotA(DataMemberContext.Structure) || arrayMember.AreYouA(DataMemberContext.Array))
            {
                throw new InvalidOperationException(memberSupply.Source.Target.MemberName + " must be a non generic array.");
            }

            // The count of children is the value, so an array with three elements gives 3.
            return arrayMember.Children.Count();
        }
    }
}
