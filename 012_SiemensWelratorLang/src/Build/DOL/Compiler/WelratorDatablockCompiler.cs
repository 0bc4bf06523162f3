/*
 * Compiles a data block whose target context matches a fixed classic target. Attach stores the
 * block, and Compile picks between generating and updating its interface. PostCompile then writes
 * the kept interface result into the loadable binary, exports it, creates instance supervisions
 * and synchronizes the root tag. The fields carry state between calls: UpdateDependencies sets the
 * flag that Compile passes on, and the result stored during Compile is read by PostCompile. Attach
 * must run first, because Compile reads the stored block without a null check.
 */
using System;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Make;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Build.DOL.Compiler
{
	/// <summary>
	/// Block Compiler implementation for Welrator S7 data block.
	/// </summary>
	internal sealed class WelratorDatablockCompiler : DlcBase, IIECPLBlockCompiler
	{
		/// <summary>
		/// Set by Attach and cleared by Detach; every compile step works on this block.
		/// </summary>
		private IDataBlock m_DataBlock;
		/// <summary>
		/// Flag from UpdateDependencies, forwarded to the datablock type update and to interface
		/// generation.
		/// </summary>
		private bool m_UpdateDependencies;
		/// <summary>
		/// Result kept from the last interface generation or update that had no errors; PostCompile
		/// writes it into the binary only when it is not null.
		/// </summary>
		private CompileResult m_CompileResult;

		#region IIECPLBlockCompiler Members

		/// <summary>
		/// A block of another target context returns false and leaves the stored block unchanged; a
		/// matching block is cast to IDataBlock, which throws InvalidCastException if it is not
		/// one.
		/// </summary>
		bool IIECPLBlockCompiler.Attach(IBlock block)
		{
			if (block == null)
				throw new ArgumentNullException("block");

			//Check if block target is "MC7_CLASSIC"
			if (block.TargetContext != "MC7_CLASSIC")
				return false;
			else
				m_DataBlock = (IDataBlock)block;

			return true;
		}

		void IIECPLBlockCompiler.Detach()
		{
			m_DataBlock = null;
		}

		bool IIECPLBlockCompiler.PreCompile()
		{
			return true;
		}

		bool IIECPLBlockCompiler.Compile()
		{
			//Check DB type
			if (m_DataBlock.DatablockType.Type == DatablockType.Undefined)
			{
				// An undefined datablock type is logged as an error and ends compilation before
				// the type update runs.
				m_DataBlock.FeedbackContext.Log("FeedbackBlocklogic", "BL_DATATYPE", DisplayStrategy.Error, null);
				return false;
			}

			bool success = true;
			// The type update chooses the path, either generate or update the interface; any other
			// result fails the compile.
			switch (WelratorDatablockCompilerUtilities.UpdateDatablockType(m_DataBlock, m_UpdateDependencies))
			{
			case UpdateResult.GenerateInterface:
				// Generate interface				
				if (!GenerateInterface(m_UpdateDependencies))
				{
					success = false;
				}
				break;

			case UpdateResult.UpdateInterface:
				// Update Interface
				if (!UpdateInterface())
				{
					success = false;
				}
				break;

			default:
				success = false;
				break;
			}

			// This runs after the type check whether or not the interface step succeeded, as does
			// the build-info validation below.
			InstanceDBUtil.SetBlockAttributePBK(m_DataBlock);

			if (!m_DataBlock.BuildInfo.ValidateOnCompile(m_DataBlock.FeedbackContext, false))
			{
				success = false;
			}

			return success;
		}

		bool IIECPLBlockCompiler.PostCompile()
		{
			if (m_DataBlock == null)
				return false;

			// The result is null when the interface step failed or UpdateSourceOfIDB returned
			// null; then no binary is written, but supervisions and tag synchronization still run.
			if (m_CompileResult != null)
			{
				// Add blockinterface results to the block
				SetBinaryFromInterface(m_CompileResult);
			}

			// after successful compilation create supervisions
			var compileSupport = m_DataBlock.PLC.Services.Get<IBlockCompileSupport>();
			compileSupport.CreateInstanceSupervisionsIfNecessary(m_DataBlock);

			// Synchronize global tag with the datablock
			// The synchronization tries to minimize changes done by the tag addition
			InstanceDBUtil.SynchronizeRootTag(m_DataBlock);

			return true;
		}

		bool IIECPLBlockCompiler.UpdateDependencies(bool updateCalls)
		{
			m_UpdateDependencies = updateCalls;

			return true;
		}

		public bool CheckTarget(IBlock block)
		{
			return true;
		}

		public bool UpdateCompilerSettings(IBlock block)
		{
			return true;
		}
		#endregion

		/// <summary>
		/// Clears the previous result first, so a failed generation leaves nothing for PostCompile;
		/// a result that carries only warnings is still kept.
		/// </summary>
		private bool GenerateInterface(bool updateDependencies)
		{
			bool success = true;
			m_CompileResult = null;

			var blockInterface = (IBLBlockInterfaceInternal)((IIECPLObject)m_DataBlock).BlockInterface;

			var result = blockInterface.AdaptAndCompile(updateDependencies);

			if (result.Messages.Count > 0)
			{
				result.Messages.AddTo(m_DataBlock.FeedbackContext);

				// treat only errors as error, warnings are still ok
				success = !result.HasErrors;
			}

			if (success)
			{
				m_CompileResult = result;
			}

			return success;
		}

		private bool UpdateInterface()
		{
			var datablock = m_DataBlock;
			var blockInterface = (IBLBlockInterfaceInternal)((IIECPLObject)datablock).BlockInterface;
			// This result is stored only when it holds no errors.
			m_CompileResult = null;
			// A null result counts as success, but the stored result then stays null.
			var result = blockInterface.UpdateSourceOfIDB();
			bool success = true;
			if (result != null && result.Messages.Count > 0)
			{
				result.Messages.AddTo(datablock.FeedbackContext);

				// treat only errors as error, warnings are still ok
				success = !result.HasErrors;
			}

			if (success)
			{
				m_CompileResult = result;
			}

			return success;
		}

		private void SetBinaryFromInterface(CompileResult compileResult)
		{
			var binary = m_DataBlock.GetOrCreateLoadableBinary();
			binary.SetBlockInterfaceResults(compileResult);
			var compileSupport = m_DataBlock.PLC.Services.Get<IBlockCompileSupport>();
			compileSupport.ExportBinary(m_DataBlock);
		}
	}
}
