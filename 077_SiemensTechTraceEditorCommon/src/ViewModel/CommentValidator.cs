using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.TechTrace.Editor.Common.CultureVariant;

namespace Siemens.TechTrace.Editor.Common.ViewModel
{
    /// <summary>
    /// Validator used for limit the length of comment string.
    /// </summary>
    internal sealed class CommentValidator : LengthValidator
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CommentValidator"/> class.
        /// </summary>
        /// <param name="maximalLength">The maximal length of comment.</param>
        /// <param name="secondLevelValidator">The second level validator.</param>
        public CommentValidator(int maximalLength, IPropertyValidateValue secondLevelValidator = null)
            : base(maximalLength, secondLevelValidator)
        {
        }

        /// <summary>
        /// Creates the error description.
        /// </summary>
        /// <param name="inputLength">Length of the input.</param>
        /// <param name="maximalLength">The maximal length.</param>
        /// <returns>
        /// The error description.
        /// </returns>
        protected override string CreateErrorDescription(int inputLength, int maximalLength)
        {
            // Passes the maximal length as {0} and the input length as {1}, the reverse of this
            // method's parameter order. The localized comment message must use its placeholders in
            // that order, e.g. limit 50 before input 62.
            return string.Format(CommonResource.CommentValidator_TooManyCharacter, maximalLength, inputLength);
        }
    }
}
