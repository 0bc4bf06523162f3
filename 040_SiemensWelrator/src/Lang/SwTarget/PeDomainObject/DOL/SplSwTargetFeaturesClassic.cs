/*
 * Exposes the inherited software-target feature set under the classic-target interface, adding no
 * state or behavior of its own.
 */
namespace Siemens.Welrator.Lang.SwTarget.PeDomainObject.DOL
{
	using DOL;
	using DOLExternal;
	using DOLInternal.SwTarget;
	using Siemens.Automation.DomainObject;
	using Siemens.Welrator.PlcLanguages.BlockLogic;

	internal class SplSwTargetFeaturesClassic : SplSwTargetFeatures, ISplSwTargetFeaturesClassic
	{
		/// <summary>
		/// Passes all three arguments unchanged to the base constructor; internal access limits
		/// construction to this assembly.
		/// </summary>
		internal SplSwTargetFeaturesClassic(DomainEntityId entityId, IExternalFeatureSet externalFeatureSet, IMDDService mddService) : base(entityId, externalFeatureSet, mddService)
		{
		}
	}
}
