using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainServices.OnlineTreeService;
using Siemens.Automation.FrameApplication.ControlCommandRouting;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.UI.Controls;
using Siemens.Welrator.Safety.Core.IntegrityLevel;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.UI.Controls
{
	/// <summary>
	/// Creates the controls for the leafs of the safety editor
	/// </summary>
	internal interface ILeafCreator : IDisposable
	{
		/// <summary>
		/// Called in the view constructor
		/// Creates all the leaf instances
		/// </summary>
		void CreateLeafs(
			ISignatureGridLogic signatureGridLogic,
			Func<ICoreObject, IOnlineEventProvider> onlineEventProvider,
			IRuntimegroupLogic runtimegroupLogic,
			IFailsafeBlockTableFilter failsafeBlockTableFilter,
			ControlCommandMediator controlCommandMediator);

		/// <summary>
		/// Creates the TreeNodes based on the created leafs
		/// </summary>
		/// <returns>the collection of all required tree nodes</returns>
		IEnumerable<TreeNode> CreateTreeNodes();
	}
}
