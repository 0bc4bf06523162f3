namespace Siemens.Welrator.Safety.Compiler.Common.WiringValuesPackages
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Interface;
    using Interface.CompileInterface;
    using Interface.FOM;
    using Interface.FOM.FBlockExtensions;
    using Interface.KnowHow;
    using FailsafeLibraryPlusBlockParamType = global::Siemens.Welrator.Safety.Interface.FailsafeLibraryPlusBlockParamType;
    using ICompileInterfaceMember = global::Siemens.Welrator.Safety.Interface.CompileInterface.ICompileInterfaceMember;

    /// <summary>
    /// Value supplier for getting the sum of the array b signatures.
    /// </summary>
    internal class ArrayBSignatureSumValueSupplier : CoverValueSupplierBase
    {
        private readonly IArrayBSignaturesValueSupplier m_ArrayBSignaturesValueSupplier;

        /// <inheritdoc />
        public override FailsafeLibraryPlusBlockParamType HandledAlgorithm => FailsafeLibraryPlusBlockParamType.ArrayBSignatureSum;

        public ArrayBSignatureSumValueSupplier(IArrayBSignaturesValueSupplier arrayBSignaturesValueSupplier)
        {
            // No null check here, unlike the other suppliers; a null supplier fails only when
            // GetValue runs.
            m_ArrayBSignaturesValueSupplier = arrayBSignaturesValueSupplier;
        }

        /// <inheritdoc />
        protected override long GetValue()
        {
            // Each signature is cast to UInt32 before summing; the sum is taken as a long.
            return this.m_ArrayBSignaturesValueSupplier.GetValues(
                this.MemberSupply.DataBlock,
                ((IFBlock)this.MemberSupply.DataMember.Parent.MultiInstanceBlock).GetFBlockExtension<IFLibraryBlock>().LibraryPartDisplayName,
                this.SecondaryTargetMemberName,
                this.GetArrayMemberToBeInitializeds(),
                this.MemberSupply.Source.AlgorithmAttributes.Single(t => t.Type == AlgorithmAttributeType.FModuleBSignatureType).Value).Sum(t => (UInt32)t);
        }

        private IEnumerable<ICompileInterfaceMember> GetArrayMemberToBeInitializeds()
        {
            var algorithmAttributeNumberOfItemsFromEnd = this.MemberSupply.Source.AlgorithmAttributes.Single(t => t.Type == AlgorithmAttributeType.IndexFromEnd);
            // Number of trailing array elements to leave out; it must parse as an integer.
            var numberOfItemsFromEnd = Int32.Parse(algorithmAttributeNumberOfItemsFromEnd.Value);
            var cifChildren = this.MemberSupply.DataBlock.CompileInterface.GetChildByName(this.MemberSupply.Source.Target.MemberName).Children.ToList();
            var numberOfItems = cifChildren.Count();
            // Take with a count of zero or less returns no elements, so a count at or above the
            // length gives a sum of 0.
            return cifChildren.Take(numberOfItems - numberOfItemsFromEnd);
        }

        /// <summary>
        /// Gets the name of the target member for the secondary wiring.
        /// </summary>
        /// <returns>The name of the target member for the secondary wiring.</returns>
        public string SecondaryTargetMemberName =>
            this.MemberSupply.Source.AlgorithmAttributes.Single(t => t.Type == AlgorithmAttributeType.SecondaryTargetMemberName).Value;
    }
}
