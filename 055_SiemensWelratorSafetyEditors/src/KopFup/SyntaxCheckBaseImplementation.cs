/*
 * Wraps the block-logic syntax checker that is resolved under IFLGSyntaxCheck, forwards almost
 * every check to it unchanged, and gives subclasses abstract hooks for safety-specific steps. On
 * attach it loads two assembly sets, guarded by a static flag, and then registers the inner
 * checker, the failsafe know-how factory and the common factory. Setting IdentManager captures the
 * block object, its controller target and the code block, and then notifies the subclass. Operand
 * checks, pin-type queries and call insertion pass through subclass pre- and post-steps. Disposal
 * releases the inner checker and unloads the DLC, at most once per attach.
 */
using System.Collections.Generic;

using Siemens.Automation.ObjectFrame;
using Siemens.Automation.CommonServices;

using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;

using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.Utilities;
using Siemens.Welrator.Safety.Common.Security;
using Siemens.Welrator.Safety.Editors.Security;

namespace Siemens.Welrator.Safety.Editors.KopFup
{
	/// <summary>
	/// Base for the KOP/FUP syntax checks. Subclasses supply the caching, post-processing and
	/// know-how hooks, and this class handles the forwarding and the DLC lifetime.
	/// </summary>
	abstract internal class SyntaxCheckBaseImplementation : AbstractDlc, IFLGSyntaxCheck
	{
		#region Private Member

		/// <summary>
		/// Backing field for the lazily resolved inner checker. It stays null until something reads
		/// IecplSyntaxCheck, which lets Dispose skip it when it was never used.
		/// </summary>
		private IFLGSyntaxCheck m_IecplSyntaxCheck = null;
		protected ICodeBlock CodeBlock { get; private set; }
		/// <summary>
		/// Resolves the inner checker on first access and caches it. The later calls reuse the same
		/// instance until Dispose clears the field.
		/// </summary>
		private IFLGSyntaxCheck IecplSyntaxCheck
		{
			get
			{
				if (m_IecplSyntaxCheck == null)
				{
					m_IecplSyntaxCheck = Resolve<IFLGSyntaxCheck>();
				}
				return m_IecplSyntaxCheck;
			}
		}
		/// <summary>
		/// Set by the IdentManager setter and read by subclasses.
		/// </summary>
		protected IFeedbackContext m_FeedbackContext;
		protected IIdentManagerExternal m_IdentManagerExternal;
		/// <summary>
		/// The ContextObject of the IdentManager's ExternalContext. It is assigned in the
		/// IdentManager setter, so it is null until that setter runs.
		/// </summary>
		protected ICoreObject m_CoreBlockObject;
		/// <summary>
		/// Controller target of m_CoreBlockObject, passed to OnIdentManagerSet.
		/// </summary>
		private ICoreObject m_ControllerTarget;
		/// <summary>
		/// Static, so it is shared by every instance. Once both assembly sets have loaded
		/// successfully, later attaches skip loading. If either load failed, the flag stays false
		/// and the next attach tries both again.
		/// </summary>
		private static bool s_IsLoaded = false;
		/// <summary>
		/// Unlike IecplSyntaxCheck, this resolves anew on every access and keeps no cached
		/// reference.
		/// </summary>
		protected IBlCommonFactory BlCommonFactory { get { return Resolve<IBlCommonFactory>(); } }
		/// <summary>
		/// Guards Dispose so its work runs only once. OnPostAttach resets it to false.
		/// </summary>
		private bool Disposed { get; set; }
		#endregion

		protected SyntaxCheckBaseImplementation()
		{
		}

		#region DLC Implementation

