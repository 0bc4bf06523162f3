/*
 * Kinds of structure item: common types, plus one for each block kind (FB, DB, UDT, SDT, SFB).
 */
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaExport;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaExport
{
    internal enum OpcStructureItemTypes
    {
        CommonTypes,
        Block_FB,
        Block_DB,
        Block_UDT,
        Block_SDT,
        Block_SFB
    }
}
