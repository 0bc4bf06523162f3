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

		#endregion // Implementation of IObjectCollector
	}
}
