using System;
using System.Collections;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Project;

namespace Siemens.Welrator.Hmi.Utah.Tag
{	
	/// <summary>
	/// Maintenance tasks on HmiTag
	/// </summary>

	public class RepairHmiTag : IProjectRepairService
	{
		#region ctor
		public RepairHmiTag()
		{}
		#endregion

		#region IProjectRepairService

		/// <summary>
		/// This method is called after a project was converted and after the project services subsystem was loaded
		/// </summary>
		/// <param name="context">An instance reference</param>
		/// <param name="wasConverted">TRUE, if the project was converted from an older version</param>
		/// <param name="conversionInfo">All messages added if the project was migrated (or converted of both)</param>
		/// <param name="openInfo">Messages added if the project was repaired</param>
		/// <remarks>If you need to load collections or individual objects, use the managers host object</remarks>
		public void Repair(IContext context, bool wasConverted, IList conversionInfo, IList openInfo)
		{
			// no need to reset while OpenProject
			// only converted projects are repaired
			if (!wasConverted)
			{
				return;
			}
			IHmiObjectCollection tags = null;
			IHmiObjectManagerCollections manager = null;
            IManagerHost managerHost = ((IServiceProvider)context).GetService(typeof(IManagerHost)) as IManagerHost;
            if (managerHost != null)
            {
                manager = managerHost[TypeResolver.Tag] as IHmiObjectManagerCollections;
            }
            if (manager == null)
            {
                return;
            }
			// Tags flagged for project conversion.
			MemberSelector sel = new MemberSelector(
                new ExcludeFilter(true, false, true),
				new TagFlagFilter(32, 32),
				null);
			tags = manager.GetDynamicCollection(null, sel, true);
			if (tags != null)
			{
				if (0 < tags.Count)
				{
					foreach (IHmiObject tag in tags)
					{
						// Only HmiTag instances are cast to IHmiTagInternal. Other objects in the
						// collection are skipped.
						if (tag is HmiTag)
						{
							((IHmiTagInternal)tag).HandleProjectConverted();
						}
					}
				}
				// The dynamic collection is disposed whether or not it contained tags.
				tags.Dispose();
                tags = null;
			}
		}
		/// <summary>
		/// Adds no types to the repair chain.
		/// </summary>
		/// <param name="context">An instance reference</param>
		/// <param name="actTypes">A list of known types for checkin</param>
		public void Chain(IContext context, IList actTypes)
		{}
		#endregion
	}	    
}
