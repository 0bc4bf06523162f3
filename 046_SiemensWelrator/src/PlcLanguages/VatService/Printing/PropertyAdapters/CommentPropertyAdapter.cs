using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.Lang.Model.Debugging;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;


namespace Siemens.Welrator.PlcLanguages.VatService.Printing.PropertyAdapters
{
    /// <summary>
    /// Property adapter for the comment column
    /// </summary>
    internal class CommentPropertyAdapter : VarLinePropertyAdapterBase
    {
        #region Overrides of VarLinePropertyAdapterBase
        /// <summary>
        /// Gets the used attribute id.
        /// </summary>
        protected override string AttributeId
        {
            get { return "Comment"; }
        }

        /// <summary>
        /// Gets the value of the comment.
        /// </summary>
        protected override object PropertyValue
        {
            get { return VarLinePrinting.Comment; }
        }
        #endregion

        #region Construction and Destruction
        /// <summary>
        /// Initializes a new instance of the <see cref="CommentPropertyAdapter"/> class. 
        /// </summary>
        public CommentPropertyAdapter(IVarLinePrinting varLinePrinting)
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
            // Comments are never validated; any error from before is cleared and state 0 is
            // returned.
            ErrorState = ErrorState.Default;
            ErrorDescription = string.Empty;
            return 0L;
        }
        #endregion
    }
}
