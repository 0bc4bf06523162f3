using System.Linq;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// Represents an openness blank attributes (special text attribute)
    /// </summary>    
    public class BlankAttributesOpns : SpecialTextAttributesOpns
    {
        /// <summary>
        /// Ctor
        /// </summary>
        public BlankAttributesOpns()
            : base()
        {            
        }

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="UId">the uid</param>
        /// <param name="numOfText">the number of special text value</param>
        public BlankAttributesOpns(int UId, int numOfText)
            : base(UId, numOfText)
        {
        }

        /// <summary>
        /// Copy ctor
        /// </summary>
        /// <param name="opns">reference to another blank attributes object</param>
        public BlankAttributesOpns(BlankAttributesOpns opns)
            : base(opns)
        {
        }

        /// <summary>
        /// Validates the number of special text during import.
        /// </summary>
        /// <param name="value">value in question</param>
        protected override void Validate(int value)
        {
            if (!this.IsValid(value))
            {
                // The feedback names the element, the rejected value and this object's own UId.
                throw new Automation.CommonServices.UserException(
                    "FeedbackOpenness",
                    "Openness_FeedBack_InvalidValue",
                    "Blank",
                    value.ToString(),
                    this.UId.ToString());
            }
        }

        /// <summary>
        /// Validates the number of special text value during import.
        /// </summary>
        /// <param name="value">value in question</param>
        /// <returns>true if the value is valid, otherwise false</returns>
        protected override bool IsValid(int value)
        {
            // The accepted range is 1 through Max - 1. Max itself is rejected, so with Max = 10
            // the values 1 to 9 pass and 0 or 10 fail.
            if (value < 1 || value >= this.Max)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The instance is to be cloned 
        /// </summary>
        /// <returns>Returns a new instance</returns>
        public override object Clone()
        {
            return new BlankAttributesOpns(this);
        }
    }
}
