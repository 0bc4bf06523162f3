/*
 * Decides whether two classic code blocks hold equivalent code by decoding each MC7 buffer into
 * expanded statements and comparing them pair by pair. A plus block on either side, a binary that
 * is not an ILoadableBinary, or a decode that yields null gives false. With IgnoreRenumberedCalls,
 * a pair that differs is still accepted when both statements have the same Operation and it is one
 * of three call operators, so calls to renumbered blocks are not counted as differences.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    public class MC7Comparer
    {
        /// <summary>
        /// A Flags enum, so options are tested with a bit mask; None compares every field strictly.
        /// </summary>
        [System.Flags]
        public enum CompareOptions
        {
            None = 0,
            IgnoreRenumberedCalls = 1
        }

        /// <summary>
        /// Returns true only when both blocks decode to the same number of statements and every
        /// pair either matches on all twelve compared fields or is accepted by the
        /// IgnoreRenumberedCalls rule.
        /// </summary>
        public bool Compare(IBlock block1, IBlock block2, CompareOptions options)
        {
            if (block1 == null)
            {
                throw new System.ArgumentNullException("block1");
            }
            if (block2 == null)
            {
                throw new System.ArgumentNullException("block2");
            }
            if (block1 is IPlusCodeBlock || block2 is IPlusCodeBlock)
            {
                return false;
            }
            bool result;
            // Only block1's IdentManager is registered, with ExecutionContext alone, and that
            // registration covers both decodes.
            using (block1.IdentManager.Register(Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IdentManagerRegisterMode.ExecutionContext))
            {
                ILoadableBinary loadableBinary = ((ICodeBlock)block1).LoadableBinary as ILoadableBinary;
                if (loadableBinary == null)
                {
                    result = false;
                    return result;
                }
                byte[] mC = loadableBinary.MC7;
                ILoadableBinary loadableBinary2 = ((ICodeBlock)block2).LoadableBinary as ILoadableBinary;
                if (loadableBinary2 == null)
                {
                    result = false;
                    return result;
                }
                byte[] mC2 = loadableBinary2.MC7;
                // Each buffer is decoded through the working context of its own block's locater.
                IExpandedStatement[] awlStatements = GetAwlStatements(mC, Siemens.Welrator.PlcLanguages.Utilities.Toolbox.IEPCLExtensions.DlcLocater(block1).WorkingContext);

                IExpandedStatement[] awlStatements2 = GetAwlStatements(mC2, Siemens.Welrator.PlcLanguages.Utilities.Toolbox.IEPCLExtensions.DlcLocater(block2).WorkingContext);
                // A null decode result gives false.
                if (awlStatements == null || awlStatements2 == null || awlStatements.Length != awlStatements2.Length)
                {
                    result = false;
                    return result;
                }
                for (int i = 0; i < awlStatements.Length; i++)
                {
                    IExpandedStatement expandedStatement = awlStatements[i];
                    IExpandedStatement expandedStatement2 = awlStatements2[i];
                    if (expandedStatement.ConstValue != expandedStatement2.ConstValue || expandedStatement.Operation != expandedStatement2.Operation || expandedStatement.Access != expandedStatement2.Access || expandedStatement.Address != expandedStatement2.Address || expandedStatement.BitNumber != expandedStatement2.BitNumber || expandedStatement.ByteLen != expandedStatement2.ByteLen || expandedStatement.ByteNumber != expandedStatement2.ByteNumber || expandedStatement.OpdRange != expandedStatement2.OpdRange || expandedStatement.OpdWidth != expandedStatement2.OpdWidth || expandedStatement.OperandFormat != expandedStatement2.OperandFormat || expandedStatement.StatementRange != expandedStatement2.StatementRange || expandedStatement.StatementWidth != expandedStatement2.StatementWidth)
                    {
                        // A differing pair passes only if the flag is set, both operations agree,
                        // and the operation is Call_NA_FC, Call_NA_SFC or Call_NA_FB. In that case
                        // every other field difference in the pair is ignored, not just the
                        // constant.
                        if ((options & CompareOptions.IgnoreRenumberedCalls) != CompareOptions.IgnoreRenumberedCalls || expandedStatement.Operation != expandedStatement2.Operation || (expandedStatement.Operation != Siemens.Welrator.PlcLanguages.PLInterface.AwlOperator.Call_NA_FC && expandedStatement.Operation != Siemens.Welrator.PlcLanguages.PLInterface.AwlOperator.Call_NA_SFC && expandedStatement.Operation != Siemens.Welrator.PlcLanguages.PLInterface.AwlOperator.Call_NA_FB))
                        {
                            result = false;
                            return result;
                        }
                    }
                }
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Loads the regenerator from the working context on every call and returns its expanded
        /// statements, or null for a null buffer. The out value is returned whatever
        /// RegenerateExpanded reports.
        /// </summary>
        private IExpandedStatement[] GetAwlStatements(byte[] mc7Buffer,
            Siemens.Automation.Basics.IWorkingContext workingContext)
        {
            Siemens.Welrator.Lang.CodeGenClassic.DOLInternal.IAwlRegenerator awlRegenerator = (Siemens.Welrator.Lang.CodeGenClassic.DOLInternal.IAwlRegenerator)workingContext.DlcManager.Load("Siemens.Simatic.Lang.CodeGenClassic.DOL.AwlRegenerator");

            IExpandedStatement[] result = null;
            if (mc7Buffer != null)
            {
                awlRegenerator.RegenerateExpanded(mc7Buffer, out result);
            }
            return result;
        }
    }
}