		/// <summary>
		/// Loads the assembly sets if needed, then registers the services that this class resolves
		/// later (the inner checker, the know-how factory and the common factory).
		/// </summary>
		protected override void OnPostAttach()
		{
			if (!s_IsLoaded)
			{
				AssemblyIterator assemblyIteratorGlobal = new AssemblyIterator();
				// The global set's result seeds the flag.
				s_IsLoaded = assemblyIteratorGlobal.IterateOverAssemblySet(EditorsLoader.AssembliesGlobal);

				Siemens.Welrator.Safety.Interface.Security.AssemblyIterator assemblyIteratorOptional = new Siemens.Welrator.Safety.Interface.Security.AssemblyIterator();
				// The optional set is iterated even if the global set failed. The &= means the
				// flag becomes true only when both iterations report success.
				s_IsLoaded &= assemblyIteratorOptional.IterateOverAssemblySet(EditorsLoader.AssembliesOptional, true);
			}
			// Registers IFLGSyntaxCheck under the named block-logic DLC. The IecplSyntaxCheck
			// property resolves this registration.
			Register<IFLGSyntaxCheck>("BlockLogic.FLGSyntaxCheck");
			Register<IFailsafeKnowHowFactory>(Dlcs.FailsafeKnowHowFactory);
			Register<IBlCommonFactory, BlCommonFactory>();
			// Clears the flag, so that after a re-attach the next detach disposes again.
			Disposed = false;
		}

		/// <summary>
		/// Disposes on detach unless Dispose already ran. The call goes through the explicit
		/// IDisposable implementation, so suppressing finalization also happens.
		/// </summary>
		protected override void OnPreDetach()
		{
			if (Disposed == false)
				((System.IDisposable)this).Dispose();
		}

		/// <summary>
		/// Empty hook for subclasses. It runs before the inner checker is disposed, so an override
		/// can still use IecplSyntaxCheck.
		/// </summary>
		protected virtual void OnDispose()
		{
		}

		/// <summary>
		/// Does its work only when called with disposing true and not yet disposed. The order is:
		/// subclass cleanup, then the inner checker, then the flag, then unloading.
		/// </summary>
		private void Dispose(bool disposing)
		{
			if (disposing && !Disposed)
			{
				OnDispose();

				// Reads the field rather than the property, so disposal never resolves a checker
				// just to dispose it.
				if (m_IecplSyntaxCheck != null)
				{
					m_IecplSyntaxCheck.Dispose();
					m_IecplSyntaxCheck = null;
				}

				// The flag is set before Unload. Any re-entry through OnPreDetach or Dispose
				// during unloading therefore finds Disposed true and does nothing.
				Disposed = true;
				// A failed unload throws. Because Disposed is already true, a later Dispose call
				// will neither retry the unload nor throw again.
				if (!WorkingContext.DlcManager.Unload(this))
					throw new System.InvalidOperationException("Error while unloading DLC SyntaxCheckImplementation.");
			}
		}

		/// <summary>
		/// Public disposal entry point. It always passes disposing as true.
		/// </summary>
		void System.IDisposable.Dispose()
		{
			Dispose(true);
			System.GC.SuppressFinalize(this);
		}

		#endregion

		#region Dialog Changing(old Blocklogic SyntaxCheck)

		#region IBlockLogicSyntaxCheck Implementation
		/// <summary>
		/// The getter returns the locally held context. The setter also pushes the context into the
		/// inner checker, which resolves that checker if it has not been resolved yet.
		/// </summary>
		IFeedbackContext ISyntaxCheck.FeedbackContext
		{
			get
			{
				return m_FeedbackContext;
			}
			set
			{
				m_FeedbackContext = value;
				IecplSyntaxCheck.FeedbackContext = m_FeedbackContext;
			}
		}

		/// <summary>
		/// The setter order matters. It stores the value and forwards it, then derives the block
		/// object, its target and the code block, and only then calls OnIdentManagerSet, so
		/// subclasses see all three already set. A null value reaches the inner checker before the
		/// ExternalContext access throws.
		/// </summary>
		IIdentManagerExternal ISyntaxCheck.IdentManager
		{
			get
			{
				return this.m_IdentManagerExternal;
			}
			set
			{
				this.m_IdentManagerExternal = value;
				IecplSyntaxCheck.IdentManager = m_IdentManagerExternal;

				m_CoreBlockObject = m_IdentManagerExternal.ExternalContext.ContextObject;
				m_ControllerTarget = m_CoreBlockObject.GetTarget();

				// The "as" yields null when the business-logic block is not an ICodeBlock, so
				// subclasses using CodeBlock must allow for null.
				CodeBlock = IecplUtilitiesWrapper.GetInstance().GetBusinessLogicBlock(m_CoreBlockObject) as ICodeBlock;
                // The know-how factory is resolved at each set, from the registration made in
                // OnPostAttach.
                OnIdentManagerSet(Resolve<IFailsafeKnowHowFactory>(), m_ControllerTarget);
			}
		}
		
