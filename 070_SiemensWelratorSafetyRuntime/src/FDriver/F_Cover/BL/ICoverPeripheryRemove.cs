/*
 * Extends periphery block removal for cover modules with deletion of a shadow module driver
 * instance data block.
 */
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Runtime.FDriver.Common.BL;

namespace Siemens.Welrator.Safety.Runtime.FDriver.F_Cover.BL
{
    internal interface ICoverPeripheryRemove : IPeripheryBlocksRemove
    {
        void DeleteShadowModuleDriverIdb(ICoverModule periphery);
    }
}
