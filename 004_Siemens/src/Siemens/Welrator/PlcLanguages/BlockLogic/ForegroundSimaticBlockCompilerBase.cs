/*
 * Compiles one code block, driven by the host through explicitly implemented interfaces in this
 * order: attach, optionally set dependency updating, precompile, compile, postcompile, then
 * detach. Compile registers the block's ident manager for the local block and runs Update. It then
 * clears the block's definitions, creates the debug information creator, compiles the networks and
 * expands the resulting statements; derived classes override these steps, whose base versions do
 * nothing and return true. Failed network compilation or expansion, and exceptions raised after
 * Update, run CompileFinalCleanUp. Debug information is also read and written as XML strings, and
 * its version comes from the root element's dataVersion attribute.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Siemens.Automation.AbstractBase;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ProjectManager.View;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal.BlockInterface;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.BlockInterface;
using Siemens.Welrator.Lang.BlockLogic.DOLExternal.Block.Check;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.Compiler.DOLInternal.DOLInternal.Compiler;
using Siemens.Welrator.Lang.Compiler.DOLInternal.DOLInternal.Compiler.ParallelCompile;
using Siemens.Welrator.Lang.CrossReference.DOLInternal.XRef;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo;
using Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings;
using Siemens.Welrator.Lang.FLDiagram.DOL.Editor;
using Siemens.Welrator.Lang.Fld.Common;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.ProDiagSv.DOLInternal.ProDiagSv;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.DOLInternal.StatementList;
using Siemens.Welrator.PlcLanguages.BlockLogic.DOLInternal.StatementMapping;
using Siemens.Welrator.PlcLanguages.PLInterface.DOLExternal.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInterface.DOLInternal.PLInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.DOLExternal.BlockInterface;
using Siemens.Welrator.PlcLanguages.PLRegEx.DOLExternal.PLRegEx;


namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	/// <summary>
	/// Derived classes supply Attach, Detach, PostCompile and BindingCheck; the result of the
	/// derived Attach decides whether the base captures the block's compile units and compile
	/// context.
	/// </summary>
	public abstract class ForegroundSimaticBlockCompilerBase : IBlockIFRManager, IDlc, IForegroundCompiler, IIECPLBlockCompiler
    {
        private ICodeBlock m_Block;
        private bool m_UpdateDependencies;
        /// <summary>
        /// Set both by the CodeBlock setter and by a successful IIECPLBlockCompiler.Attach, and
        /// cleared on detach.
        /// </summary>
        private ICompileUnitCollection m_CompileUnitCollection;
        /// <summary>
        /// Lazily fetched from the block by the IdentManager property, and reset whenever CodeBlock
        /// is assigned.
        /// </summary>
        private IIdentManager m_IdentManager;
        /// <summary>
        /// Taken from the block's language services on a successful attach; it is null before
        /// attach and after detach.
        /// </summary>
        private ICompileContext m_CompileContext;

		protected abstract bool Attach(IBlock block);
		protected abstract void Detach();
		protected abstract bool PostCompile();
		protected abstract bool BindingCheck();

		public ICodeBlock CodeBlock
		{
			get 
			{
				return m_Block;
			}

			// Assigning a block also replaces the compile unit collection and drops the cached
			// ident manager, so the next IdentManager read fetches it from the new block;
			// assigning null clears both.
			set 
			{
				m_Block = value;
				m_CompileUnitCollection = value != null ? value.CompileUnits : null;
				m_IdentManager = null;
			}
		}

		protected IIdentManager IdentManager
		{
			// With no block this yields null and caches nothing, so a later read tries again; the
			// explicit cast throws if the block's manager is not an IIdentManager.
			get { return m_IdentManager ?? (m_IdentManager = (IIdentManager)m_Block?.IdentManager); }
		}

		protected ICompileContext CompileContext
		{
			get
            {
                return m_CompileContext;
            }
		}

		protected IBLBlockInterface BlockInterface
		{
            get
            {
                // Throws NullReferenceException if no block has been assigned.
                return CodeBlock.BlockInterface;
            }
		}

		protected IWorkingContext WorkingContext { get; set; }

		protected bool UpdateDependencies
		{
			get
			{
				return m_UpdateDependencies;
			}
			set
			{
				m_UpdateDependencies = value;
			}
		}

		public bool GetIFR(out string blockDebugInfoXml)
		{
			// The cast throws if the block's debug information does not implement
			// IDebugInfoXmlAccess; on success the method always reports true.
			blockDebugInfoXml = ((IDebugInfoXmlAccess)CodeBlock.DebugBlockInformation).ReadFromString();
			return true;
		}

        private static System.Version GetDebugInfoVersion(string debugInformationXml)
        {
            if(!string.IsNullOrEmpty(debugInformationXml))
            {
                return GetRootElementVersion(debugInformationXml);
            }

            return new System.Version(0, 0, 0, 0);
        }

        private static System.Version GetRootElementVersion(string xml)
        {
            var reader = XmlReader.Create(new StringReader(xml));
            // MoveToContent skips the declaration and whitespace and stops on the root element, so
            // the attribute is read from the root.
            reader.MoveToContent();
            string version = reader.GetAttribute("dataVersion");

            if(version == null)
            {
                // An XML root without dataVersion is treated as version 1.0.0.0.
                return new System.Version(1, 0, 0, 0);
            }

            // For example dataVersion="2.1" gives Version 2.1; a value that is not a valid version
            // string makes the Version constructor throw.
            return new System.Version(version);
        }

		public bool SetIFR(string blockDebugInfoXml)
		{
			((IDebugInfoXmlAccess)CodeBlock.DebugBlockInformation).WriteFromString(blockDebugInfoXml, GetDebugInfoVersion(blockDebugInfoXml));
			// The compiler settings target is updated after every write, and the method then
			// always returns true.
			CodeBlock.GetCompilerSettings().UpdateTarget();
			return true;
		}

		#region IDlc Members

		bool IDlc.Attach(IWorkingContext workingContext)
		{
			// Each explicit IDlc member forwards to a protected virtual helper, so derived classes
			// can change the behaviour without re-implementing the interface.
			return IDlcAttach(workingContext);
		}

		PreDetachResults IDlc.CanUnload
		{
			get { return PreDetachResults.AllowUnload; }
		}

		string IDlc.ClassName
		{
			// Uses the runtime type, so each derived compiler reports its own full name.
			get { return this.GetType().FullName; }
		}

		IDlc IDlc.Clone(IWorkingContext workingContext)
		{
			return IDlcClone(workingContext);
		}

		void IDlc.Detach()
		{
			IDlcDetach();
		}

		void IDlc.PostAttach()
		{
			// not needed
		}

		void IDlc.PreDetach()
		{
			// not needed
		}

		IWorkingContext IDlc.WorkingContext
		{
			get
			{
				return IDlcGetWorkingContext();
			}
		}

		#endregion // IDlc Members

		#region IIECPLBlockCompiler Members

		bool IIECPLBlockCompiler.Attach(IBlock block)
		{
			// The derived Attach runs first and receives the block even when it is null; the null
			// check below only applies once that call has succeeded.
			bool ret = Attach(block);

			if (ret)
			{
                if (block == null) throw new ArgumentNullException("block");
                m_CompileUnitCollection = block.CompileUnits;
				m_CompileContext = InternalUtilities.GetLanguageService<ICompileContext>(block);
			}

			return ret;
		}

		void IIECPLBlockCompiler.Detach()
		{
			// The derived Detach runs before the base state is cleared; CodeBlock and the cached
			// ident manager are kept.
			Detach();
			m_CompileUnitCollection = null;
            m_CompileContext = null;
		}

		bool IIECPLBlockCompiler.UpdateDependencies(bool updateCalls)
		{
			// The stored flag is read by Compile through the UpdateDependencies property.
			return SetUpdateDependencies(updateCalls);
		}

		bool IIECPLBlockCompiler.PreCompile()
		{
			return PreCompile();
		}

		bool IIECPLBlockCompiler.Compile()
		{
			return Compile();
		}

		bool IIECPLBlockCompiler.PostCompile()
		{
			return PostCompile();
		}

		bool IIECPLBlockCompiler.CheckTarget(IBlock block)
		{
			return CheckTarget(block);
		}

		bool IIECPLBlockCompiler.UpdateCompilerSettings(IBlock block)
		{
			return UpdateCompilerSettings(block);
		}

		#endregion

		#region Protected virtual helper for IDlc

		protected virtual bool IDlcAttach(IWorkingContext workingContext)
        {
            WorkingContext = workingContext;
			
			return true;
        }

		protected virtual IDlc IDlcClone(IWorkingContext workingContext)
		{
			// The base class does not support cloning and returns null.
			return null;
		}

		protected virtual void IDlcDetach()
        {
            // do nothing in the base
        }

        protected virtual IWorkingContext IDlcGetWorkingContext()
        {
			return WorkingContext;
        }

		#endregion

		#region protected virtual helper for IIECPLBlockCompiler

		protected virtual bool SetUpdateDependencies(bool updateCalls)
		{
			m_UpdateDependencies = updateCalls;
			return true;
		}

		protected virtual bool PreCompile()
		{
			return true;
		}

		protected virtual bool Compile()
		{
            // The registration is disposed on every exit from Compile, including returns from the
            // catch blocks and rethrown exceptions, so cleanup also runs while it is active.
            using (IdentManager.Register(IdentManagerRegisterMode.LocalBlock))
            {
                if (!Update(UpdateDependencies))
                {
                    // An Update failure only gets CleanAfterUpdate, not the full
                    // CompileFinalCleanUp.
                    CleanAfterUpdate();
                    return false;
                }

                bool ret = true;
                try
                {
                    CodeBlock.Flush();
                    // Flushing and clearing first means network compilation starts from an empty
                    // definitions set.
                    CodeBlock.Definitions.Clear();

                    if (!ProceduresBeforeCompileNetworks())
                    {
                        // This early return makes no cleanup call.
                        return false;
                    }

                    // Throws DebugInformationException if a creator is already cached for this
                    // block; the general catch below then cleans up and rethrows.
                    InitializeDebugInformationCreators(CodeBlock);

                    List<IBaseStatement> codeblockStatements;

                    ret = CompileNetworks(out codeblockStatements);

                    if (ret)
                    {
                        // Expansion runs only when every network compiled, so a false from either
                        // step reaches the cleanup below.
                        ret = Expand(codeblockStatements);
                    }

                    if (!ret)
                    {
                        CompileFinalCleanUp();
                    }
                }
                catch (InstructionCompilerException ex)
                {
                    // A compiler error is turned into a feedback message only if a feedback
                    // context exists; otherwise it is rethrown after CompileFinalCleanUp.
                    if (CodeBlock != null && ((IBlockBase)CodeBlock).FeedbackContext != null)
                    {
                        // With error info, the feedback number is turned into its BlockLogicError
                        // name as the message id; Enum.GetName yields null for a number that is
                        // not defined in the enum.
                        if (ex.HasErrorInfo)
                        {
                            var error = ex.ErrorInfo;
                            var messageId = Enum.GetName(typeof(BlockLogicError), error.FeedbackNumber);
                            // A network id above -1 makes the message navigate to that network and
                            // element; otherwise it points at the whole block.
                            var navigator = error.NetId > -1
                                                ? StandardLocationNavigator.Create(CodeBlock, error.NetId, error.UId, 1)
                                                : StandardLocationNavigator.Create(CodeBlock);

                            var parameter = new Siemens.Automation.CommonServices.MessageCellParameters(navigator, error.Params);

                            ((IBlockBase)CodeBlock).FeedbackContext.Log("FeedbackBlocklogic", messageId, DisplayStrategy.Default, parameter);
                        }
                        else
                        {
                            ((IBlockBase)CodeBlock).FeedbackContext.Log("FeedbackBlocklogic", "BL_COMPILE_FAILED", DisplayStrategy.Default, null);
                        }
                    }
                    else
                    {
                        CompileFinalCleanUp();
                        throw;
                    }

                    // Once the error is logged it is reported as a false result rather than
                    // thrown.
                    CompileFinalCleanUp();

                    return false;
                }
                catch (Exception)
                {
                    // Any other exception is cleaned up and rethrown unchanged.
                    CompileFinalCleanUp();
                    throw;
                }

                return ret;
            }
		}

		protected virtual void InitializeDebugInformationCreators(ICodeBlock block)
        {
            CheckDebugInformationCreatorDoesNotExist(block);
            // The factory may return null, in which case no pre-compile procedures run and nothing
            // is cached.
            var debugInfoCreator = DebugBlockInformationCreatorFactoryMethod.GetDebugBlockInformationCreatorForCompile(block);
            if (debugInfoCreator != null)
            {
                debugInfoCreator.DoPreBlockCompileProcedures();
                // The creator is cached per block; a second compile of the same block fails in
                // CheckDebugInformationCreatorDoesNotExist while this entry remains.
                StaticPayLoadCache.AddKeyValue(block, debugInfoCreator);
            }
        }

		protected void CheckDebugInformationCreatorDoesNotExist(ICodeBlock block)
		{
			// debug information creator should not exist

			if (StaticPayLoadCache.GetValue(block) != null)
			{
				throw new DebugInformationException("The DebugBlockInformationCreator already exists");
			}
		}

		protected virtual bool CheckTarget(IBlock block)
		{
            if (block == null) throw new ArgumentNullException("block");

            // Delegates to the overridable FLD settings check, so derived classes can swap the
            // check without touching this argument validation.
            return CheckFLDCompilerSettingsInternal(block.GetCompilerSettings());
		}

        protected virtual bool UpdateCompilerSettings(IBlock block)
        {
            if (block == null) throw new ArgumentNullException("block");

            SetupFLDCompilerSettingsInternal(block.GetCompilerSettings());

            return true;
        }

		protected virtual void CompilerSettingsUpdateTarget()
		{
			// The target is updated only when the current settings fail the check.
			if (!CodeBlock.GetCompilerSettings().CheckTarget())
			{
				CodeBlock.GetCompilerSettings().UpdateTarget();
			}
		}

		protected virtual void ResetLStack()
        {
        }

		protected virtual bool InterfaceValidation()
		{
            var blockInternal = CodeBlock as IBlockInternal;
            // Returns false when the block is not an IBlockInternal; otherwise the block's build
            // info validates against its feedback context.
            return blockInternal != null && blockInternal.BuildInfo.ValidateOnCompile(((IBlockBase)blockInternal).FeedbackContext, false);
		}

		/// <summary>
		/// Updates the block interface an the operands depending on the updateDependencies parameter
		/// </summary>
		protected virtual bool Update(bool updateDependencies)
		{
            return true;
		}

		protected virtual void CleanAfterUpdate()
		{
		}

		protected virtual bool ProceduresBeforeCompileNetworks()
        {
            return true;
        }

		// Virtual helper for compile block logic
		protected virtual bool CompileNetworks(out List<IBaseStatement> codeblockStatements)
        {
            codeblockStatements = null;
            return true;
        }

        protected virtual bool Expand(List<IBaseStatement> codeblockStatements)
		{
			return true;
		}

		protected virtual void CompileFinalCleanUp()
		{
            // Reading IdentManager here may fetch and cache the manager from the block if it was
            // not read before.
            if (IdentManager != null) IdentManager.Purge();

			// Iterates the block's live compile units, not the collection captured on attach.
			foreach (ICompileUnit compileUnit in CodeBlock.CompileUnits)
			{
				// Units that have no unit compiler are skipped.
				IUnitCompiler compiler = compileUnit.TryGetUnitCompiler();
				if (compiler != null)
				{
					compiler.CompileAborted();
				}
			}
		}

		//
		// CheckCoreObjectId
		//
		protected virtual void CheckCoreObjectId(IBlock block)
        {
            if (CodeBlock != null)
            {
				// no general checks yet, used in derived classes.
            }
        }

		#endregion

		#region Protected virtual helpers Compiler Settings

		protected virtual bool CheckFLDCompilerSettingsInternal(ICompilerSettings compilerSettings)
        {
            return CompilerSettingsFLD.CheckFLDCompilerSettings(compilerSettings);
        }

        protected virtual void SetupFLDCompilerSettingsInternal(ICompilerSettings compilerSettings)
        {
            CompilerSettingsFLD.SetupFLDCompilerSettings(compilerSettings);
        }

		#endregion

		/// <summary>
		/// Merges the second dictionary into the first in place and returns the first; for example
		/// origin {5:[a]} and adapted {5:[b], 7:[c]} give {5:[a, b], 7:[c]}.
		/// </summary>
		internal static IDictionary<int, List<OperandUpdateInfo>> MergeOperandUpdateInfosAfterAdaption(IDictionary<int, List<OperandUpdateInfo>> originIdentsChanged,
																										IDictionary<int, List<OperandUpdateInfo>> identsChangedAfterBlockInterfaceAdaption)
		{
			if (identsChangedAfterBlockInterfaceAdaption == null)
			{
				throw new ArgumentNullException("identsChangedAfterBlockInterfaceAdaption");
			}
			if (originIdentsChanged == null)
			{
				throw new ArgumentNullException("originIdentsChanged");
			}
			foreach (var identInfoAfterAdaption in identsChangedAfterBlockInterfaceAdaption)
			{
				var adaptedUId = identInfoAfterAdaption.Key;

				List<OperandUpdateInfo> identinfoOrigin;
				if (originIdentsChanged.TryGetValue(adaptedUId, out identinfoOrigin))
				{
					// An existing key gets the adapted entries appended to its list.
					identinfoOrigin.AddRange(identInfoAfterAdaption.Value);
				}
				else
				{
					// A new key stores the adapted list object itself, so both dictionaries then
					// share that list.
					originIdentsChanged.Add(adaptedUId, identInfoAfterAdaption.Value);
				}
			}
			return originIdentsChanged;
		}
	}
}
