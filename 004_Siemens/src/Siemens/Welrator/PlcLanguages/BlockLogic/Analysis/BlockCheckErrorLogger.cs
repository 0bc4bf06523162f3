using System;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices.Interfaces;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockLogic.DebugInfo;
using Siemens.Welrator.Lang.BlockLogic.DebugInfo.InterfaceHandling;
using Siemens.Welrator.PlcLanguages.BlockLogic.Diagnosis;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.Statement;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Analysis
{
    /// <summary>
    /// Wrapper around IErrorLogger in the context of a block.
    /// An instance can only be used for the provided block.
    /// </summary>
    class BlockCheckErrorLogger : IBlockCheckErrorLogger
    {
        /// <summary>
        /// The block, the error logger is configured for.
        /// </summary>
        private IBlock m_block;
        /// <summary>
        /// The CompileUnit is responsible for a certain error/warning.
        /// </summary>
        private ICompileUnit m_compileUnit;
        /// <summary>
        /// The error logger we use internally to log errors for the Blocklogic.
        /// </summary>
        private readonly ErrorLogger m_ErrorLogger;

        /// <summary>
        /// Initializes a new instance of the <see cref="BlockCheckErrorLogger" /> class.
        /// </summary>
        public BlockCheckErrorLogger()
        {
            // Without a block, the statement overload throws and the uid overload skips navigation
            // until Rebind supplies a block and compile unit.
            m_ErrorLogger = new ErrorLogger();
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="BlockCheckErrorLogger" /> class
        /// for a specified block.
        /// </summary>
        /// <param name="block">The block.</param>
        /// <exception cref="ArgumentNullException"> block is <c>null</c>.</exception>
        public BlockCheckErrorLogger(IBlock block)
        {
            if (null == block)
            {
                throw new System.ArgumentNullException("block");
            }
            m_block = block;
            m_ErrorLogger = new ErrorLogger();
        }

        /// <summary>
        /// Uses a fresh logger per call, so the shared logger's block and compile unit binding is
        /// neither read nor changed. A null Parent on the compile unit throws a
        /// NullReferenceException here.
        /// </summary>
        public void LogError(ICompileUnit compileUnit, int uid, BlockLogicError errorNo, params object[] err_args)
        {
            if (compileUnit == null)
            {
                throw new System.ArgumentNullException("compileUnit");
            }
            ErrorLogger errLogger = new ErrorLogger();
            errLogger.FeedbackContext = compileUnit.Parent.FeedbackContext;
            errLogger.ErrorDisplayStrategy = DisplayStrategy.FeedbackEvent;
            errLogger.ServicId = "FeedbackBlocklogic";

            // The error is logged before the navigator is added, so the navigator is attached to
            // the entry just written.
            errLogger.LogError(uid, errorNo, err_args);
            errLogger.AddLocationNavigator(compileUnit.Parent, compileUnit.RefID);
        }

        /// <summary>
        /// Logs an error to the feedback dialog.
        /// </summary>
        /// <param name="uid">The Uid of the statement where the error occured.</param>
        /// <param name="errorNo">The error number.</param>
        /// <param name="errorParams">An array of objects, which are formatted as key-value pair.</param>
        public void LogError(int uid, BlockLogicError errorNo, params object[] errorParams)
        {
            // Invalid input is dropped without an exception: negative uid, negative or Unknown
            // error number, or a null parameter array. An empty parameter array is still logged.
            if (m_ErrorLogger == null || uid < 0 || (int)errorNo < 0 || errorNo == BlockLogicError.Unknown || errorParams == null)
            {
                return;
            }

            m_ErrorLogger.LogError(uid, errorNo, errorParams);

            // The error is still logged when block or compile unit is unset, only without a
            // location navigator. After the block-only constructor the compile unit stays null
            // until Rebind or the statement overload runs.
            if (null != m_block && null != m_compileUnit)
            {
                m_ErrorLogger.AddLocationNavigator(m_block, m_compileUnit.RefID);
            }
        }

        /// <summary>
        /// Logs an error to the feedback dialog.
        /// </summary>
        /// <param name="statement"></param>
        /// <param name="errorNo">The error number.</param>
        /// <param name="errorParams">An array of objects, which are formatted as key-value pair.</param>
        public void LogError(IAwlStatement statement, BlockLogicError errorNo, params object[] errorParams)
        {
            // The compile unit is looked up through this block's CompileUnits, so the instance
            // must have been created with a block.
            if (null == m_block)
            {
                throw new System.InvalidOperationException(
                    "This method does need a reference to an initialized block! Please use to corresponding constructor to provide a valid Block object!");
            }
            if (null == statement)
            {
                throw new System.ArgumentNullException("statement");
            }

            // The lookup uses the statement's NetID, so the error is tied to the network
            // containing the statement.
            ICompileUnit compileUnit = GetCompileUnitByStatement(statement);
            if (compileUnit == null)
            {
                throw new System.InvalidOperationException("The CompileUnit to the given IAwlStatement was null!");
            }
            // Inits the ErrorLogger with the block and compileunit that the statement belongs to.
            Rebind(m_block, compileUnit);
            // The statement's UId serves as the uid; a negative UId makes the call return without
            // logging.
            LogError(statement.UId, errorNo, errorParams);
        }

        /// <summary>
        /// Rebinds this instance of the <see cref="BlockCheckErrorLogger"/> to the
        /// given block and compile unit. This instance will then log errors for the
        /// provided block and compile unit.
        /// </summary>
        /// <param name="block">The block.</param>
        /// <param name="compileUnit">The compile unit.</param>
        /// <exception cref="ArgumentNullException"> block or compileUnit is <c>null</c>.</exception>
        public void Rebind(IBlock block, ICompileUnit compileUnit)
        {
            if (null == block)
            {
                throw new System.ArgumentNullException("block");
            }
            if (null == compileUnit)
            {
                throw new System.ArgumentNullException("compileUnit");
            }

            // Compared by reference; rebinding to the same pair keeps the entries already logged.
            if (block != m_block || compileUnit != m_compileUnit)
            {
                InitErrorLogger(block, compileUnit);
            }
        }

        /// <summary>
        /// Initializes the error logger.
        /// </summary>
        /// <param name="block">The block.</param>
        /// <param name="compileUnit">The compile unit.</param>
        /// <exception cref="ArgumentNullException"> block or compileUnit is <c>null</c>.</exception>
        private void InitErrorLogger(IBlock block, ICompileUnit compileUnit)
        {
            if (null == block)
            {
                throw new System.ArgumentNullException("block");
            }
            if (null == compileUnit)
            {
                throw new System.ArgumentNullException("compileUnit");
            }

            // The fields are set before the reset, so they hold the new binding even if Reset
            // throws.
            m_block = block;
            m_compileUnit = compileUnit;

            // Reset clears entries of the previous binding before the feedback context moves to
            // the new block.
            m_ErrorLogger.Reset();
            m_ErrorLogger.FeedbackContext = block.FeedbackContext;
            m_ErrorLogger.ErrorDisplayStrategy = DisplayStrategy.FeedbackEvent;
            m_ErrorLogger.ServicId = "FeedbackBlocklogic";
        }

        /// <summary>
        /// Gets the compile unit by statement.
        /// </summary>
        /// <param name="statement">The statement.</param>
        /// <returns>
        /// The CompileUnit for the statement.
        /// </returns>
        /// <exception cref="ArgumentNullException"> statement is <c>null</c>.</exception>
        private ICompileUnit GetCompileUnitByStatement(IAwlStatement statement)
        {
            // Only the concrete AwlStatement carries NetID; any other IAwlStatement implementation
            // is rejected with ArgumentNullException although it is not null.
            AwlStatement awlStatement = statement as AwlStatement;
            if (null == awlStatement)
            {
                throw new System.ArgumentNullException("statement");
            }
            return m_block.CompileUnits.GetCompileUnit(awlStatement.NetID);
        }
    }
}
