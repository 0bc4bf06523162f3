#region Using Directives
using System;

using Siemens.Welrator.PlcLanguages.BlockLogic;
#endregion

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// A structure containing local data for a block used inside block methods to transfer data between them instead of using global variables
    /// </summary>
    public struct ArrayDBCreateParams
    {
        /// <summary>
        /// Parameterized constructor.
        /// </summary>
        /// <param name="typeName">The name of the type to connect/create the array db to.</param>
        /// <param name="lowerBound">Array lower boud</param>
        /// <param name="upperBound">Array upper boud</param>
        /// <param name="hasNamespace">Set to true if the type has an 'outer' namespace.</param>
        /// <param name="internalData">internal data which does not appear in the UI,
        /// but which is applied in the primary method</param>
        public ArrayDBCreateParams(string typeName, int lowerBound, int upperBound, bool hasNamespace = false, InternalData internalData = null)
        {
            // An empty type name is rejected the same way as null, with an ArgumentNullException.
            if (string.IsNullOrEmpty(typeName))
                throw new ArgumentNullException("typeName");

            // Only a zero lower bound is accepted. The upper bound is not checked at all.
            if (lowerBound != 0)
                throw new ArgumentException("As of V12SP1, lowerBound must be 0");

            this.TypeName = typeName;
            this.LowerBound = lowerBound;
            this.UpperBopund = upperBound;
            this.HasNamespace = hasNamespace;
            this.InternalData = internalData;
            // Both HMI flags always start as true. The properties are get-only, so a constructed
            // value cannot change them.
            this.HMIAccessible = true;
            this.HmiWritable = true;
        }

        /// <summary>
        /// Gets the type name.
        /// </summary>
        public string TypeName { get; }

        /// <summary>
        /// Gets the LowerBound.
        /// </summary>
        public int LowerBound { get; }

        /// <summary>
        /// Gets the UpperBopund.
        /// </summary>
        public int UpperBopund { get; }

        /// <summary>
        /// Gets a value indicating whether the type has an 'outer' namespace.
        /// </summary>
        public bool HasNamespace { get; }

        /// <summary>
        /// Gets internal data which is used in the object primary method only but does not appear in the UI.
        /// </summary>
        public InternalData InternalData { get; }

        /// <summary>
        /// Gets a value indicating whether the array DB will be HMI accessible.
        /// </summary>
        public bool HMIAccessible { get; }

        /// <summary>
        /// Gets a value indicating whether the array DB will be HMI writable.
        /// </summary>
        public bool HmiWritable { get; }
    }
}
