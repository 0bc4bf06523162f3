/*
 * Runs the ZI order check, and the repair when requested, over the FLD compile units of one block,
 * then turns each unit's error infos into consistency log messages. ExecuteCommentCheckRepair
 * skips closed know-how-protected blocks and registers the block's IdentManager in transient mode
 * for the whole loop. Inside that scope it creates one CUCZIOrderCheck per non-empty FLD unit. Any
 * non-empty error list marks the run as failed and goes to LogConsistencyMessages. That method
 * formats each entry with GetDisplayStringFromErrorInfo and sends it to the repair, warning or
 * error log method according to its kind.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Siemens.Welrator.Lang.FLDiagram.DOL.CompileCache.Network;
using Siemens.Welrator.Lang.FLDiagram.DOL.Consistency.Logger;
using Siemens.Welrator.Lang.Consistency;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.ZIOrder;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate;
using Siemens.Welrator.Lang.FLDiagram.DOL.FLGLogicAccess;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.ZIOrder.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Check.ZIOrder.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Consistency.ZIOrder
{    
    internal class CheckFLDZIOrder
    {
        /// <summary>
        /// Receives every message, and the error kind of each entry decides which of its three ZI
        /// order log methods is called.
        /// </summary>
        private readonly IFLDCheckAndRepairLogger m_ICheckAndRepairLogger;
        /// <summary>
        /// Handed unchanged to each CUCZIOrderCheck, which uses it to fetch or create the
        /// consistency-check network cache for its unit.
        /// </summary>
        private readonly IActionContext m_CheckAndRepairContext;

        /// <summary>        
        /// Checks for unset ZI-Order on compile unit level.
        /// Repair also possible (repair = true).
        /// </summary>        
        /// <param name="checkAndRepairLogger">Logger <see cref="IFLDCheckAndRepairLogger"/>.</param>        
        /// <param name="checkAndRepairContext">The current CheckAndRepair context.</param>    
        public CheckFLDZIOrder(IFLDCheckAndRepairLogger checkAndRepairLogger, IActionContext checkAndRepairContext)
        {   
            if (checkAndRepairLogger == null) { throw new ArgumentNullException("checkAndRepairLogger"); }
            if (checkAndRepairContext == null) { throw new ArgumentNullException("checkAndRepairContext"); }

            m_ICheckAndRepairLogger = checkAndRepairLogger;
            this.m_CheckAndRepairContext = checkAndRepairContext;            
        }

        /// <summary>
        /// Runs the ZI order check (and the repair if requested) for all FLD compile units of the collection.
        /// </summary>
        public bool ExecuteCommentCheckRepair(ICompileUnitCollection compileUnitCollection, bool repair, bool isTransactionCheck, bool blockRequiresCompile)
        {
            if (compileUnitCollection == null) { throw new ArgumentNullException("compileUnitCollection"); }

            // Stays true when the block is closed KHP, when no unit qualifies, or when every
            // RunCheck call returns null or an empty list.
            bool successfullCheck = true;

            // A closed know-how-protected block is not checked at all and reports success.
            if (!IsClosedKHP(compileUnitCollection))
            {
                // The transient registration covers the whole loop and ends when the using block
                // disposes it, after the last unit.
                using (compileUnitCollection.Parent.IdentManager.Register(Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.IdentManagerRegisterMode.Transient))
                {
                    foreach (ICompileUnit compileUnit in compileUnitCollection)
                    {
                        // Empty units and units in a language other than FLD are skipped without a
                        // message.
                        if (!compileUnit.IsEmpty && CheckLanguageAffected.IsFldProgrammingLanguage(compileUnit))
                        {
                            CUCZIOrderCheck cucZIOrderCheck = new CUCZIOrderCheck(compileUnit, m_CheckAndRepairContext, isTransactionCheck, repair, blockRequiresCompile);
                            IList<ErrorInfoZIOrderCheck> errors = cucZIOrderCheck.RunCheck();
                            // RunCheck returns null when it skips a unit (an error with
                            // encapsulated power flow during a transaction check of a block that
                            // requires compile), so null counts as success. A list holding only
                            // Fixed entries still sets the result to false, so a repair run that
                            // fixes something returns false and logs the repairs.
                            if (errors != null && errors.Count > 0)
                            {
                                successfullCheck = false;
                                LogConsistencyMessages(compileUnitCollection, compileUnit, errors);
                            }
                        }
                    }
                }
            }

            return successfullCheck;
        }

        /// <summary>        
        /// Writes the messages of error details to the logger.
        /// </summary>        
        /// <param name="compileUnit">CompileUnit.</param>        
        /// <param name="errorInfos">Errors.</param>        
        private void LogConsistencyMessages(ICompileUnitCollection compileUnitCollection, ICompileUnit compileUnit, IList<ErrorInfoZIOrderCheck> errorInfos)
        {
            foreach (ErrorInfoZIOrderCheck errorInfo in errorInfos)
            {
                // create error text
                string errorText = GetDisplayStringFromErrorInfo(compileUnitCollection, compileUnit, errorInfo);

                // The underline target prefers the wire UId, then the first part UId, and falls
                // back to 0 when neither is set. For example, a part entry with PartUId [7, 3]
                // underlines 7.
                int underlineId = 0;
                if (errorInfo.WireUId.HasValue)
                {
                    underlineId = errorInfo.WireUId.GetValueOrDefault();
                }
                else if (errorInfo.PartUId != null && errorInfo.PartUId.Any())
                {
                    underlineId = errorInfo.PartUId.FirstOrDefault();
                }
                // Fixed goes to the repair log and Warning to the warning log, while Error and any
                // other kind go to the error log.
                switch (errorInfo.Error)
                {
                    case ErrorInfoKind.Fixed:
                        {
                            m_ICheckAndRepairLogger.LogCheckFLDZIOrderCheckRepair(errorText, compileUnit, underlineId);
                            break;
                        }
                    case ErrorInfoKind.Warning:
                        {
                            m_ICheckAndRepairLogger.LogCheckFLDZIOrderCheckWarning(errorText, compileUnit, underlineId);
                            break; 
                        }
                    default:
                        {
                            m_ICheckAndRepairLogger.LogCheckFLDZIOrderCheckError(errorText, compileUnit, underlineId);
                            break;
                        }
                }
            }
        }

        /// <summary>  
        /// Gets the display string of the check errors.
        /// </summary>        
        /// <param name="compileUnit">CompileUnit.</param>
        /// <param name="error">CheckError.</param>            
        /// <returns>String representation of check errors.</returns>      
        private static String GetDisplayStringFromErrorInfo(ICompileUnitCollection compileUnitCollection, ICompileUnit compileUnit, ErrorInfoZIOrderCheck error)
        {
            StringBuilder sb = new StringBuilder();

            // A wire entry takes precedence, so the part text is written only when no wire UId is
            // set.
            if (error.WireUId.HasValue)
            {
                sb.Append(string.Format("The connections in wire (UId={0}) have the wrong order.", error.WireUId));
            }
            else if (error.PartUId != null && error.PartUId.Any())
            {
                sb.Append("The following parts are at the wrong index in the part list: ");
                AddDisplayString(sb, error.PartUId);
                sb.Append(".");
            }

            // CUCZIOrderCheck fills the expected and existing orders only for Warning and Error
            // kinds, so Fixed entries show just the headline and the compile unit info. For
            // example, wire 12 with expected [4, 9] yields "The connections in wire (UId=12) have
            // the wrong order." followed by "Expected UId order: 4, 9." on an indented new line.
            if (error.ExpectedUIdOrder != null && error.ExpectedUIdOrder.Any())
            {
                sb.Append("\r\n    Expected UId order: ");
                AddDisplayString(sb, error.ExpectedUIdOrder);
                sb.Append(".");
            }

            if (error.ExistingUIdOrder != null && error.ExistingUIdOrder.Any())
            {
                sb.Append("\r\n    Existing UId order: ");
                AddDisplayString(sb, error.ExistingUIdOrder);
                sb.Append(".");
            }

            AddCompileUnitInfo(sb, compileUnitCollection, compileUnit);

            return sb.ToString();
        }

        /// <summary>
        /// Adds the ints from the list to the string builder.
        /// </summary>
        /// <param name="details">The existing string builder.</param>
        /// <param name="intsToAdd">The list of ints.</param>
        private static void AddDisplayString(StringBuilder details, IList<int> intsToAdd)
        {
            // Separators go before every value except the first, so [4, 9, 2] becomes "4, 9, 2"
            // and an empty list appends nothing.
            for (int i = 0; i < intsToAdd.Count; i++)
            {
                if (i > 0)
                {
                    details.Append(", ");
                }
                details.Append(string.Format("{0}", intsToAdd[i]));
            }
        }

        /// <summary>
        /// Adds specific information of the compile unit.
        /// </summary>
        /// <param name="details">The existing string builder.</param>
        /// <param name="compileUnit">The compile unit.</param>
        private static void AddCompileUnitInfo(StringBuilder details, ICompileUnitCollection compileUnitCollection, ICompileUnit compileUnit)
        {
            details.Append(string.Format("\r\n    CompileUnit RefId={0}", compileUnit.RefID));
            details.Append(string.Format("{0}{1}", ", CompileUnit Name=", compileUnit.Title));
            // IndexOf is zero-based here, so adding one gives the unit's position as a number that
            // starts at 1.
            details.Append(string.Format(", CompileUnit Number={0}", compileUnitCollection.IndexOf(compileUnit) + 1));
            details.Append(string.Format(", CompileUnit Language={0}", compileUnit.ProgrammingLanguage));
            }

        /// <summary>        
        /// Tests whether block is closed KHP.
        /// </summary>        
        /// <param name="compileUnitCollection">Compile unit collection of the block.</param>        
        /// <returns>True - block is closed KHP.</returns>        
        private static bool IsClosedKHP(ICompileUnitCollection compileUnitCollection)
        {
            // Both conditions must hold: protection must be set on the block and also be reported
            // as currently active.
            IBlock block = compileUnitCollection.Parent;
            return (block.IsKnowHowProtected && block.IsKnowHowProtectionActive(false));
            }
        }
    }
