using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.ModelAccess;
using Siemens.Welrator.Lang.ModelAccess.Blocks;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
	/// <summary>
	/// Facade that forwards debug calls to a version-specific supplier and drops that supplier
	/// whenever the block is locked or the supplier lost its own attachment, so each forwarding
	/// call starts with CheckAttachedDebugBlockSupplierExists.
	/// </summary>
	internal abstract class DebugBlockSupplierFacadeBase : DebugBlockSupplier
	{
		private Siemens.Welrator.PlcLanguages.BlockLogic.IDebugBlockSupplier m_AttachedDebugBlockSupplier;

		private DebugBlockBreakPointServiceFacadeBase m_DebugBlockBreakPointServiceFacadeBase;

		/// <summary>
		/// Gets a new debug block supplier from the debug information factory.
		/// </summary>
		/// <param name="debugInformationFactory">The debug information factory.</param>
		/// <returns>The new debug block supplier.</returns>
		protected abstract Siemens.Welrator.PlcLanguages.BlockLogic.IDebugBlockSupplier GetNewDebugBlockSupplierFromDebugInformationFactory(IDebugInformationFactory debugInformationFactory);

		/// <summary>
		/// Gets or sets the debug block supplier that this facade forwards to.
		/// </summary>
		public Siemens.Welrator.PlcLanguages.BlockLogic.IDebugBlockSupplier AttachedDebugBlockSupplier
		{
			get
			{
				return this.m_AttachedDebugBlockSupplier;
			}
			set
			{
				this.m_AttachedDebugBlockSupplier = value;
			}
		}

		/// <summary>
		/// Gets or sets the break point service facade.
		/// </summary>
		public DebugBlockBreakPointServiceFacadeBase DebugBlockBreakPointServiceFacadeBase
		{
			get
			{
				return this.m_DebugBlockBreakPointServiceFacadeBase;
			}
			set
			{
				this.m_DebugBlockBreakPointServiceFacadeBase = value;
			}
		}

		/// <summary>
		/// Checks the attached debug block supplier exists. The debug block supplier may have changed due to its version 
		/// differing from the one of the current debug info version.
		/// </summary>
		public void CheckAttachedDebugBlockSupplierExists()
		{
			if (!this.IsAttachedToCodeBlock)
			{
				return;
			}
			if (this.m_AttachedDebugBlockSupplier != null)
			{
				// A locked know-how-protected block must not expose debug information, so an
				// existing supplier is dropped even if it is still attached.
				if (IsConnectedToLockedKHPBlock(this.CodeBlock))
				{
					this.m_AttachedDebugBlockSupplier = null;
				}
				else if (!this.m_AttachedDebugBlockSupplier.IsAttachedToCodeBlock)
				{
					this.m_AttachedDebugBlockSupplier = null;
				}
			}
			// Recreation is skipped for a locked block, so the supplier stays null and every
			// forwarding method falls back to its default result.
			if (this.m_AttachedDebugBlockSupplier == null && !IsConnectedToLockedKHPBlock(this.CodeBlock))
			{
				this.CreateDebugBlockSupplier();
			}
		}

		/// <summary>
		/// GetDebugInformationXmlVersionString determines the current version for the debug Information of the block
		/// </summary>
		/// <returns>string of the xml version of the debug info for the block or <c>null</c> if not exists</returns>
		protected string GetDebugInformationXmlVersionString()
		{
			if (this.CodeBlock == null)
			{
				return null;
			}
			IModelAccess<ILoadableCodeBlockDataAccess> accessObj = LoadableCodeBlockDataAccess.FromCodeBlock(this.CodeBlock.CoreObject);
			if (!accessObj.InstanceExists)
			{
				return null;
			}
			// A missing version yields null, which CreateDebugBlockSupplier treats the same as no
			// loadable block.
			return accessObj.ModelAccess.BlockDebugInformationVersion?.ToString();
		}

		/// <summary>
		/// Method to create the DebugBlockSupplier using the new IDebugInformationFactory
		/// </summary>
		protected void CreateDebugBlockSupplier()
		{
			string debugInfo = GetDebugInformationXmlVersionString();
			// Without a version string no factory can be chosen, so any previous supplier is
			// cleared rather than left attached to outdated debug information.
			if (string.IsNullOrEmpty(debugInfo))
			{
				AttachedDebugBlockSupplier = null;
				return;
			}
			IDebugInformationFactory debugInformationFactory = DebugInformationFactory.GetDebugInformationFactoryFromDebugBlockInformationVersionString(CodeBlock.PLC, debugInfo);
			// An unknown version returns no factory; the current supplier is then kept and
			// re-attached by the next line.
			if (debugInformationFactory != null)
			{
				AttachedDebugBlockSupplier = GetNewDebugBlockSupplierFromDebugInformationFactory(debugInformationFactory);
			}
			AttachedDebugBlockSupplier?.AttachCodeBlock(CodeBlock);
		}

		/// <summary>
		/// True only for a block that is know-how protected, with or without write protection, and
		/// not unlocked; a null block or a block without the protection service counts as unlocked.
		/// </summary>
		internal static bool IsConnectedToLockedKHPBlock(ICodeBlock codeBlock)
		{
			bool isLocked = false;
			if (codeBlock != null)
			{
				IIecplObjectProtection iecplObjectProtection = (IIecplObjectProtection)((ILanguageServiceProvider)codeBlock).GetLanguageService(typeof(IIecplObjectProtection));
				if (iecplObjectProtection != null)
				{
					switch (iecplObjectProtection.Protection)
					{
					case ProtectionMode.KnowHowProtect:
					case ProtectionMode.KnowHowProtectWithWriteProtection:
						if (!iecplObjectProtection.IsUnlocked)
						{
							isLocked = true;
						}
						break;
					}
				}
			}
			return isLocked;
		}

		/// <summary>
		/// Resets this instance. 
		/// Called to update the debug language services. This may happen
		/// because a code block got a new DebugInfo for example after re-connect of LAD/FBD sections from STL.
		/// Without reset LAD and FBD would not update this can be used to reset LAD and FBD. There will be a new Debug Information factory.
		/// </summary>
		/// <exception cref="T:System.Exception">DebugBlockSupplierFacadeBase object is not attached to code block.</exception>
		public void Reset()
		{
			if (!this.IsAttachedToCodeBlock)
			{
				throw new DebugInformationException("Instance is not attached to code block.");
			}
			// The old supplier is detached before being replaced so it does not stay bound to the
			// code block.
			if (this.AttachedDebugBlockSupplier != null)
			{
				this.AttachedDebugBlockSupplier.DetachCodeBlock();
				this.AttachedDebugBlockSupplier = null;
			}
			// An empty version string always selects the classic factory in
			// GetDebugInformationFactoryFromCompileUnitVersionString, so this branch gets a
			// factory regardless of the stored block version.
			IDebugInformationFactory debugInformationFactory = DebugInformationFactory.GetDebugInformationFactoryFromCompileUnitVersionString(this.CodeBlock.PLC, string.Empty);
			if (debugInformationFactory == null)
			{
				this.AttachedDebugBlockSupplier = null;
				// No exception on a missing factory: the user gets a feedback message and the
				// facade stays without a supplier.
				DebugInformationCommonHelper.PrintInvalidDIVerisonErrorMessage(this.CodeBlock);
			}
			else
			{
				this.AttachedDebugBlockSupplier = this.GetNewDebugBlockSupplierFromDebugInformationFactory(debugInformationFactory);
				if (this.AttachedDebugBlockSupplier == null)
				{
					// Unlike CreateDebugBlockSupplier, Reset treats a null supplier from a valid
					// factory as an error.
					throw new DebugInformationException("Did not get a debug block supplier implementation.");
				}
				this.AttachedDebugBlockSupplier.AttachCodeBlock(this.CodeBlock);
			}
		}

		/// <summary>
		/// Detaches the code block. 
		/// </summary>
		public override void DetachCodeBlock()
		{
			// The inner supplier is detached first so it does not outlive the facade's own
			// attachment.
			if (this.m_AttachedDebugBlockSupplier != null)
			{
				this.m_AttachedDebugBlockSupplier.DetachCodeBlock();
				this.m_AttachedDebugBlockSupplier = null;
			}
			base.DetachCodeBlock();
		}

		/// <summary>
		/// Gets the language element from STARTCODE(SAC).
		/// </summary>
		/// <param name="sac">SAC.</param>
		/// <param name="compileUnitRefId">Compile unit reference identifier.</param>
		/// <param name="elementUId">Element unique identifier.</param>
		/// <returns>
		///   <c>true</c> if the element could be retrieved; otherwise, <c>false</c>.
		/// </returns>
		public override bool GetLanguageElementFromSac(long sac, out int compileUnitRefId, out int elementUId)
		{
			bool returnValue = false;
			// Out values are zeroed before any early exit so callers get 0 and 0 whenever false is
			// returned.
			compileUnitRefId = (elementUId = 0);
			if (!this.IsAttachedToCodeBlock)
			{
				returnValue = false;
			}
			else
			{
				CheckAttachedDebugBlockSupplierExists();
				if (this.m_AttachedDebugBlockSupplier != null)
				{
					returnValue = this.m_AttachedDebugBlockSupplier.GetLanguageElementFromSac(sac, out compileUnitRefId, out elementUId);
				}
			}
			return returnValue;
		}

		/// <summary>
		/// Gets the Debug_Info_Container Ident XML.
		/// </summary>
		/// <returns>The current Debug_Info_Container Ident XML as string or <c>null</c> if not existing.</returns>
		public override string GetIdentXml()
		{
			string returnValue = null;
			if (this.IsAttachedToCodeBlock)
			{
				CheckAttachedDebugBlockSupplierExists();
				if (this.m_AttachedDebugBlockSupplier != null)
				{
					returnValue = this.m_AttachedDebugBlockSupplier.GetIdentXml();
				}
			}
			return returnValue;
		}

		/// <summary>
		/// Cleans up the debug block.
		/// </summary>
		/// <param name="debugJob">The debug job.</param>
		public override void CleanUp(IDebugJob debugJob)
		{
			if (this.IsAttachedToCodeBlock)
			{
				this.CheckAttachedDebugBlockSupplierExists();
				if (this.m_AttachedDebugBlockSupplier != null)
				{
					this.m_AttachedDebugBlockSupplier.CleanUp(debugJob);
				}
			}
		}

		/// <summary>
		/// Recalculate is called when properties that affect the Debug Info change. 
		/// </summary>
		/// <param name="debugJob">The debug job.</param>
		public override void Recalculate(IDebugJob debugJob)
		{
			if (IsAttachedToCodeBlock)
			{
				CheckAttachedDebugBlockSupplierExists();
				if (this.m_AttachedDebugBlockSupplier != null)
				{
					m_AttachedDebugBlockSupplier.Recalculate(debugJob);
				}
			}
		}
	}
}
