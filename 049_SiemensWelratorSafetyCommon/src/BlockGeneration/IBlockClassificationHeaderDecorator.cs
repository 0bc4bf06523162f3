/*
 * Declares how a block's classification identity is written into its initial values and read back
 * from a stored object.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using BlockMainRole = Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.BlockMainRole;
using BlockName = Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.BlockName;
using BlockOrigin = Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.BlockOrigin;
using BlockRole = Siemens.Welrator.PlcLanguages.BlockLogic.BlockRole;
using MainBlockRole = Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.BlockMainRole;
using Origin = Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.BlockOrigin;

namespace Siemens.Welrator.Safety.Common.BlockGeneration
{
    internal interface IBlockClassificationHeaderDecorator
    {
        /// <summary>
        /// Adds the identity's classification entries to the initial values collection before the
        /// block is created.
        /// </summary>
        void DecorateInitialValues(NameObjectCollection initialValues, FBlockIdentity identity);

        /// <summary>
        /// Recovers the identity from an existing object and returns false when none can be read.
        /// </summary>
        bool TryUndecorateInitialValues(ICoreObject coreObject, out FBlockIdentity identity);
    }
}
