using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.TechTrace.Editor.Common.CultureVariant;

namespace Siemens.TechTrace.Editor.Common.ViewModel
{
    /// <summary>
    /// A validator used for limit the length of a unit string.
    /// </summary>
    internal class UnitLengthValidator : LengthValidator
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UnitLengthValidator"/> class.
        /// </summary>
        /// <param name="maximalLength">The maximal length.</param>
        /// <param name="secondLevelValidator">The second level validator.</param>
        public UnitLengthValidator(int maximalLength, IPropertyValidateValue secondLevelValidator)
            : base(maximalLength, secondLevelValidator)
        {
        }

        /// <summary>
        /// Creates the error description.
        /// </summary>
        /// <param name="inputLength">Length of the input.</param>
        /// <param name="maximalLength">The maximal length of unit.</param>
        /// <returns>
        /// The error description.
        /// </returns>
        protected override string CreateErrorDescription(int inputLength, int maximalLength)
        {
            // Passes the maximal length as {0} and the input length as {1}, the reverse of this
            // method's parameter order. The localized unit message must use its placeholders in
            // that order, e.g. limit 10 before input 14.
            return string.Format(CommonResource.UnitLengthValidator_TooManyCharacter, maximalLength, inputLength);
        }
    }
}
