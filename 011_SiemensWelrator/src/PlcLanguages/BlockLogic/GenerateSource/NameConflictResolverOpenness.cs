/*
 * Name-conflict resolver for the non-interactive mode. It never asks the user, always reports
 * Undefined and ignores assignments. Any conflict ends in a UserException stating that the name is
 * not unique.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.Model.Blocks;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.GenerateSource
{
    class NameConflictResolverOpenness : INameConflictResolver
    {
        public ImportBehaviour ImportBehaviour
        {
            get
            {
                return ImportBehaviour.Undefined;
            }
            set
            {
            }
        }

        public bool ResolveNameConflict()
        {
            throw new UserException("FeedbackOpenness", "Openness_FeedBack_NameIsNotUnique", (MultilingualText[])null);
        }
    }
}
