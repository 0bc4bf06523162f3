using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PartLibProxy
{
    /// <summary>
    /// Describes target specific properties of the members of the FLD instruction.
    /// 
    /// For example: which PLCArray members are enabled by target.
    /// </summary>
    public interface IFLDTargetInfo
    {
        /// <summary>
        /// Several entries with the same Target would make a per-target lookup ambiguous.
        /// </summary>
        FLDTarget Target { set; get; }
        /// <summary>
        /// A bitwise combination of FLDTargetFlag values that applies to this Target only.
        /// </summary>
        FLDTargetFlag Flags { get; set; }
        /// <summary>
        /// The programming languages for which Flags holds on this Target.
        /// </summary>
        IList<ProgrammingLanguage> Languages { get; set; }
    }
}
