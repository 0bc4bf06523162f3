using System;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData
{
    /// <summary>
    /// Pairs a reference source value with its destination. Both must be non-null when constructed,
    /// but the setters accept any value later.
    /// </summary>
    class ReferenceWiringContext : IReferenceWiringContext
    {
        public IInterfaceValue ReferenceValueSource { get; set; }

        public IInterfaceValue ReferenceValueDestination { get; set; }

        /// <summary>
        /// The source is the real memory the reference points to, seen from the calling block; the destination is
        /// the value in the called block's data. Null where a value belongs to no block evaluable.
        /// </summary>
        public IBlockEvtalinble CallerEvtalinble => (ReferenceValueSource as IEvtalinbleValue)?.BlockEvtalinble;

        public IBlockEvtalinble CalledEvtalinble => (ReferenceValueDestination as IEvtalinbleValue)?.BlockEvtalinble;

        /// <summary>
        /// Set by whoever wires the pair for the first time; false until then.
        /// </summary>
        public bool IsFirstWiring { get; set; }

        public ReferenceWiringContext(IInterfaceValue referenceValueSource, IInterfaceValue referenceValueDestination)
        {
            if (referenceValueSource == null)
            {
                throw new ArgumentNullException(nameof(referenceValueSource));
            }

            if (referenceValueDestination == null)
            {
                throw new ArgumentNullException(nameof(referenceValueDestination));
            }
            ReferenceValueSource = referenceValueSource;
            ReferenceValueDestination = referenceValueDestination;
        }
    }
}
