/*
 * Serves the instance DB timestamp check: a declaration's source declaration, and getting or
 * setting a target's next build level.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair
{
    internal interface ICheckRepairInstanceDbTimestampsServiceProvider
    {
        IDeclaration GetSourceDeclaration(IDeclaration declaration);

        NextBuildLevel GetNextBuildLevel(VELVOTROInfo target);

        void SetNextBuildLevel(VELVOTROInfo target, NextBuildLevel nextBuildLevel);
    }
}
