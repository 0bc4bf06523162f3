/*
 * Builds symbol-path data for a storage's access chain, where each access object becomes a
 * SymbolPathData carrying its name, its resolved index data and a mapped dereference kind. Index
 * references are looked up through the storage's ident manager and turned into ident data by the
 * delegate supplied at construction, so derived factories share this conversion. Any index that
 * cannot be converted aborts the whole path with an exception.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory;
using Siemens.Welrator.Lang.FLDiagram.DOL.IdentDataEOM.Impl.Extensions;
using Siemens.Welrator.Lang.FLDiagram.DOL.IdentDataEOM.Impl.IdentData;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Exception;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.IdentDataEOM.Impl.Factory.IdentData.Impl
{
	// Inside the namespace so it wins over the namespace Siemens.Welrator.Lang.Workflow.
	using Workflow = Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;

	internal class FactoryForDataEOMBase
	{
		private readonly IFactoryForIdentDataEOM m_FactoryForIdentDataEOM;
		private readonly TryCreateIdentData m_TryCreateIdentData;
		private readonly IIdentInfo m_IdentInfo;

		/// <summary>
		/// All three dependencies are required, and a null argument throws before any field is set.
		/// </summary>
		public FactoryForDataEOMBase(IIdentInfo identInfo, IFactoryForIdentDataEOM factoryForIdentDataEOM, TryCreateIdentData tryCreateIdentData)
		{
			if (identInfo == null)
				throw new ArgumentNullException(nameof(identInfo));
			if (factoryForIdentDataEOM == null)
				throw new ArgumentNullException(nameof(factoryForIdentDataEOM));
			if (tryCreateIdentData == null)
				throw new ArgumentNullException(nameof(tryCreateIdentData));
			m_IdentInfo = identInfo;
			m_FactoryForIdentDataEOM = factoryForIdentDataEOM;
			m_TryCreateIdentData = tryCreateIdentData;
		}

		protected IIdentInfo IdentInfo => m_IdentInfo;
		protected IFactoryForIdentDataEOM FactoryForIdentDataEOM => m_FactoryForIdentDataEOM;
		protected bool TryCreateIdentData(IIdent ident, out IIdentDataEOM identData) => m_TryCreateIdentData(ident, out identData);

		protected IEnumerable<ISymbolPathData> GetSymbolPath(ISimaticStorageExtended simaticStorage)
		{
			List<ISymbolPathData> symbolPathDatas = null;
			// A null storage, a null access array or an empty array gives null rather than an
			// empty sequence, so callers must check for null.
			if (simaticStorage?.AccessObjects?.Length > 0)
			{
				symbolPathDatas = new List<ISymbolPathData>();
				// The direct cast throws InvalidCastException if the storage's ident manager does
				// not implement the internal workflow interface.
				var identManager = (global::Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow.IIdentManager)simaticStorage.IdentManager;
				foreach (var access in simaticStorage.AccessObjects)
					symbolPathDatas.Add(new SymbolPathData(FactoryForIdentDataEOM)
					                                                         {
						                                                         Name = access.Name,
						                                                         IndexData = GetIndexDatas(identManager, access),
						                                                         DereferenceKind = GetDereferenceKind(access),
					                                                         });
			}
			return symbolPathDatas;
		}

		private IList<IIdentDataEOM> GetIndexDatas(global::Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow.IIdentManager identManager, IAccessObject access)
		{
			IList<IIdentDataEOM> identIndexDatas = null;
			// Like GetSymbolPath, this returns null, not an empty list, when there are no indices.
			if (access?.RefIdIndices?.Length > 0)
			{
				identIndexDatas = new List<IIdentDataEOM>();
				foreach (var index in access.RefIdIndices)
				{
					var indexIdent = identManager.Get(index);
					// One unconvertible index throws and discards the indices already collected:
					// for indices [a, b] with b failing, no list is returned.
					if (!TryCreateIdentData(indexIdent, out var identData))
						throw new IdentDataEOMException();
					identIndexDatas.Add(identData);
				}
			}
			return identIndexDatas;
		}

		private DereferenceKindEOM GetDereferenceKind(IAccessObject access)
		{
			// A null access is mapped as the zero value of DerefFlags.
			return DereferenceKindEOMMapper.GetDereferenceKind(access?.DerefFlagsValue ?? default(DerefFlags));
		}
	}
}
