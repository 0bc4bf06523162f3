/*
 * Default services for the instance DB timestamp check: each method throws on a null argument and
 * otherwise passes the call to Utilities or ProgramInformation.
 */
using System;
using Siemens.Welrator.PlcLanguages.BlockLogic;


namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair
{
    internal class CheckRepairInstanceDbTimestampsServiceProvider : ICheckRepairInstanceDbTimestampsServiceProvider
    {
        /// <summary>
        /// Shared instance; the class has no state of its own, so one object serves all callers.
        /// </summary>
        public static ICheckRepairInstanceDbTimestampsServiceProvider Instance { get; } = new CheckRepairInstanceDbTimestampsServiceProvider();

        public IDeclaration GetSourceDeclaration(IDeclaration declaration)
        {
            if (declaration == null)
            {
                throw new ArgumentNullException(nameof(declaration));
            }

            return Utilities.GetSourceDeclaration(declaration);
        }

        public NextBuildLevel GetNextBuildLevel(VELVOTROInfo target)
        {
            if (target == null)
            {
                throw new ArgumentNullException(nameof(target));
            }

            return ProgramInformation.GetNextBuildLevel(target);
        }

        public void SetNextBuildLevel(VELVOTROInfo target, NextBuildLevel nextBuildLevel)
        {
            if (target == null)
            {
                throw new ArgumentNullException(nameof(target));
            }

            ProgramInformation.SetNextBuildLevel(target, nextBuildLevel);
        }
    }
}
