/*
 * Target environment check for XML and S7DCL documents that accepts every target, including null.
 */
using Siemens.Automation.Basics.Browsing;

namespace Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.ImportSupport
{
    internal class DefaultTargetEnvironmentValidator : ITargetEnvironmentValidator
    {
        public bool IsTargetEnvironmentCompatible(IBrowsable targetEnvironment)
        {
            //Do not make any check
            return true;
        }
    }
}
