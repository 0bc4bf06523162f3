namespace Siemens.TechTrace.Editor.Common.ViewModel
{
    using Siemens.Automation.Basics;
    using Siemens.Automation.Basics.DataBinding;
    using Siemens.TechTrace.Editor.Common.CultureVariant;


    /// <summary>
    /// The author data validator.
    /// </summary>
    internal sealed class AuthorValidator : LengthValidator
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AuthorValidator"/> class.
        /// </summary>
        /// <param name="maximalLength">The maximal length of the author data.</param>
        /// <param name="secondLevelValidator">The second level validator.</param>
        public AuthorValidator(int maximalLength, IPropertyValidateValue secondLevelValidator)
            : base(maximalLength, secondLevelValidator)
        {
        }

        /// <summary>
        /// Creates the error description.
        /// </summary>
        /// <param name="inputLength">Length of the input.</param>
        /// <param name="maximalLength">The maximal length of the author data.</param>
        /// <returns>
        /// The error description.
        /// </returns>
        protected override string CreateErrorDescription(int inputLength, int maximalLength)
        {
            // Passes the maximal length as {0} and the input length as {1}, the reverse of this
            // method's parameter order. The localized text must use its placeholders in that
            // order, e.g. limit 50 before input 62.
            return string.Format(CommonResource.AuthorValidator_TooManyCharacter, maximalLength, inputLength);
        }
    }
}
