/*
 * Exposes feature toggle state as a method on configuration objects. When the ACF is initialised,
 * it registers a "FeatureToggle" method on the object's base actions. Calling that method with a
 * FeatureID argument returns whether the feature is enabled in the feature set captured at
 * construction.
 */
using Siemens.Automation.Features;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Meta;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.Toggle
{
    [AcfAttribute("AcfToggleFeature", 15, 0, 0, 0)]
    internal class AcfToggleFeature : AcfSingletonBase
    {
        private readonly IFeatureSet m_FeatureSet;

        public AcfToggleFeature(IAcfInfo acfInfo) : base(acfInfo)
        {
            m_FeatureSet = Siemens.Automation.Features.FeatureSet.Current;
        }

        public override void InitAcf(IAcfManager mgr)
        {
            base.InitAcf(mgr);
            // A null manager still gets the base initialisation but registers nothing.
            if (mgr == null) return;

            IBaseActions baseActions = mgr.ConfigObject.ConfigObject.BaseActions;
            baseActions?.RegisterMethod("FeatureToggle", GenericMethodGetToggleFeatureState);
        }

        private void GenericMethodGetToggleFeatureState(IMethodData methodData)
        {
            if (methodData == null) return;
            // A FeatureID that is not a string becomes null and is passed on to IsEnabled as it
            // is.
            string featureName = methodData.Arguments["FeatureID"] as string;
            methodData.ReturnValue = GetToggleFeatureState(featureName);
        }

        private bool GetToggleFeatureState(string attributeValue)
        {
            return m_FeatureSet.IsEnabled(attributeValue);
        }
    }
}
