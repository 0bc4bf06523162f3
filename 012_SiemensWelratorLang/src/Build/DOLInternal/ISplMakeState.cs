/*
 * Per-object make state that holds a byte id, a settable SplMakeLevel flag set and an OffsetsValid
 * flag. Besides the MakeLevel setter, it offers ForceSetMakeLevel and ReSetMakeLevel, which gives
 * three separate ways to write the level.
 */
using Siemens.Automation.DomainObject;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Build.DOLInternal;
using System.Collections.Generic;
using Siemens.Welrator.Lang.AutomationPool.DOLE_Internal.Abstraction;
using Siemens.Welrator.Lang.CrossReference.Utilties;
using Siemens.Welrator.Lang.ProjectObject;
using Siemens.Welrator.Lang.Make.DAT.DATInternal;
using Siemens.Welrator.Lang.Make.DAT;
using Siemens.Welrator.Lang.Make.DOLPrivate;
using Siemens.Welrator.Lang.Build.DOLInternal.Make.Repositories;
using Siemens.Welrator.Lang.Build.DOL;
using Siemens.Welrator.PlcLanguages.Consistency;
using Siemens.Welrator.Lang.Make.DOL;
using Siemens.Welrator.Lang.BRIVOBEX;
using Siemens.Welrator.Lang.AutomationSystem;
using Siemens.Automation.ObjectFrame.Algorithms;

namespace Siemens.Welrator.Lang.Build.DOLInternal
{
    public interface ISplMakeState
    {
        IReadOnlyCollection<byte> Id { get; }
        /// <summary>
        /// The value combines SplMakeLevel flags; for example, Interface | Body = 8 | 4 = 12.
        /// </summary>
        SplMakeLevel MakeLevel { get; set; }
        bool OffsetsValid { get; set; }
        void ForceSetMakeLevel(SplMakeLevel makeLevel);
        void ReSetMakeLevel(SplMakeLevel makeLevel);
    }
}
