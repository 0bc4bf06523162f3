/*
 * Immutable bundle of one block's offline type info, its declaration and the container the type
 * info was read from; all three are required. StructTypeInfoComparer uses the declaration as the
 * root for named-struct lookups and uses the container to recognise anonymous structs.
 */
using System;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.BlockInterface.Compile.Output.OMSp.Comparer.KeepValueComparer.Interface;

namespace Siemens.Welrator.Lang.BlockInterface.Compile.Output.OMSp.Comparer.KeepValueComparer
{
	internal class OfflineBlockMetadata
	{
		public ITypeInfo TypeInfo { get; }

		public IDeclaration Declaration { get; }

		public ITypeInfoContainerWrapper OfflineContainer { get; }

		public OfflineBlockMetadata(ITypeInfo typeInfo, IDeclaration declaration, ITypeInfoContainerWrapper offlineContainer)
		{
			TypeInfo = typeInfo ?? throw new ArgumentNullException(nameof(typeInfo));
			Declaration = declaration ?? throw new ArgumentNullException(nameof(declaration));
			OfflineContainer = offlineContainer ?? throw new ArgumentNullException(nameof(offlineContainer));
		}
	}
}
