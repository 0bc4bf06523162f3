/*
 * Turns the mismatch lists of a ZI order check result into entries on an error logger, one per
 * wire or part, each keyed by the element's UId with the UId as text for the message argument.
 * Nothing is logged unless the result's Error flag is set, and each of the four lists is skipped
 * when null. Wires found in the current order but not the expected one, and elements expected but
 * not current, get separate error codes. Parts in a different rung get a code of their own.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.ZIOrder.ErrorLogger
{
    using System;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Check.ZIOrder.Interface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
    using Siemens.Welrator.PlcLanguages.BlockLogic;

    /// <summary>
    /// See base
    /// </summary>
    internal class ZICheckErrorLogger : IZICheckErrorLogger
    {
        /// <summary>
        /// An instance of <see cref="IErrorLogger"/>
        /// </summary>
        private IErrorLogger m_ErrorLogger;

        /// <summary>
        /// Creates an instance of <see cref="ZICheckErrorLogger"/>
        /// </summary>
        /// <param name="errorLogger">An instance of <see cref="IErrorLogger"/></param>
        /// <exception cref="ArgumentNullException">If the parameter is invalid</exception>
        public ZICheckErrorLogger(IErrorLogger errorLogger)
        {
            // The logger is checked once here so LogErrors can use it without further checks.
            if (null == errorLogger)
            {
                throw new ArgumentNullException("errorLogger");
            }

            m_ErrorLogger = errorLogger;
        }

        /// <summary>
        /// See base
        /// </summary>
        public void LogErrors(IZICheckResult result)
        {
            // The result itself must not be null; only the Error flag decides whether any list is
            // read, so lists are ignored when it is false.
            if (result.Error)
            {
                var errorLogger = m_ErrorLogger;
                if (null != result.WireMismatchesAgainstCurrent)
                {
                    foreach (var wire in result.WireMismatchesAgainstCurrent)
                    {
                        errorLogger.LogError(wire.UId, BlockLogicError.FldZIOrderCheckUIdInCurrentButNotExpected, new object[] { wire.UId.ToString() });
                    }
                }

                if (null != result.WireMismatchesAgainstExpected)
                {
                    foreach (var wire in result.WireMismatchesAgainstExpected)
                    {
                        errorLogger.LogError(wire.UId, BlockLogicError.FldZIOrderCheckUIdInExpectedButNotCurrent, new object[] { wire.UId.ToString() });
                    }
                }

                if (null != result.PartMismatchesAgainstExpected)
                {
                    foreach (var fldPart in result.PartMismatchesAgainstExpected)
                    {
                        // Missing parts reuse the same error code as missing wires, so only the
                        // UId tells the two kinds of element apart.
                        errorLogger.LogError(fldPart.UId, BlockLogicError.FldZIOrderCheckUIdInExpectedButNotCurrent, new object[] { fldPart.UId.ToString() });
                    }
                }

                if (null != result.PartInDifferentRung)
                {
                    foreach (var fldPart in result.PartInDifferentRung)
                    {
                        errorLogger.LogError(fldPart.UId, BlockLogicError.FldZIOrderCheckPartInDifferentRung, new object[] { fldPart.UId.ToString() });
                    }
                }
            }
        }
    }
}