		/// <summary>
		/// Both the getter and the setter go straight to the inner checker. No local copy is kept.
		/// </summary>
		bool ISyntaxCheck.IecTypecheckInFLG
		{
			get { return IecplSyntaxCheck.IecTypecheckInFLG; }
			set { IecplSyntaxCheck.IecTypecheckInFLG = value; }
		}

		/// <summary>
		/// Called at the end of each IdentManager set, after CodeBlock and the block fields are
		/// updated.
		/// </summary>
		protected abstract void OnIdentManagerSet(IFailsafeKnowHowFactory knowHowFactory, ICoreObject controllerTarget);
		#endregion

		#region IFLGSyntaxCheck Implementation

		/// <summary>
		/// Connection, empty-operand and cardinality checks are forwarded with no subclass step.
		/// </summary>
		bool IFLGSyntaxCheck.TryCheckConnection(IIdentification supportIdentification, ICheckConnection checkCon, out IMessageCell messageCell)
		{
			return IecplSyntaxCheck.TryCheckConnection(supportIdentification, checkCon, out messageCell);
		}

		bool IFLGSyntaxCheck.TryCheckEmptyOperand(IIdentification supportIdentification, ICheckOperand checkOperand, out IMessageCell messageCell)
		{
			return IecplSyntaxCheck.TryCheckEmptyOperand(supportIdentification, checkOperand, out messageCell);
		}

		bool IFLGSyntaxCheck.CanChangeCardinality(IFLGElement owner, string name, int currentValue, int newValue)
		{
			return IecplSyntaxCheck.CanChangeCardinality(owner, name, currentValue, newValue);
		}

		/// <summary>
		/// Registers the operand in the subclass cache, runs the inner check, and lets the subclass
		/// post-process only when the inner check found no errors. It then releases the cache
		/// entry. The return value is always the inner check's result, whatever the post-processing
		/// yields.
		/// </summary>
		bool IFLGSyntaxCheck.TryCheckOperand(IIdentification supportIdentification, ICheckOperand checkOperand, out IMessageCell messageCell)
		{
			var cachedRefId = CheckOperandCacheAddElement(supportIdentification, checkOperand);
			// The inner check runs while the cached entry from CheckOperandCacheAddElement is
			// still in place.
			bool returner = IecplSyntaxCheck.TryCheckOperand(supportIdentification, checkOperand, out messageCell);
            // Post-processing is skipped when the inner cell carries errors. A null cell or a cell
            // with zero errors (for example only warnings) gets post-processed.
            if (messageCell == null || messageCell.ErrorCount == 0)
            {
                // Keeps the inner cell, because the out parameter below overwrites messageCell.
                IMessageCell messageCellOrig = messageCell;
                CheckOperandPostprocess(supportIdentification, checkOperand, out messageCell);
                // If post-processing returns a new cell, it replaces the inner one. If it returns
                // null while the inner check had produced a zero-error cell, the inner cell is
                // restored, so any warnings are not lost.
                if (messageCell == null && messageCellOrig != null)
                {
                    messageCell = messageCellOrig;
                }
            }
            // Releases the pair returned by CheckOperandCacheAddElement once both steps have
            // finished.
            ReleaseCachedRefIds(cachedRefId);
            return returner;
		}

		/// <summary>
		/// Returns a key/value pair identifying what was cached for this operand. The same pair is
		/// handed back to ReleaseCachedRefIds.
		/// </summary>
		protected abstract KeyValuePair<int, int> CheckOperandCacheAddElement(IIdentification supportIdentification, ICheckOperand checkOperand);
		protected abstract void ReleaseCachedRefIds(KeyValuePair<int, int> cachedRefId);
        /// <summary>
        /// Runs only after an error-free inner check. It may set messageCell to null to keep the
        /// inner result.
        /// </summary>
        protected abstract void CheckOperandPostprocess(IIdentification supportIdentification, ICheckOperand checkOperand, out IMessageCell messageCell);

