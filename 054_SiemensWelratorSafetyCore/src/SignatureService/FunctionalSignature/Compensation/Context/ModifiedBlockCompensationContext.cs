using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Compensation.Context
{
    /// <summary>
    /// CompensationContext class definition
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "CompensationContext provides information about a complete compensation")]
    internal class ModifiedBlockCompensationContext : IModifiedBlockCompensationContext
    {
        /// <summary>
        /// Creates a new compensation context with all needed informations
        /// </summary>
        /// <param name="fCpu">CPU to compensate</param>
        /// <param name="calculatedElementSignatures">Element signatures of objects to compensate</param>
        /// <returns></returns>
        public static IModifiedBlockCompensationContext CreateNew(IFCpu fCpu,
            IDictionary<IFObject, IDictionary<FSignatureType, uint>> calculatedElementSignatures)
        {
            // Forwards to the constructor so callers can build the context through the interface
            // type.
            return new ModifiedBlockCompensationContext(fCpu,
                calculatedElementSignatures);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ModifiedBlockCompensationContext"/> class.
        /// </summary>
        /// <param name="fCpu">CPU to compensate</param>
        /// <param name="calculatedElementSignatures">Element signatures of objects to compensate</param>
        public ModifiedBlockCompensationContext(IFCpu fCpu,
            IDictionary<IFObject, IDictionary<FSignatureType, uint>> calculatedElementSignatures)
        {
            // The CPU and the signature map are both required.
            this.FCpu = fCpu ?? throw new ArgumentNullException(nameof(fCpu));
            this.CalculatedCurrentSignatures = calculatedElementSignatures ?? throw new ArgumentNullException(nameof(calculatedElementSignatures));
            // The objects to compensate are the keys of the map, so every object in the set is
            // sure to have an entry in CalculatedCurrentSignatures. The set is a snapshot, so keys
            // added to the map later are not in it.
            this.ObjectsToCompensate = new HashSet<IFObject>(CalculatedCurrentSignatures.Keys);
        }

        /// <summary>
        /// Gets the f CPU.
        /// </summary>
        /// <value>
        /// The f CPU.
        /// </value>
        public IFCpu FCpu { get; }

        /// <summary>
        /// Gets the old version of compensation target.
        /// </summary>
        /// <value>
        /// The version of old compensation target.
        /// </value>
        public FunctionalSignatureVersion OldFunctionalSignatureVersion
        {
            // This context carries no version change. Both versions report V0 and the compensator
            // reads the target version from each block's stored compensation data.
            get { return FunctionalSignatureVersion.V0_NoCompensationNeeded; }
        }

        /// <summary>
        /// Gets the new version of compensation target.
        /// </summary>
        /// <value>
        /// The version of new compensation target.
        /// </value>
        public FunctionalSignatureVersion NewFunctionalSignatureVersion
        {
            get { return FunctionalSignatureVersion.V0_NoCompensationNeeded; }
        }

        /// <summary>
        /// Gets the signature types to be compensated.
        /// </summary>
        /// <value>
        /// The signature types to be compensated.
        /// </value>
        public IEnumerable<FunctionalSignatureType> FunctionalSignatureTypesToCompensate
        {
            // An empty list, since the signatures to check come from CalculatedCurrentSignatures
            // and not from a list of types.
            get { return Enumerable.Empty<FunctionalSignatureType>(); }
        }

        /// <summary>
        /// Gets the objects to compensate.
        /// </summary>
        /// <value>
        /// The object to compensate.
        /// </value>
        public HashSet<IFObject> ObjectsToCompensate { get; }

        /// <summary>
        /// Gets a dictionary with object signature maps
        /// </summary>
        public IDictionary<IFObject, IDictionary<FSignatureType, uint>> CalculatedCurrentSignatures { get; }


        /// <summary>
        /// Gets the boolean that defines if matchability should be checked
        /// </summary>
        public bool VerifyMatchOfNewlyCalculatedOldSignaturesWithStoredBlockSignature
        {
            // Always true for modified blocks; callers cannot turn the check off.
            get { return true;  }
        }
    }
}
