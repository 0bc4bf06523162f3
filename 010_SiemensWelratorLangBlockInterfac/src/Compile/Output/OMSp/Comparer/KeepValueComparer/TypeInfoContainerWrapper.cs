/*
 * Wraps a non-null TypeInfoContainer behind ITypeInfoContainerWrapper. OmsPlusHelper reads
 * OfflineContainer to resolve rids and treats a hit as an anonymous struct.
 */
using System;
using Siemens.Welrator.Lang.BlockInterface.Compile.OMSp;
using Siemens.Welrator.Lang.BlockInterface.Compile.Output.OMSp.Comparer.KeepValueComparer.Interface;

namespace Siemens.Welrator.Lang.BlockInterface.Compile.Output.OMSp.Comparer.KeepValueComparer
{
	internal class TypeInfoContainerWrapper : ITypeInfoContainerWrapper
	{
		public TypeInfoContainer OfflineContainer { get; }

		public TypeInfoContainerWrapper(TypeInfoContainer offlineContainer)
		{
			OfflineContainer = offlineContainer ?? throw new ArgumentNullException(nameof(offlineContainer));
		}
	}
}
