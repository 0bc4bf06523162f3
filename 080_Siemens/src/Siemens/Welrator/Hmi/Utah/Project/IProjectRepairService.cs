using System;
using System.Collections;

using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Project
{
	/// <summary>
	/// A repair that runs on a project once it is opened (and, where it was converted from an older
	/// version, converted) and its services are loaded.
	/// </summary>
	public interface IProjectRepairService
	{
		/// <summary>Repairs the project; the messages go to conversionInfo (conversion) or openInfo (repair).</summary>
		void Repair(IContext context, bool wasConverted, IList conversionInfo, IList openInfo);

		/// <summary>Hands the types the repair deals with on to the repairs that follow it.</summary>
		void Chain(IContext context, IList actTypes);
	}
}
