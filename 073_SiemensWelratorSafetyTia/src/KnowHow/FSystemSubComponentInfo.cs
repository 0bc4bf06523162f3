/*
 * Carries one sub-component's version string, fixed at construction and exposed read-only through
 * IComponentInfo.
 */
using Siemens.Welrator.Safety.Interface.KnowHow;

namespace Siemens.Welrator.Safety.Tia.KnowHow
{
    internal class FSystemSubComponentInfo : IComponentInfo
    {
        #region Constructor

        public FSystemSubComponentInfo(string version)
        {
            Version = version;
        }

        #endregion

        #region IComponentInfo Members

        public string Version { get; }
        #endregion
    }
}
