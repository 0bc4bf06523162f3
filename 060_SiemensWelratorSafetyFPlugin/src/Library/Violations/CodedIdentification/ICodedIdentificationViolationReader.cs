using System;
using System.Collections.Generic;

using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.LibAccess;
using Siemens.Welrator.Safety.FPlugin.Library.Supplement;

namespace Siemens.Welrator.Safety.FPlugin.Library.Violations.CodedIdentification
{
    /// <summary>
    /// Validates a block against a set of previously collected coded identification violations
    /// </summary>
    internal interface ICodedIdentificationViolationReader
    {
        /// <summary>
        /// All ViolationsDatabases stored by this instance
        /// </summary>
        IEnumerable<IViolationDatabase> ValidationDatabases { get; }

        /// <summary>
        /// Executes a full reread of the violations to show
        /// </summary>
        void Exectute(IDriverBlocksBSignatureRepositoryReader signatureRepositoryReader);

        /// <summary>
        /// Validate the stored violation against its blocks and placements to delete the all the invalid ones and get the valid viols
        /// </summary>
        /// <param name="violations">the valid violations</param>
        void Validate(IDriverBlocksBSignatureRepositoryReader signatureRepositoryReader, out IEnumerable<ICodedIdentificationViolation> violations);

        /// <summary>
        /// Validate a given block in the provided version guid against the stored violations
        /// </summary>
        bool Validate(Guid versionGuid, IBSignature bSignature, out IEnumerable<ICodedIdentificationViolation> violations);

        /// <summary>
        /// Test whether a given engineering block is an instance block for a block defined in the database
        /// </summary>
        bool IsBlockInvolved(IEngineeringBlock block);

        /// <summary>
        /// Fully update the violation database and validate against it.
        /// Use this whenever onlineStatus changes.
        /// </summary>
        void UpdateRepositoryAndValidate(IDriverBlocksBSignatureRepositoryReader signatureRepositoryReader);

        /// <summary>
        /// Update the DB contents of a given signature.
        /// Reset validation result of the databases, which use that signature.
        /// </summary>
        void UpdateSignatureValueAndValidate(IDriverBlocksBSignatureRepositoryReader signatureRepositoryReader,
            IBSignature signature);
    }

    /// <summary>
    /// Outcome of validating a violation database; Unknown marks a result that has been reset and
    /// not yet recomputed.
    /// </summary>
    internal enum ValidationState
    {
        Unknown,
        Valid,
        Invalid
    }

    /// <summary>
    /// Kind of coded identification rule a stored violation breaks.
    /// </summary>
    internal enum ViolationType
    {
        /// <summary>
        /// Unknown is never assigned directly in code but is kept as the default value of the enum.
        /// </summary>
        [Siemens.Welrator.Safety.Interface.InternalQuality.Annotations.UsedImplicitly]
        Unknown,

        /// <summary>
        /// EvenSum, UniqueSum and UniqueDifference name arithmetic conditions on coded
        /// identifications; DifferentSignature names a signature mismatch.
        /// </summary>
        EvenSum,
        UniqueSum,
        UniqueDifference,
        DifferentSignature,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        MaxDistance = 5,
        MinDistance = 6,
    }
}
