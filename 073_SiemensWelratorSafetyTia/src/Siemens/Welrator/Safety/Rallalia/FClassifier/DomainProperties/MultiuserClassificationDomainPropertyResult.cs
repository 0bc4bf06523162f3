/*
 * Immutable result pairing a multi-user-edit flag with a multilingual rationale. Instances come
 * only from the static CreateResult overloads, because the constructor is private, and those
 * overloads demand a rationale whenever editing is not allowed.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.FailSafe;

namespace Siemens.Welrator.Safety.Rallalia.FClassifier.DomainProperties
{
    /// <inheritdoc />
    internal class MultiuserClassificationDomainPropertyResult
        : IDomainPropertyResult
    {
        private MultiuserClassificationDomainPropertyResult(bool isEditable, MultilingualText multilingualText)
        {
            IsMultiUserEditable = isEditable;
            Rationale = multilingualText;
        }

        public bool IsMultiUserEditable { get; }

        public MultilingualText Rationale { get; }

        public static IDomainPropertyResult CreateResult(bool isEditable, MultilingualText multilingualText)
        {
            // A non-editable result without a rationale is rejected, while an editable one may
            // carry a null rationale; for example CreateResult(false) throws and
            // CreateResult(true) succeeds.
            if (!isEditable && multilingualText == null)
            {
                throw new ArgumentException("Please state a reason, why it is not possible to allow multi user edit.");
            }

            return new MultiuserClassificationDomainPropertyResult(isEditable, multilingualText);
        }

        /// <summary>
        /// This overload stores a null rationale and applies the same check as the overload above.
        /// </summary>
        public static IDomainPropertyResult CreateResult(bool isEditable)
        {
            return CreateResult(isEditable, null);
        }
    }
}