		/// <summary>
		/// Symbol and address name lookup for a reference id, forwarded unchanged.
		/// </summary>
		bool IFLGSyntaxCheck.TryGetNames(IIdentification supportIdentification, int refId, out string symbolicName, out string absoluteName, out bool operandFound)
		{
			return IecplSyntaxCheck.TryGetNames(supportIdentification, refId,out symbolicName,out absoluteName, out operandFound);
		}

		/// <summary>
		/// The pin of the operand last passed to TryGetPinTypes. It is null when that operand or
		/// its Operand was null.
		/// </summary>
		protected IFLGPin CheckPin { get; private set; }

		/// <summary>
		/// Asks the inner checker for the standard pin types, records the pin, and lets the
		/// subclass filter or replace the list. The boolean result comes from the inner checker
		/// only.
		/// </summary>
		bool IFLGSyntaxCheck.TryGetPinTypes(IIdentification supportIdentification, ICheckOperand checkPin, out DataTypeConversionTypeTuple[] pinTypes)
		{
			bool retVal = IecplSyntaxCheck.TryGetPinTypes(supportIdentification, checkPin, out pinTypes);
			// Set before GetPinTypesPostprocess so the override can inspect the pin being typed.
			CheckPin = checkPin?.Operand?.Pin;
			// The subclass result replaces the inner list, including when the inner call returned
			// false.
			pinTypes = GetPinTypesPostprocess(pinTypes);
			return retVal;
		}

		/// <summary>
		/// Receives the inner checker's types and returns the types the caller finally gets.
		/// </summary>
		protected abstract DataTypeConversionTypeTuple[] GetPinTypesPostprocess(DataTypeConversionTypeTuple[] possibleStandardTypes);

		/// <summary>
		/// Public pass-through that offers possible types for a named element against another
		/// element's type.
		/// </summary>
		public string[] GetPossibleTypes(string name, int refId, string otherTypeName, string otherType, string[] allTypes)
		{
			return IecplSyntaxCheck.GetPossibleTypes(name, refId, otherTypeName, otherType, allTypes);
		}

		/// <summary>
		/// Public overload that narrows the possible types for a gate and reference id.
		/// </summary>
		public string[] GetPossibleTypes(string gate, int refId, string[] allTypes)
		{
			return IecplSyntaxCheck.GetPossibleTypes(gate, refId, allTypes);
		}

		/// <summary>
		/// Forwards the inner checker's answer without change.
		/// </summary>
		public bool IsCodedFailsafeBlockOrLibWriterMode()
		{
			return IecplSyntaxCheck.IsCodedFailsafeBlockOrLibWriterMode();
		}

		#endregion

		#region IBlockSyntaxCheck Implementation

		/// <summary>
		/// The inner checker decides first, and the subclass gets that verdict and returns the
		/// final answer, so it can veto an insertion or allow one.
		/// </summary>
		bool IBlockSyntaxCheck.CanInsertAsCall(ICoreObject coreObject, IIdentification identification)
		{
            // The cast selects the IBlockSyntaxCheck members of the inner checker.
            bool returner = ((IBlockSyntaxCheck)IecplSyntaxCheck).CanInsertAsCall(coreObject, identification);
            return CanInsertAsCallPostprocess(coreObject, returner);
		}

        /// <summary>
        /// Gets the block to be called and the inner checker's verdict.
        /// </summary>
        protected abstract bool CanInsertAsCallPostprocess(ICoreObject coreObject, bool canInsert);

		/// <summary>
		/// Interface info lookup for a reference id, forwarded unchanged.
		/// </summary>
		Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IBlockInterfaceInfo IBlockSyntaxCheck.GetBlockInterfaceInfo(int refId)
		{
			return ((IBlockSyntaxCheck)IecplSyntaxCheck).GetBlockInterfaceInfo(refId);
		}

		/// <summary>
		/// Maps a type reference id to its block-interface reference id, forwarded unchanged.
		/// </summary>
		int IBlockSyntaxCheck.GetBlockInterfaceRefIdFromTypeRefId(int refId, int uId, IIdentification identification)
		{
			return ((IBlockSyntaxCheck)IecplSyntaxCheck).GetBlockInterfaceRefIdFromTypeRefId(refId, uId, identification);
		}
		
