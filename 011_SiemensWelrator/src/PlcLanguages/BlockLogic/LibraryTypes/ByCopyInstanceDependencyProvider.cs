/*
 * Works out which library-type instances a by-copy instance depends on, for a caching base
 * provider that calls GetUncachedDependencies only when nothing is cached. If the instance's
 * version is set to Extend or Replace, the result is empty. Otherwise each FB/FC/Mfb ident from
 * the helper facade is mapped to an instance object and added once.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.CommonServices.Library;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes
{
	internal class ByCopyInstanceDependencyProvider : CachingInstanceDependencyProvider
	{
		private ILibraryTypeHelperFacade LibraryTypeHelperFacade { get; }

		internal ByCopyInstanceDependencyProvider(IInstanceObject instanceObject, ILibraryTypeHelperFacade libraryTypeHelperFacade) : base(instanceObject)
		{
			LibraryTypeHelperFacade = libraryTypeHelperFacade;
		}

		/// <summary>
		/// With no version, the Extend/Replace test is skipped and the ident scan runs. An empty
		/// list, not null, is returned when nothing qualifies.
		/// </summary>
		protected override IEnumerable<IInstanceObject> GetUncachedDependencies()
		{
			IList<IInstanceObject> dependencies = new List<IInstanceObject>();

			if (InstanceObject.TryGetVersion(out var version))
			{
				// The cast assumes every version here is a ByCopyIECPLVersionLogicObject. Any
				// other version type throws InvalidCastException.
				DependencyInstantiationMode instantiationMode = ((ByCopyIECPLVersionLogicObject)version).DependencyInstantiationMode;
				if (instantiationMode == DependencyInstantiationMode.Extend ||  instantiationMode == DependencyInstantiationMode.Replace)
				{
					// If either "Replace" or "Extend" is set do not consider FB/FC/Mfbs
					return dependencies;
				}
			}

			// Consider FB/FC/Mfbs as potential dependencies (if matching is possible with code structure indices).
			foreach (TypeLibElementDependency typeLibElementDependency in LibraryTypeHelperFacade.GetFbFcMfbIdents(InstanceObject.CoreObject))
			{
				IInstanceObject libraryTypeObject = LibraryTypeHelperFacade.GetInstanceObjectForIdentIfRelevantForLibraryTypes(InstanceObject.CoreObject, typeLibElementDependency);
				// Idents that map to null are skipped. Contains on a List is a linear search, so
				// duplicates collapse and first-seen order is kept.
				if (libraryTypeObject != null &&
					!dependencies.Contains(libraryTypeObject))
				{
					dependencies.Add(libraryTypeObject);
				}
			}

			return dependencies;
		}
	}
}
