using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using System;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    ///   NewLine Attribute Class
    /// </summary>
    public class NewLineAttributesOpns : SpecialTextAttributesOpns
    {

        #region Constructors

        /// <summary>
        /// SpecialTextAttributes  Default Constructor
        /// </summary>
        public NewLineAttributesOpns()
        {

        }

        /// <summary>
        /// SpecialTextAttributes  Overloaded Constructor.
        /// </summary>
        public NewLineAttributesOpns(int UId, int numOfText)
            : base(UId, numOfText)
        {
        }

        /// <summary>
        /// NewLineAttributes constructor
        /// </summary>
        /// <param name="isUIdDefined">uid defined for this attributes</param>
        /// <param name="uId">the UID</param>
        public NewLineAttributesOpns(bool isUIdDefined, int uId)
        {
            // Sets the fields directly without validating the UId.
            this.IsUIdDefined = isUIdDefined;
            this.UId = uId;
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="opns">The instance to copy.</param>
        public NewLineAttributesOpns(NewLineAttributesOpns opns)
            : base(opns)
        {

        }

        #endregion

        #region ISpecialText Members

        /// <summary>
        /// Internal method to Validate NewLine.
        /// </summary>
        /// <param name="value">Value to be validated. </param>
        protected override void Validate(int value)
        {
            if (!IsValid(value))
            {
                // The error names the offending value and this element's UId.
                throw new UserException("FeedbackOpenness", "Openness_FeedBack_InvalidValue", (MultilingualText)"NewLine", (MultilingualText)value.ToString(), (MultilingualText)this.UId.ToString());
            }
        }

        /// <summary>
        /// Determine whether the value is in the valid range
        /// </summary>
        /// <param name="value">The value to check.</param>
        /// <returns>true if the value is valid</returns>
        protected override bool IsValid(int value)
        {
            // Valid range is 1 to Max - 1; for example with Max 10 the values 1 to 9 pass, while 0
            // and 10 fail.
            if (value < 1 || value >= this.Max)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Clone method
        /// </summary>
        /// <returns>A copy of this instance.</returns>
        public override object Clone()
        {
            return new NewLineAttributesOpns(this);
        }

        #endregion
    }
}
