/*
 * Supplies the online and offline type information the struct comparison needs, looked up by rid.
 * Online type info comes from the delegate passed in, and offline type info is read from a
 * TypeInfoContainer built from a declaration's binaries. GetOfflineObjectMetadata chains the
 * steps: it finds the external declaration whose block rid matches, builds a container from its
 * binaries, then reads the rid's type info from that container. When nothing is found, the getters
 * throw InvalidOperationException rather than returning null.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.BlockInterface.Compile.OMSp;
using Siemens.Welrator.Lang.BlockInterface.Compile.Output.OMSp.Comparer.KeepValueComparer.Interface;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Online;
using Siemens.Welrator.Lang.PLInternal;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using TypeInfoContainer = Siemens.Welrator.Lang.BlockInterface.Compile.OMSp.TypeInfoContainer;

namespace Siemens.Welrator.Lang.BlockInterface.Compile.Output.OMSp.Comparer.KeepValueComparer
{
	internal class OmsPlusHelper : IOmsPlusHelper
	{
		private readonly GetTypeInfo m_OnlineTypeInfoProvider;

		public OmsPlusHelper(GetTypeInfo onlineTypeInfoProvider)
		{
			m_OnlineTypeInfoProvider = onlineTypeInfoProvider ?? throw new ArgumentNullException(nameof(onlineTypeInfoProvider));
		}

		public bool IsAnonymousStruct(uint rid, ITypeInfoContainerWrapper offlineContainerWrapper)
		{
			if (offlineContainerWrapper == null)
			{
				throw new ArgumentNullException(nameof(offlineContainerWrapper), "Offline container cannot be null.");
			}
			// A rid counts as anonymous exactly when the parent block's own offline container
			// holds type info for it. Named structs are resolved through their declarations
			// instead.
			return offlineContainerWrapper.OfflineContainer.GetTypeInfo(rid) != null;
		}

		public ITypeInfo GetOnlineTypeInfo(uint rid)
		{
			return m_OnlineTypeInfoProvider(rid) ?? throw new InvalidOperationException($"Online type info for RID {rid} not found.");
		}

		public ITypeInfo GetOfflineTypeInfoFromContainer(uint rid, ITypeInfoContainerWrapper offlineContainerWrapper)
		{
			if (offlineContainerWrapper == null)
			{
				throw new ArgumentNullException(nameof(offlineContainerWrapper), "Offline container cannot be null.");
			}
			return offlineContainerWrapper.OfflineContainer.GetTypeInfo(rid) ?? throw new InvalidOperationException($"TypeInfo with rid {rid} not available in the offline container");
		}

		public OfflineBlockMetadata GetOfflineObjectMetadata(uint rid, IDeclaration rootDeclaration)
		{
			if (rootDeclaration == null)
			{
				throw new NotSupportedException("Root declaration cannot be null.");
			}
			// The order matters: the declaration supplies the binaries for the container, and only
			// that container can resolve the rid.
			IDeclaration declaration = GetDeclaration(rid, rootDeclaration);
			ITypeInfoContainerWrapper offlineContainerFromDeclaration = GetOfflineContainerFromDeclaration(rid, declaration);
			ITypeInfo offlineTypeInfoFromContainer = GetOfflineTypeInfoFromContainer(rid, offlineContainerFromDeclaration);
			return new OfflineBlockMetadata(offlineTypeInfoFromContainer, declaration, offlineContainerFromDeclaration);
		}

		private IDeclaration GetDeclaration(uint rid, IDeclaration rootDeclaration)
		{
			IStorageManager storageManager = rootDeclaration.StorageManager;
			IDeclaration declaration = null;
			// The first external type whose resolved declaration has a block rid equal to rid
			// wins. External types that resolve to no declaration are skipped.
			foreach (IExternalType externalType in storageManager.ExternalTypeInstanceManager.ExternalTypes)
			{
				// Only the first usage's member path is looked up. When it yields no line or no
				// external declaration, the declaration is loaded through
				// ExternalsManagerUtilities inside a transaction that is disposed as soon as the
				// load ends.
				ILine line = rootDeclaration.LookupPath(externalType.Usages[0].MemberID);
				IDeclaration declaration2 = line?.TypeData.GetExternalDeclaration();
				if (declaration2 == null)
				{
					using (BlockInterfaceContext.RequireTransaction())
					{
						declaration2 = ExternalsManagerUtilities.GetExternalDeclaration(externalType, storageManager);
					}
				}
				if (declaration2 != null && rid == ConfiguredTypes.BlockRid(declaration2).RID)
				{
					declaration = declaration2;
					break;
				}
			}
			if (declaration == null)
			{
				throw new InvalidOperationException($"External type declaration for RID {rid} not found in offline.");
			}
			return declaration;
		}

		private ITypeInfoContainerWrapper GetOfflineContainerFromDeclaration(uint rid, IDeclaration declaration)
		{
			List<byte[]> list;
			// When IsLibraryBlockOrIDB holds and IsInstanceDB does not, the binaries come from the
			// declaration cast to IBlockInterfaceOnline. Every other declaration takes them from
			// its block logic object's loadable binary.
			if (declaration.IsLibraryBlockOrIDB && !declaration.IsInstanceDB)
			{
				list = ((IBlockInterfaceOnline)declaration).GetOMSpBinaries();
			}
			else
			{
				IIECPLObject blockLogicObject = declaration.BlockLogicObject;
				// A null LoadableBinary passes the cast as null and reaches the check below. A
				// non-null binary of another type makes the cast throw.
				IPlusLoadableBinaryBase plusLoadableBinaryBase = (IPlusLoadableBinaryBase)blockLogicObject.LoadableBinary;
				if (plusLoadableBinaryBase == null)
				{
					throw new InvalidOperationException($"Binary for external type declaration with RID {rid} not found in offline.");
				}
				list = plusLoadableBinaryBase.GetOmspStructData();
			}
			// A null container (the client did not start) throws below; a load failure disposes
			// the container and throws.
			TypeInfoContainer typeInfoContainer = TypeInfoContainer.Create(list);
			return new TypeInfoContainerWrapper(typeInfoContainer ?? throw new InvalidOperationException($"TypeInfoContainer for RID {rid} could not be created from declaration."));
		}
	}
}
