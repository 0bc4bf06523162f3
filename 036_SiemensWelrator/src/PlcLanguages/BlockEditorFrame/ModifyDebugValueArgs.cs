/*
 * Event data pairing the operand whose debug value is to be modified with the job result arguments
 * for that request. Both are stored as passed and can only be read afterwards.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
    using System;
    using WelratorLangIdentDOLExt = Siemens.Welrator.Lang.IdentManager.DOLExternal;
    using WelratorPLDebugDOL = Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

    /// <summary>
    /// Immutable after construction, so handlers all see the same operand and job result.
    /// </summary>
    public class ModifyDebugValueArgs : EventArgs
    {
        private readonly WelratorLangIdentDOLExt.Ident.IOperand m_Operand;
        private readonly WelratorPLDebugDOL.JobResultArgs m_JobResultArgs;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="operand">The operand to modify</param>
        /// <param name="jobResultArgs"></param>
        public ModifyDebugValueArgs(WelratorLangIdentDOLExt.Ident.IOperand operand, WelratorPLDebugDOL.JobResultArgs jobResultArgs)
        {
            // No null checks, so either value is null if the caller passes null.
            this.m_Operand = operand;
            this.m_JobResultArgs = jobResultArgs;
        }

        public WelratorLangIdentDOLExt.Ident.IOperand Operand
        {
            get { return this.m_Operand; }
        }

        public WelratorPLDebugDOL.JobResultArgs JobResultArgs
        {
            get { return this.m_JobResultArgs; }
        }
    }
}
