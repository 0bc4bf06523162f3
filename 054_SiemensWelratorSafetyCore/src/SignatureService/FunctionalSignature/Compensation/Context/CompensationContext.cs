using Siemens.Welrator.Safety.Interface.DocumentHandling;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.SignatureService;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Compensation.Context
{
    /// <summary>
    /// CompensationContext class definition
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "CompensationContext provides information about a complete compensation")]
    internal class CompensationContext : ICompensationContext
    {
        /// <summary>
        /// Creates a new compensation context with all needed informations
        /// </summary>
        /// <param name="fCpu">CPU to compensate</param>
        /// <param name="oldFunctionalSignatureVersion">The version the current internal signatures has</param>
        /// <param name="newFunctionalSignatureVersion">The version which is set at CPU and has to be viewed</param>
        /// <param name="functionalSignatureTypesToCompensate">List of signature types which should be compensated</param>
        /// <param name="objectsToCompensate">Optional list of objects to compensate</param>
        /// <param name="verifyMatchOfNewlyCalculatedOldSignaturesWithStoredBlockSignature">True if match should be verified</param>
        /// <returns></returns>
        public static ICompensationContext CreateNew(IFCpu fCpu,
            FunctionalSignatureVersion oldFunctionalSignatureVersion, 
            FunctionalSignatureVersion newFunctionalSignatureVersion,
            IEnumerable<FunctionalSignatureType> functionalSignatureTypesToCompensate,
            bool verifyMatchOfNewlyCalculatedOldSignaturesWithStoredBlockSignature,
            HashSet<IFObject> objectsToCompensate = null)
        {
            // Forwards to the constructor so callers can build the context through the interface
            // type.
            return new CompensationContext(fCpu, oldFunctionalSignatureVersion,
                newFunctionalSignatureVersion, functionalSignatureTypesToCompensate, verifyMatchOfNewlyCalculatedOldSignaturesWithStoredBlockSignature,objectsToCompensate);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CompensationContext"/> class.
        /// </summary>
        /// <param name="fCpu">CPU to compensate</param>
        /// <param name="oldFunctionalSignatureVersion">The version the current internal signatures has</param>
        /// <param name="newFunctionalSignatureVersion">The version which is set at CPU and has to be viewed</param>
        /// <param name="functionalSignatureTypesToCompensate">List of signature types which should be compensated</param>
        /// <param name="objectsToCompensate">Optional list of objects to compensate</param>
        /// <param name="verifyMatchOfNewlyCalculatedOldSignaturesWithStoredBlockSignature">True if match should be verified</param>
        public CompensationContext(IFCpu fCpu,
            FunctionalSignatureVersion oldFunctionalSignatureVersion,
            FunctionalSignatureVersion newFunctionalSignatureVersion,
            IEnumerable<FunctionalSignatureType> functionalSignatureTypesToCompensate, 
            bool verifyMatchOfNewlyCalculatedOldSignaturesWithStoredBlockSignature, 
            HashSet<IFObject> objectsToCompensate = null)
        {
            // A null CPU or signature type list fails here instead of later, inside a compensator.
            this.FCpu = fCpu ?? throw new ArgumentNullException(nameof(fCpu));
            // The versions are enum values and are stored unchecked, so old and new may be equal.
            this.OldFunctionalSignatureVersion = oldFunctionalSignatureVersion;
            this.NewFunctionalSignatureVersion = newFunctionalSignatureVersion;
            // An empty list is accepted; only null is rejected.
            this.FunctionalSignatureTypesToCompensate = functionalSignatureTypesToCompensate ?? throw new ArgumentNullException(nameof(functionalSignatureTypesToCompensate));
            // Null is allowed here and is kept as null rather than being replaced by an empty set,
            // so readers of ObjectsToCompensate must handle null.
            this.ObjectsToCompensate = objectsToCompensate;
            // Stored as given; whether the check runs depends on the compensator that reads this
            // context.
            this.VerifyMatchOfNewlyCalculatedOldSignaturesWithStoredBlockSignature = verifyMatchOfNewlyCalculatedOldSignaturesWithStoredBlockSignature;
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
        public FunctionalSignatureVersion OldFunctionalSignatureVersion { get; }

        /// <summary>
        /// Gets the new version of compensation target.
        /// </summary>
        /// <value>
        /// The version of new compensation target.
        /// </value>
        public FunctionalSignatureVersion NewFunctionalSignatureVersion { get; }

        /// <summary>
        /// Gets the signature types to be compensated.
        /// </summary>
        /// <value>
        /// The signature types to be compensated.
        /// </value>
        public IEnumerable<FunctionalSignatureType> FunctionalSignatureTypesToCompensate { get; }

        /// <summary>
        /// Gets the objects to compensate.
        /// </summary>
        /// <value>
        /// The object to compensate.
        /// </value>
        public HashSet<IFObject> ObjectsToCompensate { get; }

        /// <summary>
        /// Gets the boolean that defines if matchability should be checked
        /// </summary>
        public bool VerifyMatchOfNewlyCalculatedOldSignaturesWithStoredBlockSignature { get; }
    }
}
