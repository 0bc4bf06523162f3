using System;
using System.Linq;
using Siemens.Welrator.Safety.Compiler.Interfaces.Compiler.BlockSupply;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.Compiler.BlockSupply;

namespace Siemens.Welrator.Safety.Compiler.Common.WiringValuesPackages
{
    /// <summary>
    /// abstract class for supplying data from a single call.
    /// </summary>
    internal abstract class FromSingleCallBase : IValueDbMemberSupplier
    {
        /// <summary>
        /// Gets the algorithm the data supplier is handling.
        /// </summary>
        /// <value>
        /// The algorithm.
        /// </value>
        public abstract FailsafeLibraryPlusBlockParamType HandledAlgorithm { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="FromSingleCallBase" /> class.
        /// </summary>
        /// <param name="plainTree"> The plain tree.</param>
        protected FromSingleCallBase(IPlainTree plainTree)
        {
            // Rejected here so every subclass can use PlainTree without a check.
            if (plainTree == null)
            {
                throw new ArgumentNullException("plainTree");
            }

            PlainTree = plainTree;
        }

        /// <summary>
        /// Gets array values. This is not used by the supplier.
        /// </summary>
        /// <param name="memberSupply">The namespace local data type member supply including the source and target information.</param>
        /// <returns>An empty long array.</returns>
        public long[] GetArrayValues(ValueDbMemberSupply memberSupply)
        {
            // Always empty; this supplier only yields single values.
            return new long[0];
        }

        /// <summary>
        /// Gets the value for a member of the data block.
        /// </summary>
        /// <param name="memberSupply">The namespace local data type member supply including the source and target information.</param>
        /// <returns>A value for the target member.</returns>
        public long GetValue(ValueDbMemberSupply memberSupply)
        {
            if (memberSupply == null)
            {
                throw new ArgumentNullException("memberSupply");
            }

            // State is stored on the instance before the abstract GetValue runs, so subclasses
            // read it through properties; one instance must not serve two calls at the same time.
            MemberSupply = memberSupply;
            PlainCallable = GetPlainCallable();

            return GetValue();
        }

        /// <summary>
        ///     Get the callable of the plain tree whose instance data block belongs to the plain block.
        /// </summary>
        /// <returns>
        ///     A call to an instance of this block type.
        /// </returns>
        private IPlainCallable GetPlainCallable()
        {
            // The data block must be an IFBlock with a coded block extension, otherwise the cast
            // or lookup fails.
            var plainBlock = ((IFBlock)MemberSupply.DataBlock).GetFBlockExtension<IFCodedBlock>().PlainBlock;

            // Exactly one callable must use the plain block as its instance data block; none or
            // several throw.
            return PlainTree.Callables.Single(t => t.HasInstanceDataBlock && t.InstanceDataBlock.Equals(plainBlock.FBlock));
        }

        /// <summary>
        /// Gets the value from optional parameter.
        /// </summary>
        /// <param name="optionalParameterType">Type of the optional parameter.</param>
        /// <returns>The value of the optional parameter.</returns>
        protected long GetValueFromOptionalParameter(OptionalParameterType optionalParameterType)
        {
            // The callable must be called exactly once and that call must carry exactly one
            // optional parameter of this type.
            return this.PlainCallable.AllCallsOfCallable.Single().OptionalParameters.Single(t => t.ParameterType == optionalParameterType).GetParameterValue<long>();
        }

        /// <summary>
        /// Abstract method for getting a certain value for a member of the data block.
        /// </summary>
        /// <returns>A value for the target member.</returns>
        protected abstract long GetValue();

        /// <summary>
        /// Gets the plain callable.
        /// </summary>
        /// <value>
        /// The plain callable.
        /// </value>
        protected IPlainCallable PlainCallable { get; private set; }

        /// <summary>
        /// The member the target is about to supply.
        /// </summary>
        protected ValueDbMemberSupply MemberSupply { get; private set; }

        /// <summary>
        /// Gets the plain tree.
        /// </summary>
        /// <value>
        /// The plain tree.
        /// </value>
        protected IPlainTree PlainTree { get; }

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
    }
}
