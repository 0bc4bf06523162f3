/*
 * Checks a block declaration for its interface root part and can rebuild a missing one. Check and
 * Repair both return Valid as soon as CheckPrivate finds a root part. Otherwise, a coded fail-safe
 * block in a type library is logged and left Invalid. For any other block, Repair reinitializes
 * the interface, deletes the old interface comments and looks up the root part again. Instance DBs
 * are then reported Repaired, while other blocks get invalidated offsets and are Repaired only
 * during project conversion on MC7plus.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.RootPart
{
	/// <summary>
	/// For internal use only
	/// </summary>
	internal class CheckRepairMissingRootPart
	{
		/// <summary>
		/// Supplies root-part lookup, instance DB source lookup and the fail-safe library test, so
		/// the logic can be given substitutes.
		/// </summary>
		private ICheckRepairMissingRootPartServiceProvider ServiceProvider { get; }

		public CheckRepairMissingRootPart(ICheckRepairMissingRootPartServiceProvider serviceProvider)
		{
			ServiceProvider = serviceProvider ?? throw new ArgumentNullException(nameof(serviceProvider));
		}

		public RootPartState Check(IDeclaration declaration, IConsistencyLogger logger)
		{
			if (declaration == null)
			{
				throw new ArgumentNullException(nameof(declaration));
			}

			if (logger == null)
			{
				throw new ArgumentNullException(nameof(logger));
			}

			var blockCoreObject = declaration.CoreObject;
			if (CheckPrivate(blockCoreObject))
			{
				return RootPartState.Valid;
			}

			if (ServiceProvider.IsCodedFailsafeBlockInTypeLibrary(blockCoreObject))
			{
				logger.CodedFailsafeBlockInTypeLibrary(blockCoreObject);
			}
			else
			{
				logger.LogSourcePart();
			}

			return RootPartState.Invalid;
		}

		public RootPartState Repair(IDeclaration declaration, IConsistencyLogger logger, bool isProjectConvertActive)
		{
			if (declaration == null)
			{
				throw new ArgumentNullException(nameof(declaration));
			}

			if (logger == null)
			{
				throw new ArgumentNullException(nameof(logger));
			}

			var blockCoreObject = declaration.CoreObject;
			if (CheckPrivate(blockCoreObject))
			{
				return RootPartState.Valid;
			}

			if (ServiceProvider.IsCodedFailsafeBlockInTypeLibrary(blockCoreObject))
			{
				logger.CodedFailsafeBlockInTypeLibrary(blockCoreObject);

				return RootPartState.Invalid;
			}

			// The declaration must also implement IBLBlockInterfaceInternal, otherwise this cast
			// throws InvalidCastException.
			var declarationInternal = (IBLBlockInterfaceInternal)declaration;
			// An instance DB without a source block takes the dedicated initializer; every other
			// declaration initializes from SourceBlockOfIDB as it is.
			if (declaration.IsInstanceDB && declaration.SourceBlockOfIDB == null)
			{
				declarationInternal.InitializeIDBWithoutValidSource();
			}
			else
			{
				declarationInternal.Initialize(declaration.SourceBlockOfIDB, null);
			}

			// The comments object may be absent, hence the null-conditional delete.
			var comments = blockCoreObject.GetLinkedObject(BlockInterfaceBaseData.InterfaceComments);
			comments?.Delete();

			// Second lookup confirms that initialization actually produced a root part.
			var blockInterfaceBase = ServiceProvider.GetRootPart(blockCoreObject);
			if (blockInterfaceBase == null) // now we should have created it...
			{
				logger.LogInvalidIdbBlock();

				return RootPartState.Invalid;
			}

			if (declaration.IsInstanceDB)
			{
				// Falls back to resolving the source from the core object; name stays null if
				// neither is found.
				var sourceBlockOfIDB = declaration.SourceBlockOfIDB ??
				                       ServiceProvider.GetSourceBlockOfInstanceDb(blockCoreObject);

				var name = sourceBlockOfIDB?.GetName();
				logger.LogInitializedIdbBlock(name);

				return RootPartState.Repaired;
			}

			var makeData = blockCoreObject.GetAttributeSet<IMakeData>();
			makeData.OffsetsValid = false;
			declaration.StorageManager.UpdateTimeStamps(Timestamps.TS_CODE | Timestamps.TS_GENERATED | Timestamps.CODE_ONLY_PROVIDING_OFFSETS);

			// Offsets and timestamps are already changed here, yet outside this case the result is
			// still Invalid.
			if (isProjectConvertActive && declaration.PLC.Environment == TargetEnvironment.MC7plus)
			{
				return RootPartState.Repaired;
			}

			logger.LogSourcePart();
			return RootPartState.Invalid;
		}

		/// <summary>
		/// Checks the block of missing root part.
		/// </summary>
		/// <param name="blockCoreObject">The block core object.</param>
		/// <returns><c>true</c> if valid.</returns>
		private bool CheckPrivate(ICoreObject blockCoreObject)
		{
			// Shared by Check and Repair: a non-null root part alone means valid.
			var rootPart = ServiceProvider.GetRootPart(blockCoreObject);
			return rootPart != null; // root part has been found
		}
	}
}
