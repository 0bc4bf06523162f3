using System;
using System.Collections.Generic;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.CheckAndRepair.Common;
using Siemens.Welrator.Lang.BlockInterface.Core;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Block;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.BlockInterface.CheckAndRepair
{
	/// <summary>
	/// The repair utility for fixing broken external type instances.
	/// </summary>
	/// <remarks>
	/// This utility fixes the following:
	/// UDT instances and FB instances referring to their master copies.
	/// </remarks>
	internal class CheckRepairExternalTypeInstances
	{
		private ICheckRepairExternalTypeInstancesServiceProvider ServiceProvider { get; }



		/// <summary>
		/// Initializes a new instance of the <see cref="CheckRepairExternalTypeInstances"/> class.
		/// </summary>
		/// <param name="serviceProvider">The service provider providing access to third-party subsystems.</param>
		/// <exception cref="ArgumentNullException"><c>null</c> is passed as <paramref name="serviceProvider"/>.</exception>
		public CheckRepairExternalTypeInstances( ICheckRepairExternalTypeInstancesServiceProvider serviceProvider )
		{
			ServiceProvider = serviceProvider ?? throw new ArgumentNullException( "serviceProvider" );
		}



		/// <summary>
		/// Returns the FB or FC instances whose stored interface copy still matches the external
		/// block and so need replacing; an empty list when the declaration is skipped.
		/// </summary>
		public IList<IExternalType> Check( IDeclaration declaration, IConsistencyLogger logger )
		{
			if( declaration == null )
			{
				throw new ArgumentNullException( "declaration" );
			}

			var invalidExternalInstances = new List<IExternalType>();

			if( SkipCheck( declaration ) )
			{
				return invalidExternalInstances;
			}

			IExternalTypeInstanceManager exTypeInstanceManager = declaration.StorageManager.ExternalTypeInstanceManager;
			foreach( IExternalType exTypeInstance in exTypeInstanceManager.ExternalTypes )
			{
				var externalBlock = exTypeInstance.BlockBusinessLogic as IBlock;
				if( externalBlock == null )
				{
					continue;
				}

				IBlockBase.BlockLanguage externalBlockLanguage = externalBlock.Language;
				if( externalBlockLanguage != IBlockBase.BlockLanguage.FB &&
					externalBlockLanguage != IBlockBase.BlockLanguage.FC )
				{
					continue;
				}

				// It is okay to have invalid references if the master copy was deleted or did not exist before (empty blob).
				// Keep in mind that TIAPlcImportExtension uses the IExternalType.BlocKId property which is set by ImportExportExtension
				// when saving. When modifying an external block, the ModifyExternalCalls method is used to update references to that block.
				// This will also update the external block id.
				ICoreObject part = exTypeInstance.SubPart?.PartCoreObject;
				if( part == null )
				{
					continue;
				}

				// Only instances that IsSameBlock reports as matching are collected; all others
				// are left as they are.
				if( ServiceProvider.IsSameBlock( part, externalBlock ) == false )
				{
					continue;
				}

				invalidExternalInstances.Add( exTypeInstance );

				// logging only required for check, not for repair (repair result is logged by caller)
				if( logger != null )
				{
					logger.LogCheckErrorInvalidExternalTypeInstance( exTypeInstance );
				}
			}

			return invalidExternalInstances;
		}

		public void Repair( IDeclaration declaration, IConsistencyLogger logger )
		{
			if( declaration == null )
			{
				throw new ArgumentNullException( "declaration" );
			}

			// The check runs without a logger so errors are not logged twice; the repair logs its
			// own success per instance.
			IList<IExternalType> invalidExternalInstances = Check( declaration, logger: null );
			if( invalidExternalInstances.Count == 0 )
			{
				return;
			}

			IExternalTypeInstanceManager exTypeInstanceManager = declaration.StorageManager.ExternalTypeInstanceManager;

			ICoreObjectExtensionWrapper coreObjectWrapper = ServiceProvider.CoreObjectExtensionWrapper;
			IInterfaceObjectWrapper interfaceObjectWrapper = ServiceProvider.InterfaceObjectWrapper;

			// All replacements and the timestamp update run in one transaction so the declaration
			// never holds a partial repair.
			using( ((IDeclarationStorage)declaration).Transaction() )
			{
				foreach( IExternalType invalidExTypeInstance in invalidExternalInstances )
				{
					ICoreObject invalidInterface = invalidExTypeInstance.SubPart.PartCoreObject;
					ICoreObject userBlock = invalidInterface.GetParent();

					// We duplicate the user block as a whole instead of just duplicating the interface object to preserve references
					// to block types in the user block. This duplicate is created with broken references as well.
					// However, this is irrelevant since it will never be used anyways (except for being inserted into the instance).
					ICoreObject validInterface = coreObjectWrapper.CopyObject( userBlock, invalidInterface );

					IInterfaceVersionData validInterfaceRootData = interfaceObjectWrapper.GetRootData( validInterface );
					// Clearing source ID, timestamps and tracking data detaches the copy from the
					// original block's identity.
					validInterfaceRootData.SourceObjectID = null;
					validInterfaceRootData.StructureModified = DateTime.MinValue;
					validInterfaceRootData.InterfaceModified = DateTime.MinValue;

					validInterfaceRootData.TrackingGuid = Guid.Empty;
					validInterfaceRootData.TrackingHistory = new CoreBlob();

					exTypeInstanceManager.ReplaceSubPart( invalidExTypeInstance, validInterface );

					if( logger != null )
					{
						logger.LogRepairSuccessInvalidExternalTypeInstance( invalidExTypeInstance );
					}
				}

				// Structure timestamps are updated once after all replacements, not once per
				// instance.
				exTypeInstanceManager.UpdateTimestamps( UpdateKind.Structure );
			}
		}



		/// <summary>
		/// Only FBs and types that are neither instance DBs, library blocks nor inside a type
		/// library are checked.
		/// </summary>
		private bool SkipCheck( IDeclaration declaration )
		{
			if( declaration.IsInstanceDB || declaration.IsLibraryBlockOrIDB )
			{
				return true;
			}

			if( declaration.BlockType != BlockClass.Type &&
				declaration.BlockType != BlockClass.FB )
			{
				return true;
			}

			return ServiceProvider.CoreObjectExtensionWrapper.IsInsideTypeLibrary( declaration.CoreObject );
		}
	}
}
