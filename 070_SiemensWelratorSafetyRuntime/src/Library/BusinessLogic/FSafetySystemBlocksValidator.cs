/*
 * Validates block safety versions through the base class, treating a block as compliant only when
 * its safety version string exactly equals its CPU's safety system version.
 */
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;


namespace Siemens.Welrator.Safety.Runtime.Library.BusinessLogic
{
    internal class FSafetySystemBlocksValidator : BlockVersionValidatorBase
    {
        public FSafetySystemBlocksValidator(ILibraryKnowHowPlus libraryKnowHowPlus)
            : base(libraryKnowHowPlus)
        {
        }

        protected override bool IsVersionCompliant(IFBlock blockToValidate, string safetyVersionOfCurrentBlock)
        {
            // The string comparison is ordinal and case-sensitive.
            return safetyVersionOfCurrentBlock == blockToValidate.FCpu.FProgramSettings.SafetySystemVersion;
        }

        protected override bool CanValidateBlock()
        {
            return true;
        }
    }
}
