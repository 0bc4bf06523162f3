/*
 * Public resources class with only an empty constructor, marked as used through implicit means.
 */
using Siemens.Welrator.Safety.Interface.InternalQuality.Annotations;

namespace Siemens.Welrator.Safety.Runtime
{
    [UsedImplicitly]
    public class Resources
    {
        /// <summary>
        /// Resources constructor.
        /// </summary>
        public Resources()
        {
        }
    }
}
