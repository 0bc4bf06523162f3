using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.PLDebug
{
    /// <summary>
    /// Represents all marks included in a condition.
    /// </summary>
    public class DebugMark : IDebugMark
    {
        private Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.Marks m_MarkFlag;
        private IDebugMarkValue[] m_DebugMarkValues;

        /// <summary>
        /// Default construtor
        /// </summary>
        public DebugMark()
        {
            // Zero means no mark flags are set, and the values stay null until a caller assigns
            // them.
            this.m_MarkFlag = 0;
            this.m_DebugMarkValues = null;
        }
        /// <summary>
        /// Overload constructor
        /// </summary>
        /// <param name="markFlag">Mark flag</param>
        /// <param name="markValues">mark values</param>
        public DebugMark(Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.Marks markFlag, IDebugMarkValue[] markValues)
        {
            this.m_MarkFlag = markFlag;
            // The array is stored by reference, so later changes the caller makes to it show
            // through DebugMarkValues.
            this.m_DebugMarkValues = markValues;
        }

        #region IDebugMark Members

        /// <summary>
        /// Flag for mark on a single program location
        /// </summary>
        public Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.Marks MarkFlag
        {
            get
            {
                return m_MarkFlag;
            }
            set
            {
                m_MarkFlag = value;
            }
        }

        /// <summary>
        /// Mark values
        /// </summary>
        public IDebugMarkValue[] DebugMarkValues
        {
            get
            {
                // This may return null, as the default constructor leaves it, so callers must
                // check before reading elements.
                return m_DebugMarkValues;
            }
            set
            {
                m_DebugMarkValues = value;
            }
        }
        #endregion
    }
}
