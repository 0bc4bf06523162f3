using System.Collections.Generic;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.PlcMigration
{
    /// <summary>
    /// This support has to be implemented by languages that can contain foreign language sections and blocks.
    /// The support provides an implementation of block logic to copy blocks from the source language to the target language.
    /// </summary>
    #pragma warning disable CA1033 // Because of contract publishing, we have to publish interface externally. That's why we cannot make it sealed - that's okay.
    [PublicUse]
    public interface ICopySupport
    {
        /// <summary>
        /// Provides a dictionary that contains the language associated with a copy behaviour implementation
        /// that should be applied for copying a block during plc migration.
        /// </summary>
        /// <returns></returns>
        IDictionary<ProgrammingLanguage, CopyBehaviour> GetBlockCopyBehaviours();
    }
}
