/*
 * Base for convert tasks whose behaviour depends on a feature toggle; subclasses read the flag
 * passed in at construction.
 */
using Siemens.Welrator.Safety.Convert.Shared.Tasks;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks
{
    internal abstract class FeatureDependantConvertTask<T> : BaseConvertTask<T> where T : class, IConvertContext
    {
        protected bool m_IsFeatureToggleEnabled;

        protected FeatureDependantConvertTask(bool isFeatureToggleEnabled)
        {
            m_IsFeatureToggleEnabled = isFeatureToggleEnabled;
        }
    }
}