		/// <summary>
		/// Call insertion, including its instance name and local flag, comes entirely from the
		/// inner checker. CanInsertAsCallPostprocess is not applied here.
		/// </summary>
		int IBlockSyntaxCheck.InsertCall(ICoreObject coreObject, int uId, IIdentification identification, out IMessageCell messageCell, out string instanceName, out bool local)
		{
			return ((IBlockSyntaxCheck)IecplSyntaxCheck).InsertCall(coreObject, uId, identification, out messageCell, out instanceName, out local);
		}

		#endregion

		#region ISyntaxCheck Implementation
		/// <summary>
		/// Everything from here to the end forwards its arguments and out values to the inner
		/// checker unchanged, with no subclass hook.
		/// </summary>
		bool ISyntaxCheck.CanInsertAsOperand(ICoreObject coreObject, IIdentification identification)
		{
			return IecplSyntaxCheck.CanInsertAsOperand(coreObject, identification);
		}

		bool ISyntaxCheck.ChangeComment(int dictId, string changedComment, IIdentification identification, out IMessageCell messageCell)
		{
			return IecplSyntaxCheck.ChangeComment(dictId, changedComment, identification, out messageCell);
		}

		/// <summary>
		/// The four CheckConstant overloads differ only in the uid, string length, error detail and
		/// type-array arguments they pass on.
		/// </summary>
		bool ISyntaxCheck.CheckConstant(IInitInfo initInfo, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass expectedType, int stringLength)
		{
			return IecplSyntaxCheck.CheckConstant(initInfo, expectedType, stringLength);
		}

		bool ISyntaxCheck.CheckConstant(IInitInfo initInfo, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass expectedType)
		{
			return IecplSyntaxCheck.CheckConstant(initInfo, expectedType);
		}

		bool ISyntaxCheck.CheckConstant(int uid, IInitInfo initInfo, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass expectedType, int stringLength, out ErrorInfo errorInfo)
		{
			return IecplSyntaxCheck.CheckConstant(uid, initInfo, expectedType, stringLength, out errorInfo);
		}

		bool ISyntaxCheck.CheckConstant(int uid, IInitInfo initInfo, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass expectedType, out ErrorInfo errorInfo)
		{
			return IecplSyntaxCheck.CheckConstant(uid, initInfo, expectedType, out errorInfo);
		}

		bool ISyntaxCheck.CheckConstant(int uid, IInitInfo initInfo, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass[] expectedTypeArray, bool checkTimeOnIecTimer, out ErrorInfo errorInfo)
		{
			return IecplSyntaxCheck.CheckConstant(uid, initInfo, expectedTypeArray, checkTimeOnIecTimer, out errorInfo);
		}
		
		/// <summary>
		/// The ident validity checks for FLG, STL and instructions, and their compile variants, are
		/// forwarded as they stand.
		/// </summary>
		bool ISyntaxCheck.CheckIsIdentValid(int uid, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent ident, out ErrorInfo errorInfo)
		{ 
			return IecplSyntaxCheck.CheckIsIdentValid(uid, ident, out errorInfo); 
		}

		bool ISyntaxCheck.CheckIsInstructionIdentValid(int uid, Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent ident, out ErrorInfo errorInfo)
		{
			return IecplSyntaxCheck.CheckIsInstructionIdentValid(uid, ident, out errorInfo);
		}

		bool ISyntaxCheck.CheckIsInstructionIdentValid(int uid, Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent ident, out List<ErrorInfo> errorInfoList)
		{
			return IecplSyntaxCheck.CheckIsInstructionIdentValid(uid, ident, out errorInfoList);
		}

		bool ISyntaxCheck.CheckIsInstructionIdentValidCompile(int uid, Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent ident, Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage convertToLanguage, out List<ErrorInfo> errorInfoList)
		{
			return IecplSyntaxCheck.CheckIsInstructionIdentValidCompile(uid, ident, convertToLanguage, out errorInfoList);
		}

		bool ISyntaxCheck.CheckIsIdentValidFLG(int uid, Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent ident, string displayName, GateCheckExceptionRule gateException, bool isAccessInstanceDB, out List<ErrorInfo> errorInfoList)
		{
			return IecplSyntaxCheck.CheckIsIdentValidFLG(uid, ident, displayName, gateException, isAccessInstanceDB, out errorInfoList);
		}

