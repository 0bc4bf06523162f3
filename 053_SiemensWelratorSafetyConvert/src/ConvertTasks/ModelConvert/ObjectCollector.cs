using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert.Interfaces;
using Siemens.Welrator.Safety.Interface.Utilities;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert
{
	/// <summary>
	/// This class collects objects in the CoreContext.
	/// </summary>
	internal class ObjectCollector : IObjectCollector
	{
		#region Fields

		private readonly ICorePersistence m_Persistence;

		#endregion // Fields

		#region Construction

		public ObjectCollector(ICoreContext coreContext)
		{
			if (coreContext == null)
				throw new ArgumentNullException("coreContext");

			// Only the persistence is kept, so the context itself does not have to stay alive for
			// this collector to work.
			m_Persistence = coreContext.Persistence;
		}

		#endregion // Construction

		#region Implementation of IObjectCollector

		public IEnumerable<ICoreObject> GetObjectsToUpgrade(Type coreType)
		{
			return m_Persistence.GetObjectsOfType(coreType);
		}

		public IEnumerable<ICoreObject> GetObjectsToUpgrade(Siemens.Welrator.Safety.Interface.FOM.IUnspecificCpu cpu, Type coreType)
		{
			// The objects whose device target is the CPU's core object.
			ICoreObject cpuCore = cpu.ExtractEncapsulatedCoreObject();
			return GetObjectsToUpgrade(coreType).Where(coreObject => coreObject.GetTarget() == cpuCore);
		}

		public bool TryGetNewTargetObject(Siemens.Welrator.Lang.Upgrade.DOL.SplClientUpgrade.ISplClientModelUpgrade splClientModelUpgrade,
			ICoreObject sourceObject, Type oldTargetCoreType, ISourceToTargetResolver sourceToTargetResolver, out ICoreObject newTargetObject)
		{
			if (sourceToTargetResolver.HasNewModelResolver)
			{
				// The resolver walks the new model from the object the upgrade made of the source.
				ICoreObject newSourceObject = splClientModelUpgrade.ObjectMappings.GetNewUpgradeObjectFor(sourceObject);
				return sourceToTargetResolver.TryResolveTargetObjectOnNewModel(newSourceObject, out newTargetObject) && newTargetObject != null;
			}
			newTargetObject = null;
			// The old-model resolver gives the source itself where a relation is missing, so the type tells whether the
			// old target was reached.
			if (!sourceToTargetResolver.TryResolveTargetObjectOnOldModel(sourceObject, out ICoreObject oldTargetObject) ||
				oldTargetObject == null || !oldTargetObject.IsTypeOf(oldTargetCoreType))
			{
				return false;
			}
			newTargetObject = splClientModelUpgrade.ObjectMappings.GetNewUpgradeObjectFor(oldTargetObject);
			return newTargetObject != null;
		}

		public IEnumerable<Tuple<ICoreObject, ICoreObject>> GetSourceAndTargetObjects(
			Siemens.Welrator.Lang.Upgrade.DOL.SplClientUpgrade.ISplClientModelUpgrade splClientModelUpgrade,
			Siemens.Welrator.Safety.Interface.FOM.IUnspecificCpu cpu, Type oldSourceType, Type oldTargetType,
			ISourceToTargetResolver sourceToTargetResolver)
		{
			// Copied to a list, so the caller may change the model while it walks the pairs.
			var sourceAndTargetObjects = new List<Tuple<ICoreObject, ICoreObject>>();
			foreach (ICoreObject sourceObject in GetObjectsToUpgrade(cpu, oldSourceType))
			{
				if (TryGetNewTargetObject(splClientModelUpgrade, sourceObject, oldTargetType, sourceToTargetResolver, out ICoreObject newTargetObject))
				{
					sourceAndTargetObjects.Add(Tuple.Create(sourceObject, newTargetObject));
				}
			}
			return sourceAndTargetObjects;
		}

		#endregion // Implementation of IObjectCollector
	}
}
