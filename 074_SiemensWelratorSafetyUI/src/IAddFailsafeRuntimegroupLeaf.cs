/*
 * Declares a disposable failsafe leaf that holds runtime-group child leaves, found either by
 * runtime group or by object id. Its members list, add and remove those leaves and refresh the
 * add-new-runtimegroup button.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.UI
{
	internal interface IAddFailsafeRuntimegroupLeaf : IFailsafeLeaf, IFailsafeGeneralHelpRequest, IDisposable
	{
		IFailsafeRuntimegroupLeaf this[IFRuntimegroup key] { get; }

		IFailsafeRuntimegroupLeaf this[ObjectId key] { get; }

		List<IFailsafeRuntimegroupLeaf> Runtimegroups { get; }

		void UpdateAddNewRuntimegroupButton();

		void AddRuntimegroupLeaf(IFailsafeRuntimegroupLeaf runtimegroupLeaf);

		void RemoveRuntimegroupLeaf(IFailsafeRuntimegroupLeaf runtimegroupLeaf);
	}
}
