using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;


namespace Siemens.Welrator.PlcLanguages.VatService.Printing.PropertyAdapters
{
    /// <summary>
    /// Property adapter for the format column
    /// </summary>
    internal class FormatPropertyAdapter : VarLinePropertyAdapterBase
    {
        #region Overrides of VarLinePropertyAdapterBase
        /// <summary>
        /// Gets the used attribute id.
        /// </summary>
        protected override string AttributeId
        {
            get { return "Format"; }
        }

        /// <summary>
        /// Gets the value of the force value format.
        /// </summary>
        protected override object PropertyValue
        {
            get { return VarLinePrinting.FormatString; }
        }
        #endregion

        #region Construction and Destruction
        /// <summary>
        /// Initializes a new instance of the <see cref="FormatPropertyAdapter"/> class. 
        /// </summary>
        public FormatPropertyAdapter(IVarLinePrinting varLinePrinting)
            : base(varLinePrinting)
        { }
        #endregion

        #region Revalidation

        /// <summary>
        /// Revalidates the current value.
        /// </summary>
        /// <returns>
        /// The attribut state of the current value.
        /// </returns>
        protected override long ReValidateCurrentValue()
        {
            // The format column is never validated; any error from before is cleared and state 0
            // is returned.
            ErrorState = ErrorState.Default;
            ErrorDescription = string.Empty;
            return 0L;
        }
        #endregion
    }
}
