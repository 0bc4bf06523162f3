using Siemens.Automation.Basics;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Openness.Exceptions
{
    /// <summary>
    /// Exception which identifies situation if <see cref="Siemens.Automation.Basics.AttributeSetException"/> occurs
    /// during setting an attribute's value.
    /// </summary>
    public class BaseIdAttributeSetException : FailsafeUserException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BaseIdAttributeSetException"/> class.
        /// </summary>
        /// <param name="attributeName">Name of the attribute with locally changed base id value.</param>
        public BaseIdAttributeSetException(string attributeName)
            : base(
                "FeedbackSafetyTia",
                FeedbackMessage.SettingOfTiaObjectsNumberingNotAvailableBecauseOfDifferentNumbering,
                attributeName)
        {
        }
    }
}
