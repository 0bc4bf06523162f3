/*
 * Safety leaf for one runtime group, exposing the group with its names, info attributes, object id
 * and main safety object, plus an initialization check.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.UI
{
	internal interface IFailsafeRuntimegroupLeaf : IFailsafeLeaf
	{
		string RuntimegroupExtendedName { get; }
		IFRuntimegroup Runtimegroup { get; }
		IRuntimegroupInfo RuntimegroupInfoAttributeSet { get; }
		ObjectId ObjectId { get; }
		ICoreObject MainSafety { get; }

		void CheckInitialization();
	}
}
