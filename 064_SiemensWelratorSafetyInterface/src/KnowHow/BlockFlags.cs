using System;
using System.Linq;
using Siemens.Welrator.HwConfiguration.FHwcn.U400;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.PlcLanguages.BlockLogic.BRIVOBEX;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow.Structs;
using Siemens.Welrator.Safety.Interface.KnowHow.Structs.Library;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;

namespace Siemens.Welrator.Safety.Interface.KnowHow
{
    /// <summary>
    /// Flags describing the handling of a failsafe block.
    /// </summary>
    [Flags]
    public enum BlockFlags
    {
        /// <summary>
        /// No flag is set.
        /// </summary>
        None = 0,

        /// <summary>
        /// If this flag is set, the user is able to edit the initial values of the DB.
        /// </summary>
        UserCanEditDbInitialValues = 0x1,

        /// <summary>
        /// If this flag is set, the fengine skips the check of instances to cover template: S071_040 XMD-D_KH_XPath cover instance check 
        /// Most of the trouble come from driver(I/O)-concept. Single cases will be fixed instead (recommended).
        /// </summary>
        FHackIgnoreTemplateParameterCheckForInstances = 0x02,

        /// <summary>
        /// If this flag is set, the given failsafe block can avoid the typecheck for the fault-checksum.
        /// </summary>
        IsSfb = 0x20,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        HasDbUsed = 4,
        IsTycoBlock = 8,
        IsWritable = 16,
    }

}
