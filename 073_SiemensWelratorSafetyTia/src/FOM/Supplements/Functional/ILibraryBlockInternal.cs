/*
 * Declares read-only identity data of a library block: an instruction name, three GUIDs, and a
 * flag paired with the PLC library element.
 */
namespace Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using Siemens.Automation.Basics;
    using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.FOM.Common;
    using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
    using Siemens.Welrator.Safety.Tia.Flx.Forcing;

    public interface ILibraryBlockInternal
    {
        string InstructionName { get; }
        bool IsPlcLibElement { get; }
        Guid LibraryGuid { get; }
        /// <summary>
        /// Paired with IsPlcLibElement; the interface leaves its value open when that flag is
        /// false.
        /// </summary>
        VelvoTroLibElement PlcLibElement { get; }
        Guid TypeGuid { get; }
        Guid VersionGuid { get; }
    }
}
