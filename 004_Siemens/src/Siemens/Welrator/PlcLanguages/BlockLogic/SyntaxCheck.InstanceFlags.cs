/*
 * A private bit-flag enumeration nested in SyntaxCheck that records whether an instance is needed
 * and whether it may be global or local.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    using System;
    using Siemens.Automation.Basics;
    using Siemens.Welrator.Lang;
    using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
    using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Service;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Service;
    using Siemens.Welrator.Lang.Platform.DOLInternal;
    using Siemens.Welrator.Lang.ProgUnit;
    using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
    using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
    using Siemens.Welrator.Lang.ProgUnit.DOLInternal.Service;
    using Siemens.Welrator.Lang.Types.DOLInternal;
    using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
    using Siemens.Welrator.PlcLanguages.BlockLogic.CompiledUnit;
    using Siemens.Welrator.PlcLanguages.Infrastructure.Logger;
    using Siemens.Welrator.PlcLanguages.PLInterface;
    using Siemens.Welrator.PlcLanguages.PLInternal;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

    public partial class SyntaxCheck : ISyntaxCheck, IDisposable, ISyntaxCheckInternal, IDlc, ISyntaxCheckParserSupplier
    {
        /// <summary>
        /// Marked [Flags] so that the values combine bitwise. Each non-zero member is a distinct
        /// power of two, so CanInstanceBeGlobal | CanInstanceBeLocal gives 6, and None (0) means
        /// that no bit is set.
        /// </summary>
        [Flags]
        private enum InstanceFlags
        {
            None = 0,
            NeedsInstance = 1,
            CanInstanceBeGlobal = 2,
            CanInstanceBeLocal = 4
        }
    }
}
