using System;
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.Signing;
using Siemens.Welrator.Lang.Infrastructure.DOLExternal.ProjectOptions;
using Siemens.Welrator.Lang.Infrastructure.DOLInternal.ProjectOptions;
using Siemens.Welrator.Lang.Infrastructure.Internal;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.MC7plus.Internal;
using Siemens.Welrator.Lang.PlatformChannel.DOLInternal;
using Siemens.Welrator.PlcLanguages.LibraryTypes;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	/// <summary>
	/// Helper to check alternative binary availability
	/// </summary>
	public static class AdditionalBinaryHelper
	{
		/// <summary>
		/// The message id binary not applied
		/// </summary>
		public const string c_MessageID_BINARY_NOT_APPLIED = "BL_SIMULATION_SUPPORT_BINARY_NOT_APPLIED";

		/// <summary>
		/// The message id VPLC binary not applied
		/// </summary>
		public const string c_MessageID_VPLC_BINARY_NOT_APPLIED = "BL_VPLC_SUPPORT_BINARY_NOT_APPLIED";

		/// <summary>
		/// The message id when the block has no VPLC binary but the target based setting requires it
		/// </summary>
		public const string c_MessageID_MISSING_VPLC_BINARY = "BL_MISSING_VPLC_BINARY";

		public const string c_IecplSimulationSupportEnabled = "IecplSimulationSupportEnabled";

		/// <summary>
		/// The name of the block property 'simulation binary requested'
		/// </summary>
		public const string c_IecplSimulationSupport = "Siemens.Welrator.Lang.BlockLogic.SimulationSupported";
		public const string c_IecplVPlcSupport = "Siemens.Welrator.Lang.Infrastructure.ProjectOptions.VirtualPlcSupported";

		/// <summary>
		/// The default value of the generate simulation support attribute
		/// </summary>
		public const bool c_SimulationSupportDefault = false;


		/// <summary>
		/// Gets the simulation support setting on project level
		/// </summary>
		/// <param name="coreObject"></param>
		/// <returns></returns>
		public static bool GetProjectSimulationSupport(ICoreObject coreObject)
		{
			IProjectOptionProvider optionProvider = GetProjectOptionProvider(coreObject);
			return optionProvider.SimulationSupported.GetValue();
		}

		public static void SetProjectSimulationSupport(ICoreObject project, object simulationSupported)
		{
			IProjectOptionProvider optionProvider = GetProjectOptionProvider(project);
			// A non-bool value throws InvalidCastException.
			optionProvider.SimulationSupported.SetValue((bool)simulationSupported);
		}

		public static bool GetProjectVPlcSupport(ICoreObject coreObject)
		{
			IProjectOptionProvider optionProvider = GetProjectOptionProvider(coreObject);
			return optionProvider.VirtualPlcSupported.GetValue();
		}

		public static void SetProjectVPlcSupport(ICoreObject project, object vplcSupported)
		{
			IProjectOptionProvider optionProvider = GetProjectOptionProvider(project);
			optionProvider.VirtualPlcSupported.SetValue((bool)vplcSupported);
		}

		private static IProjectOptionProvider GetProjectOptionProvider(ICoreObject coreObject)
		{
			var dlcObj = coreObject.GetWorkingContext().DlcResolver.Get<IProjectOptionProvider>();
			return dlcObj;
		}

		/// <summary>
		/// Check if the given block has an additional binary
		/// </summary>
		/// <param name="block">Block</param>
		/// <param name="binaryType">Requested binary type</param>
		/// <returns>True if alternative binary exists</returns>
		public static bool HasAdditionalBinary(this ICoreObject block, PlusBinaryType binaryType)
		{
			if (block == null) throw new ArgumentNullException(nameof(block));

			// skip for TIA RT blocks (only check if there is a bag)
			if (block.HasLinks(CoreObject.IsDerivedFrom))
			{
				// A block with an IsDerivedFrom link counts as having every binary type without
				// its containers being checked.
				return true;
			}

			foreach (ICoreObject container in block.EnumerateLinkedObjects(Parent4LoadableBinaryData.LoadableBinaries, false))
			{
				// only relevant for LoadablePlusCodeBlockData
				if (container.IsTypeOf(LoadablePlusCodeBlockData.FullName))
				{
					// Only the first LoadablePlusCodeBlockData container decides; later containers
					// are never looked at.
					return container.HasLinks(binaryType.ToRelationId());
				}
			}

			return false;
		}

		public static RelationId ToRelationId(this PlusBinaryType binaryType)
		{
			switch (binaryType)
			{
				case PlusBinaryType.Undefined:
					throw new NotSupportedException("Undefined can't be mapped to a relationId");
				case PlusBinaryType.ToPLC:
					return LoadablePlusCodeBlockData.ToPLC;
				case PlusBinaryType.ToSimulation:
					return LoadablePlusCodeBlockData.ToSimulation;
				case PlusBinaryType.ToVPLC:
					return LoadablePlusCodeBlockData.ToVPlc;
				default:
					throw new ArgumentOutOfRangeException(nameof(binaryType), binaryType, null);
			}
		}

		/// <summary>
		/// Check if the additional binary of the code block needs to be updated
		/// </summary>
		/// <param name="block">Block to check</param>
		/// <param name="binaryType">The type of the binary required due the project setting</param>
		/// <returns>
		/// True if the block budget and the block settings don't match
		/// </returns>
		public static bool NeedToUpdateAdditionalBinary(this ICoreObject block, PlusBinaryType binaryType)
		{
			// check if the container objects are existing
			bool hasAdditionalBinary = HasAdditionalBinary(block, binaryType);

			// The sticky flag applies only to simulation: a missing binary needs an update, while
			// an extra binary never does.
			if (binaryType == PlusBinaryType.ToSimulation && block.GetIECPLExpandoData(c_IecplSimulationSupportEnabled, false))
			{
				// stickiness of simulation is activated --> check only if container is existing
				return !hasAdditionalBinary;
			}
			else
			{
				// check if state fit to settings (return true if they don't match)
				bool needAdditionalBinary = binaryType == PlusBinaryType.ToSimulation? GetProjectSimulationSupport(block) : IsVPlcBinaryAdaptionNeeded(block);
				// An update is needed in both directions, for a missing binary that is wanted and
				// for a present binary that is not.
				return !(needAdditionalBinary == hasAdditionalBinary);
			}
		}

		/// <summary>
		/// Returns true iff the block also need a simulation binary 
		/// according the corresponding project settings and stickyness state of the block
		/// </summary>
		/// <param name="block">a PLC or SWTarget model block</param>
		/// <returns>true iff the block also need a simulation binary</returns>
		public static bool IsSimulationBinaryDesired(ICoreObject block)
		{
			if (!IsSimulationBinarySupported(block.GetTargetInfo().PlcScope))
			{
				return false;
			}

			var session = GetCodeBlockFromTypeLibrary(block);
			if (session != null)
			{
				// For released library instances, the library block's scope and existing binary
				// decide, and the project setting is ignored.
				return IsSimulationBinarySupported(session.GetTargetInfo().PlcScope) && HasAdditionalBinary(session, PlusBinaryType.ToSimulation);
			}

			// check simulation support at block 
			return block.GetIECPLExpandoData(c_IecplSimulationSupportEnabled, false) ||
			       GetProjectSimulationSupport(block);
		}

		/// <summary>
		/// Returns true iff the block also need a vplc binary 
		/// according the corresponding project settings and stickyness state of the block
		/// </summary>
		/// <param name="targetObject">a PLC or SWTarget model block</param>
		/// <returns>true iff the block also need a vplc binary</returns>
		public static bool IsVPlcBinaryAdaptionNeeded(ICoreObject targetObject)
		{
			if (targetObject == null)
			{
				throw new ArgumentNullException(nameof(targetObject));
			}

			var targetInfo = targetObject.GetTargetInfo();

			// check if state fit to settings
			var session = GetCodeBlockFromTypeLibrary(targetObject);
			// A VPLC target always needs the binary, whatever the library block holds.
			if (session != null)
			{
				// released library type instance
				return (IsVPlcBinarySupported(targetInfo) && HasAdditionalBinary(session, PlusBinaryType.ToVPLC)) || targetInfo.IsVPlc;
			}

			// classic approach
			return IsVPlcBinaryRequired(targetObject, targetInfo);
		}

		/// <summary>
		/// Returns true if the target has specific code for virtual plc targets
		/// </summary>
		/// <remarks>use <see cref="IsVPlcBinaryAdaptionNeeded"/> if you want to know if the block also need a vplc binary</remarks>
		public static bool IsVPlcBinaryRequired(ICoreObject targetObject, VELVOTROInfo plcInfo = null)
		{
			if (targetObject == null)
			{
				throw new ArgumentNullException(nameof(targetObject));
			}
			if (plcInfo == null)
			{
				plcInfo = IecplUtilities.GetTargetInfo(targetObject);
			}

			// A VPLC target needs the binary even when the feature set or the project setting says
			// no.
			return (IsVPlcBinarySupported(plcInfo) && GetProjectVPlcSupport(targetObject)) || plcInfo.IsVPlc;
		}

		public static ICoreObject GetCodeBlockFromTypeLibrary(ICoreObject block)
		{
			if (IecplLibraryTypeHelperInternal.IsReleasedLibraryTypeInstance(block, out var byCopyVersion))
			{
				return IecplLibraryTypeHelper.GetVisiblePartFromVersionObject(byCopyVersion.GetVersion());
			}
			return null;
		}

		/// <summary>
		/// Is simulation binary relevant for the current target seed
		/// </summary>
		/// <remarks>
		/// A simulation binary is only relevant for OMS+ and will be sealed with other target seed content.
		/// If we find such a binary we always want discard or reload it as soon the targetseed has changed.
		/// </remarks>
		/// <param name="block">The block to check</param>
		/// <returns>true if simulation binary should be kept</returns>
		public static bool IsSimulationRelevant(this IPlusCodeBlock block)
		{
			if (block == null) return false;

			var plcInfo = block.PLC.VersionInfo;
			// is needed in general?
			if (!IsSimulationBinarySupported(plcInfo.PlcScope))
			{
				return false;
			}

			// is a simulation binary with the target seed used for block compilation
			if (RecodeUtility.IsRecoded(block, plcInfo.TargetSeed))
			{
				return false;
			}

			return true;
		}

		public static bool IsSimulationBinarySupported(PlcScope plcScope)
		{
			// Only these three scopes carry a simulation binary.
			return plcScope == PlcScope.S7Sim || plcScope == PlcScope.M7SW || plcScope == PlcScope.PybindingInteropInterface;
		}

		public static bool IsVPlcBinarySupported(this VELVOTROInfo plcInfo)
		{
			if (plcInfo == null)
			{
				throw new ArgumentNullException(nameof(plcInfo));
			}

			IInternalFeatureSet internalFeatureSet = plcInfo.FeatureSetProvider.GetFeatureSet<IInternalFeatureSet>();
			// A target without the internal feature set never supports VPLC binaries.
			return internalFeatureSet != null && internalFeatureSet.IsVPlcBinarySupported();
		}

		public static bool IsRelevant(IPlusCodeBlock codeBlock, byte[] targetSeed = null)
		{
			// A null seed falls back to the block's own PLC target seed.
			return RecodeUtility.IsRecoded(codeBlock, targetSeed ?? codeBlock.PLC.VersionInfo.TargetSeed);
		}

		public static bool MarkCodeBlockForAdditionalBinary(this IPlusCodeBlock plusCodeBlock, byte[] targetSeed = null, PlusBinaryType binaryType = PlusBinaryType.ToSimulation)
		{
			if (plusCodeBlock == null) throw new ArgumentNullException(nameof(plusCodeBlock));

			//We can't add the simulation binary if targetseed is already calculated => The block will be compiled with the correct content in that case
			if (RecodeUtility.IsRecoded(plusCodeBlock, targetSeed))
			{
				// An already recoded block reports success without being marked, because it is
				// compiled with the correct content.
				return true;
			}

			ICoreObject core = ((IBusinessLogicObject)plusCodeBlock).CoreObject;
			var session = GetCodeBlockFromTypeLibrary(core);
			if (session != null)
			{
				// Fails only when a Plus PLC library block lacks the requested binary; otherwise
				// library blocks are left untouched.
				if (session.GetTargetInfo().IsPlusPLC && !HasAdditionalBinary(session, binaryType))
				{
					return false;
				}

				//We can't change a block in a type library - no matter if for setting or in this case more importantly for the compiling process: 
				//Discard/Reject is rejected for blocks in a type library
				return true;
			}

			// We may not change block properties if there are not allowed to do so
			if (NeedToUpdateAdditionalBinary(core, binaryType))
			{
				// A read-only block is reported as failed and nothing is changed on it.
				if (plusCodeBlock.ObjectState.IsUserReadOnly)
				{
					return false;
				}

				// clear IsConsistent to rebuild block outdated
				plusCodeBlock.BuildInfo.IsUpToDate = false;
				// Resetting the Changed timestamp together with IsUpToDate marks the block for
				// rebuild.
				plusCodeBlock.TimeStamps.Set(TimestampType.Changed, default);
			}

			return true;
		}
	}
}