		bool ISyntaxCheck.CheckIsIdentValidFLGCompile(int uid, Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent ident, string displayName, GateCheckExceptionRule gateException, Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage convertToLanguage, bool isAccessInstanceDB, out List<ErrorInfo> errorInfoList)
		{
			return IecplSyntaxCheck.CheckIsIdentValidFLGCompile(uid, ident, displayName, gateException, convertToLanguage, isAccessInstanceDB, out errorInfoList);
		}

		bool ISyntaxCheck.CheckIsIdentValid(int uid, Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent ident, IList<DataTypeConditions> dataTypeConditionsList, out ErrorInfo errorInfo)
		{
			return IecplSyntaxCheck.CheckIsIdentValid(uid, ident, dataTypeConditionsList, out errorInfo);
		}

		bool ISyntaxCheck.CheckIsIdentValidFLG(int uid, Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent ident, string displayName, GateCheckExceptionRule gateException, bool isAccessInstanceDb, IList<DataTypeConditions> dataTypeConditionsList, out List<ErrorInfo> errorInfoList)
		{
			return IecplSyntaxCheck.CheckIsIdentValidFLG(uid, ident, displayName, gateException, isAccessInstanceDb, dataTypeConditionsList, out errorInfoList);
		}

		bool ISyntaxCheck.CheckIsIdentValidFLGCompile(int uid, Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent ident, string displayName, GateCheckExceptionRule gateException, Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage convertToLanguage, bool isAccessInstanceDb, IList<DataTypeConditions> dataTypeConditionsList, out List<ErrorInfo> errorInfoList)
		{
			return IecplSyntaxCheck.CheckIsIdentValidFLGCompile(uid, ident, displayName, gateException, convertToLanguage, isAccessInstanceDb, dataTypeConditionsList, out errorInfoList);
		}

		bool ISyntaxCheck.CheckIsIdentValidSTL(int uid, Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent ident, bool isAccessInstanceDb, IList<DataTypeConditions> dataTypeConditionsList, bool compileCheck, bool isCallParam, out List<ErrorInfo> errorInfoList, out TokenProperty operandProperty)
		{
			return IecplSyntaxCheck.CheckIsIdentValidSTL(uid, ident, isAccessInstanceDb, dataTypeConditionsList, compileCheck, isCallParam, out errorInfoList, out operandProperty);
		}

		bool ISyntaxCheck.CheckIsIdentValidBRIVOBEX(int uid, Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent ident, out ErrorInfo errorInfo)
		{
			return IecplSyntaxCheck.CheckIsIdentValidBRIVOBEX(uid, ident, out errorInfo);
		}

		/// <summary>
		/// The highlight ranges come from the inner checker.
		/// </summary>
		bool ISyntaxCheck.CheckVariableIndex(int uid, Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent ident, GateCheckExceptionRule gateException, out List<ErrorInfo> errorInfoList, out System.Drawing.CharacterRange[] highlightArray)
		{ 
			return IecplSyntaxCheck.CheckVariableIndex(uid, ident, gateException, out errorInfoList, out highlightArray);
		}

		bool ISyntaxCheck.CheckVariableIndexCompile(int uid, Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent ident, GateCheckExceptionRule gateException, Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage convertToLanguage, out List<ErrorInfo> errorInfoList)
		{
			return IecplSyntaxCheck.CheckVariableIndexCompile(uid, ident, gateException, convertToLanguage, out errorInfoList);
		}

		bool ISyntaxCheck.FindHelpId(List<ErrorInfo> errorInfoList, string helpId)
		{
			return IecplSyntaxCheck.FindHelpId(errorInfoList, helpId);
		}

		bool ISyntaxCheck.FindHelpId(List<ErrorInfo> errorInfoList, int feedbackNumber)
		{
			return IecplSyntaxCheck.FindHelpId(errorInfoList, feedbackNumber);
		}

