/*
 * Declares the delegate type for a routine that returns the software units a download takes, given
 * the load context and the model diff. It also declares the enum that names the ways a download
 * can choose its units, from whole-software modes to unit-based ones.
 */
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo;
using Siemens.Welrator.Lang.BlockLogic.DOLExternal;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal;
using Siemens.Welrator.Lang.NamedValueTypes.Interfaces;
using Siemens.Welrator.Lang.OnlineAccess;
using Siemens.Welrator.Lang.OOC;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online.Plus;
using Siemens.Welrator.PlcLanguages.ObjectFrame;
using Siemens.Welrator.PlcLanguages.ObjectFrame.Extensions;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.Online.RidService;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.UoHw.Toolbox.SoftwareUnit;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using BlockClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download
{
    /// <summary>
    /// Chooses which units to download from the load context and the model diff.
    /// </summary>
    internal delegate IList<ISplSwUnit> UnitsToDownloadDetection(IPlusLoadContext loadContext, Model.IModelDiff diff);

    /// <summary>
    /// Unsupported comes first, so it is the default value.
    /// </summary>
    internal enum UnitDownloadMode
    {
        Unsupported,
        SoftwareAllOverwrite,
        SoftwareAllDelta,
        PLCConsistency,
        UnitAll,
        UnitSelective,
        /// <summary>
        /// None of the members has an explicit value, so they number from 0 in declaration order:
        /// Unsupported is 0, UnitAll is 4 and UnitDependency is 6. Inserting or reordering members
        /// changes these numbers.
        /// </summary>
        UnitDependency
    }
}
