namespace Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.LREFUpdate
{
    /// <summary>
    /// Class encapsulates the FLD update return parameters.
    /// Encapsulating the return parameters gives the flexibility to change the
    /// return parameters without changing the interface (FldNetUpdateDocument.UpdateFld).
    /// </summary>
    internal class UpdateParameterReturnState
    {
        /// <summary>
        /// All four flags start false, so a new instance is the neutral value for the | operator: x
        /// | new UpdateParameterReturnState() has the same flags as x.
        /// </summary>
        public UpdateParameterReturnState()
        {
        }

        /// <summary>
        /// Checks two flags of this instance and returns true,
        /// if at least one flag is set to true.
        /// </summary>
        /// <returns>true if the abort or the error flag of this instance is set to true; otherwise false.</returns>
        public bool IsErrorOrAbortFlagSet()
        {
            // UpdateRequired and NetChanged are not considered here, so a state can need an update
            // or report a changed net and still return false.
            return Error || Abort;
        }
        #region Data

        /// <summary>
        /// property for the return parameter if an update a lref is required.
        /// </summary>
        public bool UpdateRequired
        {
            get { return m_UpdateRequired; }
            set { m_UpdateRequired = value; }
        }


        /// <summary>
        /// property for the return parameter if an error has occurred.
        /// </summary>
        public bool Error
        {
            get { return m_Error; }
            set { m_Error = value; }
        }



        /// <summary>
        /// property for the return parameter if the net has been changed.
        /// </summary>
        public bool NetChanged
        {
            get { return m_NetChanged; }
            set { m_NetChanged = value; }
        }



        /// <summary>
        /// property for the return parameter if the update process has been aborted.
        /// </summary>
        public bool Abort
        {
            get { return m_Abort; }
            set { m_Abort = value; }
        }
        #endregion // Data

        /// <summary>
        /// operator overloading to make the values of the class usable
        /// in if (a|b) expressions
        /// </summary>
        /// <param name="a">1st operand</param>
        /// <param name="b">2nd operand</param>
        /// <returns>the result of an ored expression (a|b)</returns>
        public static UpdateParameterReturnState operator |(UpdateParameterReturnState a, UpdateParameterReturnState b)
        {
            // copies the member of a and logical or the members with member from b
            // in a new object.
            UpdateParameterReturnState result = new UpdateParameterReturnState();

            // Each flag is ORed on its own, so the combined result reports a flag if either
            // operand set it. Both operands must be non-null, otherwise the member access throws
            // NullReferenceException.
            result.UpdateRequired = a.UpdateRequired | b.UpdateRequired;
            result.Abort = a.Abort | b.Abort;
            result.Error = a.Error | b.Error;
            result.NetChanged = a.NetChanged | b.NetChanged;

            // The result is a new instance and neither operand is changed, so a caller collecting
            // results must assign it back, e.g. state = state | next.
            return result;
        }
        #region Members

        /// <summary>Value of UpdateRequired.</summary>
        private bool m_UpdateRequired;


        /// <summary>Refresh net with error.</summary>
        private bool m_Error;


        /// <summary>Indicates that the net has been changed.</summary>
        private bool m_NetChanged;


        /// <summary>Value of Abort.</summary>
        private bool m_Abort;
        #endregion // Members
    }
}