		/// <summary>
		/// The type lists for variants, moves, any-types and parameters are produced by the inner
		/// checker.
		/// </summary>
		Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType[] ISyntaxCheck.GetTypesForVariant(IList<DataTypeConditions> dataTypeConditionsList)
		{
			return IecplSyntaxCheck.GetTypesForVariant(dataTypeConditionsList);
		}

		Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType[] ISyntaxCheck.GetTypesForMove(GateCheckExceptionRule gateException, Welrator.Lang.FLDiagram.PinDirection pinDir)
		{
			return IecplSyntaxCheck.GetTypesForMove(gateException, pinDir);
		}

		Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType[] ISyntaxCheck.GetTypesForAny(Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass expectedType)
		{
			return IecplSyntaxCheck.GetTypesForAny(expectedType);
		}

		Welrator.Lang.Types.DOLExternal.TypeSystem.ISplSwType[] ISyntaxCheck.GetTypesForParameter()
		{
			return IecplSyntaxCheck.GetTypesForParameter();
		}

		/// <summary>
		/// Comment text lookup, translation query and deletion by dictionary id, forwarded
		/// unchanged.
		/// </summary>
		string ISyntaxCheck.Comment(int dictId, IIdentification identification)
		{
			return IecplSyntaxCheck.Comment(dictId, identification);
		}

		bool ISyntaxCheck.CommentHasTranslations(int dictId, Welrator.PlcLanguages.PLInterface.IIdentification identification)
		{
			return IecplSyntaxCheck.CommentHasTranslations(dictId, identification);
		}

		bool ISyntaxCheck.DeleteComment(int dictId, IIdentification identification)
		{
			return IecplSyntaxCheck.DeleteComment(dictId, identification);
		}

		/// <summary>
		/// Deletes the given reference and uid, with no local bookkeeping.
		/// </summary>
		void ISyntaxCheck.DeleteUId(int refId, int uId, IIdentification identification)
		{
			IecplSyntaxCheck.DeleteUId(refId, uId, identification);
		}

		/// <summary>
		/// Array overload of DeleteUId, forwarded unchanged.
		/// </summary>
		void ISyntaxCheck.DeleteUId(LocationPair[] locationPairArray, IIdentification identification)
		{
			IecplSyntaxCheck.DeleteUId(locationPairArray, identification);
		}

		Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent ISyntaxCheck.GetIdent(int refId)
		{
			return IecplSyntaxCheck.GetIdent(refId);
		}

		/// <summary>
		/// The obsolete marker is kept on this explicit implementation, and the call is still
		/// forwarded.
		/// </summary>
		[System.Obsolete( "use InitValue(string valueString, OperandType expectedType, out IInitInfo initValue)" )]
		bool ISyntaxCheck.InitValue(string valueString, out IInitInfo initValue)
		{
			return IecplSyntaxCheck.InitValue(valueString, out initValue);
		}

		/// <summary>
		/// The parameter name stands as declared and is passed straight through.
		/// </summary>
		bool ISyntaxCheck.InitValue(string valueString, Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass expectedType, out IInitInfo initValue, bool isgnoreTypeQualifier)
		{
			return IecplSyntaxCheck.InitValue(valueString, expectedType,out initValue, isgnoreTypeQualifier);
		}

		/// <summary>
		/// Operand insertion returns the inner checker's id and message cell.
		/// </summary>
		int ISyntaxCheck.InsertOperand(ICoreObject coreObject, int uId, IIdentification identification, out IMessageCell messageCell)
		{
			return IecplSyntaxCheck.InsertOperand(coreObject, uId, identification, out messageCell);
		}

		/// <summary>
		/// Creating a comment returns the inner checker's dictionary id.
		/// </summary>
		int ISyntaxCheck.NewComment(string comment, IIdentification identification)
		{
			return IecplSyntaxCheck.NewComment(comment, identification);
		}

		/// <summary>
		/// Parses the operand string with an optional cross-reference location, through the inner
		/// checker.
		/// </summary>
		Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent ISyntaxCheck.Operand(string operandString, Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation? xRefLocation)
		{
			return IecplSyntaxCheck.Operand(operandString, xRefLocation);
		}

		/// <summary>
		/// Returns the inner checker's error info for the ident.
		/// </summary>
		Siemens.Automation.Basics.DataBinding.IErrorInfo ISyntaxCheck.CheckIdent(Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent ident)
		{
			return IecplSyntaxCheck.CheckIdent(ident);
		}

		#endregion

		#endregion // Dialog Changing(old Blocklogic SyntaxCheck)
	}
}
