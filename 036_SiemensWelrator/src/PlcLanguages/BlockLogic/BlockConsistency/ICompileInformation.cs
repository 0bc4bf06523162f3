using Siemens.Welrator.PlcLanguages.BlockLogic;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.BlockConsistency
{
    /// <summary>
    /// Compile information about a block
    /// </summary>
    public interface ICompileInformation
    {
        /// <summary>
        /// State of last compilation
        /// </summary>
        Welrator.Lang.BlockHandling.DOLExternal.ChangeState CompileState { get; }
        /// <summary>
        /// Blocks external structure modified
        /// </summary>
        bool ExternalStructureModified { get; }
        /// <summary>
        /// Blocks internal structure modified
        /// </summary>
        bool LocalStructureModified { get; }
        /// <summary>
        /// List of block-numbers of non existent blocks used at last compilation
        /// </summary>
        IList<int> RenumberBlockingIdentsList { get; }
        /// <summary>
        /// Set of non-existing block-ident/tempIds containing block-ident/tempIds of the new block names
        /// </summary>
        IEnumerable<KeyValuePair<int,uint>> RenameBlockingIdentsList { get; }
        /// <summary>
        /// Comma separated sorted string of non existent block-numbers used at last compilation containing blocks.
        /// </summary>
        string RenumberBlockingIdentsString { get; set; }

        /// <summary>
        /// String containing block-ident/tempIds of the non existing blocks of the new block names
        /// </summary>
        string RenameBlockingIdentsString { get; set; }

        /// <summary>
        /// Block's numer modified since last compilation
        /// </summary>
        bool BlockNumberModified { get; }
        /// <summary>
        /// Block's number at last compilation
        /// </summary>
        int BlockNumberAtLastCompileTime { get; }
        /// <summary>
        /// Block's name modified since last compilation
        /// </summary>
        bool BlockNameModified { get; }
        /// <summary>
        /// Set if ControllerTarget is changed and has to be recompiled.
        /// </summary>
        bool ControllerTargetChanged { get; }
    }
}
