/*
 * Declares a store of coded identification violations grouped under one ViolationTypeIdentifier.
 * Violations enter one at a time through AddViolation and are then checked in one of two ways: in
 * bulk against a signature repository reader, or for a single block signature in a given version
 * guid. Either way the invalid violations come back through an out parameter.
 */
using System;
using System.Collections.Generic;

using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.LibAccess;
using Siemens.Welrator.Safety.FPlugin.Library.Supplement;

namespace Siemens.Welrator.Safety.FPlugin.Library.Violations.CodedIdentification
{
    /// <summary>
    /// Holds the coded identification violations of one violation type
    /// </summary>
    internal interface IViolationDatabase
    {
        ViolationTypeIdentifier ViolationTypeIdentifier { get; }

        IEnumerable<ICodedIdentificationViolation> Violations { get; }

        void AddViolation(ICodedIdentificationViolation codedIdentificationViolation);

        void Validate(IDriverBlocksBSignatureRepositoryReader signatureRepositoryReader, out IEnumerable<ICodedIdentificationViolation> invalidViolations);

        /// <summary>
        /// Answers with a bool and also hands back the offending entries, so a caller gets both the
        /// verdict and what caused it.
        /// </summary>
        bool IsValid(Guid versionGuid, IBSignature bSignature, out IEnumerable<ICodedIdentificationViolation> invalidViolations);

        bool IsBlockInvolved(IEngineeringBlock block);

        void UpdateRepositoryAndValidate(IDriverBlocksBSignatureRepositoryReader signatureRepositoryReader);

        void UpdateBSignatureValueAndValidate(IDriverBlocksBSignatureRepositoryReader signatureRepositoryReader,
            IBSignature signature);
    }
}
