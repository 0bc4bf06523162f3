/*
 * Serves the editor's syntax-check interfaces by passing each call on to one inner IFLGSyntaxCheck
 * and handing back its results. The inner checker is created on first use by the factory that
 * OnPostAttach registers, as a standard checker. When the ident manager is assigned, a checker
 * bound to the edited block replaces it. Apart from that setter and three argument null checks,
 * the members add no logic of their own. Disposal releases the inner checker once and then asks
 * the working context's DLC manager to unload this instance, throwing if the unload is refused.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.BlockInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.SyntaxCheck;
using IFLGElement = Siemens.Welrator.PlcLanguages.FLGraphicEditor.IFLGElement;
using Siemens.Welrator.Safety.Interface.Utilities;
using IFlgSyntaxCheckFactory = global::Siemens.Welrator.Safety.Interface.Common.FailsafeSyntaxCheck.IFlgSyntaxCheckFactory;

namespace Siemens.Welrator.Safety.Tia.Lang
{
    /// <summary>
    /// Failsafe syntax check that delegates all calls to an FLG syntax check created by the registered factory.
    /// </summary>
    internal class FailsafeSyntaxCheck : AbstractDlc, IFailsafeSyntaxCheck, IFLGSyntaxCheck, IBlockSyntaxCheck, ISyntaxCheck, IDisposable
    {
        /// <summary>
        /// Inner checker that receives every forwarded call. It is null before first use and after
        /// Dispose, and it is only ever replaced as a whole. This class owns it and disposes it
        /// when replacing or releasing it.
        /// </summary>
        private IFLGSyntaxCheck m_FlgSyntaxCheckImpl = null;

        private IFLGSyntaxCheck SyntaxCheck
        {
            get
            {
                // The ?? keeps the checker that already exists. The factory is resolved and asked
                // for a standard checker only while the field is null, for example on the very
                // first call or on the first call after Dispose cleared it.
                m_FlgSyntaxCheckImpl = m_FlgSyntaxCheckImpl ?? Resolve<IFlgSyntaxCheckFactory>().CreateStandardFlgSyntaxCheck();
                return m_FlgSyntaxCheckImpl;
            }
        }

        /// <summary>
        /// Private, so code outside this class can't create instances with new. A new instance has
        /// no inner checker and Disposed false.
        /// </summary>
        private FailsafeSyntaxCheck()
        {
        }

#region IFLGSyntaxCheck

#region IFLGSyntaxCheckMembers

        /// <summary>
        /// The getter reads from the current inner checker, creating the standard one if none
        /// exists yet. The setter swaps in a checker bound to the edited block.
        /// </summary>
        IIdentManagerExternal ISyntaxCheck.IdentManager
        {
            get
            {
                // This is a runtime interface cast, so it throws InvalidCastException if the inner
                // checker does not implement ISyntaxCheck. The same holds for every
                // ((ISyntaxCheck)...) and ((IBlockSyntaxCheck)...) cast below.
                return ((ISyntaxCheck)SyntaxCheck).IdentManager;
            }

            set
            {
                // A null value also fails this test and goes to the InvalidOperationException
                // branch, so null can't be assigned. In that case no checker is created or
                // disposed.
                if (value is IBusinessLogicObject)
                {
                    // NOTE: cast of identmanager to IBusinessLogicObject is needed to access the ParentBlock. You can't
                    // access it via PlcLanguages interface, because FlgSyntaxCheck is implemented in FrameSrvPartnerComponent or DOL.
                    ICodeBlock block = IecplUtilitiesWrapper.GetInstance().GetBusinessLogicBlock(value.ParentBlock) as ICodeBlock;

                    // A new checker bound to the edited block replaces whatever checker was used
                    // before. This includes one created lazily by an earlier call, so calls made
                    // before the ident manager is set go to the standard checker, not the
                    // block-specific one. The replaced checker is released.
                    IFLGSyntaxCheck previousSyntaxCheck = m_FlgSyntaxCheckImpl;
                    // The new checker is created before the old one is disposed. If Resolve or the
                    // factory throws, the field and the previous checker stay exactly as they
                    // were.
                    m_FlgSyntaxCheckImpl = Resolve<IFlgSyntaxCheckFactory>().CreateFlgSyntaxCheck(block);
                    // Settings applied through the old checker are not carried over. For example,
                    // setting FeedbackContext first creates standard checker A and stores the
                    // context in A. Assigning IdentManager next creates B and disposes A, so B has
                    // no feedback context until it is set again. Only after the swap is the ident
                    // manager handed to the new checker.
                    if (previousSyntaxCheck != null)
                    {
                        previousSyntaxCheck.Dispose();
                    }
                    ((ISyntaxCheck)m_FlgSyntaxCheckImpl).IdentManager = value;
                }
				else
				{
					throw new InvalidOperationException("Failsafe SyntaxCheck could not retrieve the needed IBusinessLogicObject for the checked block!");
				}

            }
        }
        /// <summary>
        /// The context is stored only in the current inner checker, so it belongs to whichever
        /// checker is current at the moment it is set.
        /// </summary>
        IFeedbackContext ISyntaxCheck.FeedbackContext
        {
            get
            {
                return ((ISyntaxCheck)SyntaxCheck).FeedbackContext;
            }

            set
            {
                ((ISyntaxCheck)SyntaxCheck).FeedbackContext = value;
            }
        }

        /// <summary>
        /// This flag is also held by the inner checker and not here, so replacing the checker drops
        /// a value set earlier.
        /// </summary>
        bool ISyntaxCheck.IecTypecheckInFLG
        {
            get
            {
                return ((ISyntaxCheck)SyntaxCheck).IecTypecheckInFLG;
            }

            set
            {
                ((ISyntaxCheck)SyntaxCheck).IecTypecheckInFLG = value;
            }
        }
        #endregion

        #region IFLGSyntaxCheck
        /// <summary>
        /// TryCheckConnection and the other Try members pass their out parameters straight through.
        /// The bool result and messageCell are exactly those of the inner checker.
        /// </summary>
        bool IFLGSyntaxCheck.TryCheckConnection(IIdentification supportIdentification, ICheckConnection checkCon, out IMessageCell messageCell)
        {
            return SyntaxCheck.TryCheckConnection(supportIdentification, checkCon, out messageCell);
        }

        bool IFLGSyntaxCheck.TryCheckEmptyOperand(IIdentification supportIdentification, ICheckOperand checkOperand, out IMessageCell messageCell)
        {
            return SyntaxCheck.TryCheckEmptyOperand(supportIdentification, checkOperand, out messageCell);
        }

        bool IFLGSyntaxCheck.CanChangeCardinality(IFLGElement owner, string name, int currentValue, int newValue)
        {
            // The null check runs before the SyntaxCheck property is read. A null owner therefore
            // throws ArgumentNullException without creating an inner checker.
            if (owner == null)
            {
                throw new System.ArgumentNullException("owner");
            }

            return SyntaxCheck.CanChangeCardinality(owner, name, currentValue, newValue);
        }

        bool IFLGSyntaxCheck.TryCheckOperand(IIdentification supportIdentification, ICheckOperand checkOperand, out IMessageCell messageCell)
        {
            // As with owner above, a null checkOperand fails here before any inner checker is
            // created.
            if (checkOperand == null)
            {
                throw new System.ArgumentNullException("checkOperand");
            }

            return SyntaxCheck.TryCheckOperand(supportIdentification, checkOperand, out messageCell);
        }

        /// <summary>
        /// The bool result and operandFound are separate outputs, both set by the inner checker, so
        /// a caller must inspect each one on its own.
        /// </summary>
        bool IFLGSyntaxCheck.TryGetNames(IIdentification supportIdentification, int refId, out string symbolicName, out string absoluteName, out bool operandFound)
        {
            return SyntaxCheck.TryGetNames(supportIdentification, refId, out symbolicName, out absoluteName, out operandFound);
        }

        /// <summary>
        /// get the pintype for the given refId and parameter name
        /// </summary>
        /// <param name="supportIdentification">identification object to access internal functionality (ident manager, multiplexer, ...)</param>
        /// <param name="checkPin">reference on the pin where the data types should be set</param>
        /// <param name="pinTypes">types possible at this gate</param>
        /// <returns>true if read out successfull, false if not</returns>
        bool IFLGSyntaxCheck.TryGetPinTypes(IIdentification supportIdentification, ICheckOperand checkPin, out DataTypeConversionTypeTuple[] pinTypes)
        {
            // A null pin throws here, before the lazy property runs, in the same way as the two
            // checks above.
            if (checkPin == null)
            {
                throw new System.ArgumentNullException("checkPin");
            }

            return SyntaxCheck.TryGetPinTypes(supportIdentification, checkPin, out pinTypes);
        }

        /// <summary>
        /// get possible types at a given gate depending on an other gate known types
        /// </summary>
        /// <param name="name">name of the gate which types should be olved</param>
        /// <param name="refId">refid of gate which types should be olved</param>
        /// <param name="otherTypeName">name of gate which type is already set</param>
        /// <param name="otherType">name of type which is set already</param>
        /// <param name="allTypes">all types left from calling function</param>
        /// <returns>array of possible types with current used ones as first array item</returns>
        public string[] GetPossibleTypes(string name, int refId, string otherTypeName, string otherType, string[] allTypes)
        {
            // Public rather than explicit, so it can be called on the class type as well as
            // through IFLGSyntaxCheck. Both overloads pass their arguments on unchanged and in the
            // same order.
            return SyntaxCheck.GetPossibleTypes(name, refId, otherTypeName, otherType, allTypes);
        }

        /// <summary>
        /// get the possible typenames for the specified gate
        /// </summary>
        /// <param name="gate">typename of the currently edited gate</param>
        /// <param name="refId">refId of the currently edited gate</param>
        /// <param name="allTypes">all available types</param>
        /// <returns>array of possible type names</returns>
        public string[] GetPossibleTypes(string gate, int refId, string[] allTypes)
        {
            return SyntaxCheck.GetPossibleTypes(gate, refId, allTypes);
        }
        #endregion

        /// <summary>
        /// Determines whether SFB or SFC is edited or libwrite mode is active.
        /// </summary>
        /// <returns><c>true</c> if SFB or SFC is edited, or libwrite mode is active; otherwise, <c>false</c>.</returns>
        public bool IsCodedFailsafeBlockOrLibWriterMode()
        {
            // Also public. The answer comes entirely from the inner checker, so before the ident
            // manager is set it reflects the standard checker and not a block-bound one.
            return SyntaxCheck.IsCodedFailsafeBlockOrLibWriterMode();
        }
#endregion

#region IBlockSyntaxCheck

        /// <summary>
        /// The block-call members go through IBlockSyntaxCheck, which is a separate runtime cast of
        /// the same inner object.
        /// </summary>
        bool IBlockSyntaxCheck.CanInsertAsCall(ICoreObject coreObject, IIdentification identification)
        {
            return ((IBlockSyntaxCheck)SyntaxCheck).CanInsertAsCall(coreObject, identification);
        }

        IBlockInterfaceInfo IBlockSyntaxCheck.GetBlockInterfaceInfo(int refId)
        {
            return ((IBlockSyntaxCheck)SyntaxCheck).GetBlockInterfaceInfo(refId);
        }

        int IBlockSyntaxCheck.GetBlockInterfaceRefIdFromTypeRefId(int refId, int uId, IIdentification identification)
        {
            return ((IBlockSyntaxCheck)SyntaxCheck).GetBlockInterfaceRefIdFromTypeRefId(refId, uId, identification);
        }

        /// <summary>
        /// Returns the inner checker's int result together with its message cell, instance name and
        /// local flag, all unchanged.
        /// </summary>
        int IBlockSyntaxCheck.InsertCall(ICoreObject coreObject, int uId, IIdentification identification, out IMessageCell messageCell, out string instanceName, out bool local)
        {
            return ((IBlockSyntaxCheck)SyntaxCheck).InsertCall(coreObject, uId, identification, out messageCell, out instanceName, out local);
        }
#endregion

#region ISyntaxCheck
        /// <summary>
        /// Each ISyntaxCheck overload reaches the matching overload of the inner checker, with the
        /// arguments in the same order.
        /// </summary>
        bool ISyntaxCheck.CanInsertAsOperand(ICoreObject coreObject, IIdentification identification)
        {
            return ((ISyntaxCheck)SyntaxCheck).CanInsertAsOperand(coreObject, identification);
        }

        bool ISyntaxCheck.ChangeComment(int dictId, string changedComment, IIdentification identification, out IMessageCell messageCell)
        {
            return ((ISyntaxCheck)SyntaxCheck).ChangeComment(dictId, changedComment, identification, out messageCell);
        }

        /// <summary>
        /// The five CheckConstant overloads differ in an optional stringLength, an optional
        /// uid/errorInfo pair, and an array of expected types with a timer flag. Each one maps to
        /// the inner overload of the same shape.
        /// </summary>
        bool ISyntaxCheck.CheckConstant(IInitInfo initInfo, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass expectedType, int stringLength)
        {
            return ((ISyntaxCheck)SyntaxCheck).CheckConstant(initInfo, expectedType, stringLength);
        }

        bool ISyntaxCheck.CheckConstant(IInitInfo initInfo, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass expectedType)
        {
            return ((ISyntaxCheck)SyntaxCheck).CheckConstant(initInfo, expectedType);
        }

        bool ISyntaxCheck.CheckConstant(int uid, IInitInfo initInfo, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass expectedType, int stringLength, out ErrorInfo errorInfo)
        {
            return ((ISyntaxCheck)SyntaxCheck).CheckConstant(uid, initInfo, expectedType, stringLength, out errorInfo);
        }

        bool ISyntaxCheck.CheckConstant(int uid, IInitInfo initInfo, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass expectedType, out ErrorInfo errorInfo)
        {
            return ((ISyntaxCheck)SyntaxCheck).CheckConstant(uid, initInfo, expectedType, out errorInfo);
        }

        bool ISyntaxCheck.CheckConstant(int uid, IInitInfo initInfo, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass[] expectedTypeArray, bool checkTimeOnIECTimer, out ErrorInfo errorInfo)
        {
            return ((ISyntaxCheck)SyntaxCheck).CheckConstant(uid, initInfo, expectedTypeArray, checkTimeOnIECTimer, out errorInfo);
        }

        bool ISyntaxCheck.CheckIsIdentValid(int uid, IIdent ident, out ErrorInfo errorInfo)
        {
            return ((ISyntaxCheck)SyntaxCheck).CheckIsIdentValid(uid, ident, out errorInfo);
        }

        bool ISyntaxCheck.CheckIsInstructionIdentValid(int uid, IIdent ident, out ErrorInfo errorInfo)
        {
            return ((ISyntaxCheck)SyntaxCheck).CheckIsInstructionIdentValid(uid, ident, out errorInfo);
        }

        bool ISyntaxCheck.CheckIsInstructionIdentValid(int uid, IIdent ident, out List<ErrorInfo> errorInfoList)
        {
            return ((ISyntaxCheck)SyntaxCheck).CheckIsInstructionIdentValid(uid, ident, out errorInfoList);
        }

        bool ISyntaxCheck.CheckIsInstructionIdentValidCompile(int uid, IIdent ident, ProgrammingLanguage convertToLanguage, out List<ErrorInfo> errorInfoList)
        {
            return ((ISyntaxCheck)SyntaxCheck).CheckIsInstructionIdentValidCompile(uid, ident, convertToLanguage, out errorInfoList);
        }

        bool ISyntaxCheck.CheckIsIdentValidFLG(int uid, IIdent ident, string displayName, GateCheckExceptionRule gateException, bool isAccessInstanceDB, out List<ErrorInfo> errorInfoList)
        {
            return ((ISyntaxCheck)SyntaxCheck).CheckIsIdentValidFLG(uid, ident, displayName, gateException, isAccessInstanceDB, out errorInfoList);
        }

        bool ISyntaxCheck.CheckIsIdentValidFLGCompile(int uid, IIdent ident, string displayName, GateCheckExceptionRule gateException, ProgrammingLanguage convertToLanguage, bool isAccessInstanceDB, out List<ErrorInfo> errorInfoList)
        {
            return ((ISyntaxCheck)SyntaxCheck).CheckIsIdentValidFLGCompile(uid, ident, displayName, gateException, convertToLanguage, isAccessInstanceDB, out errorInfoList);
        }

        bool ISyntaxCheck.CheckIsIdentValid(int uid, IIdent ident, IList<DataTypeConditions> dataTypeConditionsList, out ErrorInfo errorInfo)
        {
            return ((ISyntaxCheck)SyntaxCheck).CheckIsIdentValid(uid, ident, dataTypeConditionsList, out errorInfo);
        }

        bool ISyntaxCheck.CheckIsIdentValidFLG(int uid, IIdent ident, string displayName, GateCheckExceptionRule gateException, bool isAccessInstanceDB, IList<DataTypeConditions> dataTypeConditionsList, out List<ErrorInfo> errorInfoList)
        {
            return ((ISyntaxCheck)SyntaxCheck).CheckIsIdentValidFLG(uid, ident, displayName, gateException, isAccessInstanceDB, dataTypeConditionsList, out errorInfoList);
        }

        bool ISyntaxCheck.CheckIsIdentValidFLGCompile(int uid, IIdent ident, string displayName, GateCheckExceptionRule gateException, ProgrammingLanguage convertToLanguage, bool isAccessInstanceDB, IList<DataTypeConditions> dataTypeConditionsList, out List<ErrorInfo> errorInfoList)
        {
            return ((ISyntaxCheck)SyntaxCheck).CheckIsIdentValidFLGCompile(uid, ident, displayName, gateException, convertToLanguage, isAccessInstanceDB, dataTypeConditionsList, out errorInfoList);
        }

        /// <summary>
        /// All out values, including operandProperty, are assigned by the inner call. This method
        /// sets none of them itself.
        /// </summary>
        bool ISyntaxCheck.CheckIsIdentValidSTL(int uid, IIdent ident, bool isAccessInstanceDB, IList<DataTypeConditions> dataTypeConditionsList, bool compileCheck, bool isCallParam, out List<ErrorInfo> errorInfoList, out TokenProperty operandProperty)
        {
            return ((ISyntaxCheck)SyntaxCheck).CheckIsIdentValidSTL(uid, ident, isAccessInstanceDB, dataTypeConditionsList, compileCheck, isCallParam, out errorInfoList, out operandProperty);
        }

        bool ISyntaxCheck.CheckIsIdentValidBRIVOBEX(int uid, IIdent ident, out ErrorInfo errorInfo)
        {
            return ((ISyntaxCheck)SyntaxCheck).CheckIsIdentValidBRIVOBEX(uid, ident, out errorInfo);
        }

        /// <summary>
        /// highlightArray is a CharacterRange array, the System.Drawing type the file imports that
        /// namespace for.
        /// </summary>
        bool ISyntaxCheck.CheckVariableIndex(int uid, IIdent ident, GateCheckExceptionRule gateException, out List<ErrorInfo> errorInfoList, out CharacterRange[] highlightArray)
        {
            return ((ISyntaxCheck)SyntaxCheck).CheckVariableIndex(uid, ident, gateException, out errorInfoList, out highlightArray);
        }

        bool ISyntaxCheck.CheckVariableIndexCompile(int uid, IIdent ident, GateCheckExceptionRule gateException, ProgrammingLanguage convertToLanguage, out List<ErrorInfo> errorInfoList)
        {
            return ((ISyntaxCheck)SyntaxCheck).CheckVariableIndexCompile(uid, ident, gateException, convertToLanguage, out errorInfoList);
        }

        bool ISyntaxCheck.FindHelpId(List<ErrorInfo> errorInfoList, string helpId)
        {
            return ((ISyntaxCheck)SyntaxCheck).FindHelpId(errorInfoList, helpId);
        }

        bool ISyntaxCheck.FindHelpId(List<ErrorInfo> errorInfoList, int feedbackNumber)
        {
            return ((ISyntaxCheck)SyntaxCheck).FindHelpId(errorInfoList, feedbackNumber);
        }

        ISplSwType[] ISyntaxCheck.GetTypesForVariant(IList<DataTypeConditions> dataTypeConditionsList)
        {
            return ((ISyntaxCheck)SyntaxCheck).GetTypesForVariant(dataTypeConditionsList);
        }
        
        ISplSwType[] ISyntaxCheck.GetTypesForMove(GateCheckExceptionRule gateException, PinDirection pinDir)
        {
            return ((ISyntaxCheck)SyntaxCheck).GetTypesForMove(gateException, pinDir);
        }

        ISplSwType[] ISyntaxCheck.GetTypesForAny(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass expectedType)
        {
            return ((ISyntaxCheck)SyntaxCheck).GetTypesForAny(expectedType);
        }

        ISplSwType[] ISyntaxCheck.GetTypesForParameter()
        {
            return ((ISyntaxCheck)SyntaxCheck).GetTypesForParameter();
        }

        /// <summary>
        /// Comment, CommentHasTranslations, ChangeComment and DeleteComment all look up comments by
        /// dictId through the inner checker.
        /// </summary>
        string ISyntaxCheck.Comment(int dictId, IIdentification identification)
        {
            return ((ISyntaxCheck)SyntaxCheck).Comment(dictId, identification);
        }

        bool ISyntaxCheck.CommentHasTranslations(int dictId, IIdentification identification)
        {
            return ((ISyntaxCheck)SyntaxCheck).CommentHasTranslations(dictId, identification);
        }

        bool ISyntaxCheck.DeleteComment(int dictId, IIdentification identification)
        {
            return ((ISyntaxCheck)SyntaxCheck).DeleteComment(dictId, identification);
        }

        /// <summary>
        /// Deletes by a single refId/uId pair. The overload below takes an array of location pairs
        /// instead, and both pass their arguments on unchanged.
        /// </summary>
        void ISyntaxCheck.DeleteUId(int refId, int uId, IIdentification identification)
        {
            ((ISyntaxCheck)SyntaxCheck).DeleteUId(refId, uId, identification);
        }

        void ISyntaxCheck.DeleteUId(LocationPair[] locationPairArray, IIdentification identification)
        {
            ((ISyntaxCheck)SyntaxCheck).DeleteUId(locationPairArray, identification);
        }

        IIdent ISyntaxCheck.GetIdent(int refId)
        {
            return ((ISyntaxCheck)SyntaxCheck).GetIdent(refId);
        }

        [Obsolete("use InitValue(string valueString, OperandType expectedType, out IInitInfo initValue)")]
        bool ISyntaxCheck.InitValue(string valueString, out IInitInfo initValue)
        {
            // This overload takes no expected type and passes only the string on to the inner
            // checker.
            return ((ISyntaxCheck)SyntaxCheck).InitValue(valueString, out initValue);
        }

        bool ISyntaxCheck.InitValue(string valueString, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass expectedType, out IInitInfo initValue, bool isgnoreTypeQualifier)
        {
            return ((ISyntaxCheck)SyntaxCheck).InitValue(valueString, expectedType, out initValue, isgnoreTypeQualifier);
        }

        int ISyntaxCheck.InsertOperand(ICoreObject coreObject, int uId, IIdentification identification, out IMessageCell messageCell)
        {
            return ((ISyntaxCheck)SyntaxCheck).InsertOperand(coreObject, uId, identification, out messageCell);
        }

        int ISyntaxCheck.NewComment(string comment, IIdentification identification)
        {
            return ((ISyntaxCheck)SyntaxCheck).NewComment(comment, identification);
        }

        /// <summary>
        /// xRefLocation is nullable and is passed on as it is, null included.
        /// </summary>
        IIdent ISyntaxCheck.Operand(string operandString, CrossRefLocation? xRefLocation)
        {
            return ((ISyntaxCheck)SyntaxCheck).Operand(operandString, xRefLocation);
        }

        IErrorInfo ISyntaxCheck.CheckIdent(IIdent ident)
        {
            return ((ISyntaxCheck)SyntaxCheck).CheckIdent(ident);
        }
#endregion
        /// <summary>
        /// Override of the attach hook. The SyntaxCheck property and the ident manager setter both
        /// resolve IFlgSyntaxCheckFactory, so this registration has to be in place before either of
        /// them runs.
        /// </summary>
        protected override void OnPostAttach()
        {
            Register<IFlgSyntaxCheckFactory, FlgSyntaxCheckFactory>();
            // Resets the flag so that an instance attached again can be disposed and unloaded
            // again.
            Disposed = false;
        }
        protected override void OnPreDetach()
        {
            // The guard skips a second disposal when Dispose has already run, for example when an
            // explicit Dispose is followed by detach.
            if (!Disposed)
            {
                ((IDisposable)this).Dispose();
            }
        }
        /// <summary>
        /// Set once disposal has run. Dispose(bool) and OnPreDetach both check it, so disposal
        /// happens at most once per attach, until OnPostAttach clears the flag.
        /// </summary>
        private bool Disposed { get; set; }

        private void Dispose(bool disposing)
        {
            // With disposing false nothing happens. The only caller shown here,
            // IDisposable.Dispose, always passes true.
            if (disposing && !Disposed)
            {
                if (m_FlgSyntaxCheckImpl != null)
                {
                    // The inner checker is released first, so it is gone even if the unload below
                    // fails.
                    m_FlgSyntaxCheckImpl.Dispose();
                    // Clearing the field means a later SyntaxCheck access builds a fresh standard
                    // checker rather than reusing the disposed one.
                    m_FlgSyntaxCheckImpl = null;
                }

                // Note that this is disposing has been done once.
                Disposed = true;

                // The flag is already true at this point, so any call back into Dispose during the
                // unload returns at once. If Unload returns false, the exception leaves the
                // instance marked as disposed, with its inner checker already released.
                if (!WorkingContext.DlcManager.Unload(this))
                {
                    throw new InvalidOperationException("Error while unloading DLC " + Dlcs.FailsafeSyntaxCheck + ".");
                }
            }
        }

        /// <summary>
        /// Explicit implementation, so Dispose can only be reached through IDisposable, as
        /// OnPreDetach does with its cast.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose(true);
            // Tells the runtime that no finalizer needs to run for this object once it has been
            // disposed.
            GC.SuppressFinalize(this);
        }
    }
}
