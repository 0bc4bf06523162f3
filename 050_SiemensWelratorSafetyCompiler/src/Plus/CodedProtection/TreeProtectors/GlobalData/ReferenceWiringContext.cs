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
