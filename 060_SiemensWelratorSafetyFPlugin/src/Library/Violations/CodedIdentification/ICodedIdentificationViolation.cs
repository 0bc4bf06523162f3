using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.LibAccess;
using Siemens.Welrator.Safety.Common.Monitoring.Configuration.Data;
using Siemens.Welrator.Safety.FPlugin.Library.Supplement;

namespace Siemens.Welrator.Safety.FPlugin.Library.Violations.CodedIdentification
{
    /// <summary>
    /// IEquatable, so equal violations can be recognized as duplicates when violations are
    /// gathered.
    /// </summary>
    internal interface ICodedIdentificationViolation : IEquatable<ICodedIdentificationViolation>
    {
        string ViolationText { get; set; }
        ValidationState ValidationState { get; set; }
        
        /// <summary>
        /// Read CombinedValue only when HasCombinedValue is true.
        /// </summary>
        int CombinedValue { get; }

        /// <summary>
        /// sometimes no combined value can be calculated and should not be shown
        /// </summary>
        bool HasCombinedValue { get; }

        /// <summary>
        /// an extension on the explanation why the value is wrong shown in the protocol table
        /// i.e.: calculation formula for combined value
        /// </summary>
        string CombinedValueCalculation { get; }
        /// <summary>
        /// The two participants whose values conflict.
        /// </summary>
        Tuple<ViolationData, ViolationData> ViolationParticipants { get; }

        /// <summary>
        /// together with the current ICodedIdentificationViolation instance the ViolationParticipants property
        /// will give the complete set of violations related with the current one
        /// </summary>
        IEnumerable<ICodedIdentificationViolation> RelatedViolations { get; }

        /// <summary>
        /// adds a coded identification viloation that is related with the curren one instance
        /// </summary>
        void AddRelatedViolation(ICodedIdentificationViolation relatedViolation);

        /// <summary>
        /// updates the values of the current and the related violations according to the actual value in the signature repository
        /// </summary>
        void UpdateValues(IDriverBlocksBSignatureRepositoryReader signatureRepositoryReader);


        /// <summary>
        /// updates the values of the current coded identification violation if the bsignature is involved in 
        /// the coded identification
        /// </summary>
        void TryUpdateValue(Guid versionGuid, IBSignature signature);

        /// <summary>
        /// determines if the violation is inclosing the bsignature with the passed in version guid
        /// </summary>
        bool IsBSignatureInvolved(Guid versionGuid, IBSignature signature);

        /// <summary>
        /// True when the block takes part in this violation.
        /// </summary>
        bool IsBlockInvolved(IEngineeringBlock block);

        /// <summary>
        /// provides the collection of all version guids handled with this coded identification violation instance
        /// </summary>
        IEnumerable<Guid> InvolvedVersionGuids { get; }
    }
}
