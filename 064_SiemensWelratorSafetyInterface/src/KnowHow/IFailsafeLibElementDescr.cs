/*
 * Tells whether a library element complies with a given safety system version string.
 */
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface.KnowHow
{
    public interface IFailsafeLibElementDescr
    {
        bool CompliesToSafetySystem(string safetySystemVersion);
    }
}
