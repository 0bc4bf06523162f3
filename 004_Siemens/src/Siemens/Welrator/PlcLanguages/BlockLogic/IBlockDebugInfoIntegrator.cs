using Siemens.Welrator.Lang.Common.Interfaces;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossReference.Utilities;
using Siemens.Welrator.Lang.CrossReference.Interfaces;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus;

using Siemens.Welrator.Lang.CopyObjects.DOLInternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using Siemens.Welrator.Lang.ProDiagInterface.DOLInternal;

using Siemens.Welrator.Lang.Compiler.DOLExternal;
using Siemens.Welrator.Lang.Compiler.DOLInternal;
using Siemens.Welrator.Lang.Compiler.DOLInternal.Internal;
using Siemens.Welrator.Lang.Startinfo.DOLInternal;
using Siemens.Welrator.Lang.Composites.DOLInternal;

using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.RuntimeId;
using Siemens.Welrator.Lang.Processor.MemoryManager;
using Siemens.Welrator.Lang.MC7plus;
using Siemens.Welrator.Lang.FLDiagram.Compiler.DOLInternal;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Integrator for block debug info, which can be completed using sections.
    /// </summary>
    public interface IBlockDebugInfoIntegrator
    {
        #region Properties

        /// <summary>
        /// Gets the Micro7Exchanger.
        /// </summary>
        IMC7plusExchange2 Mc7PlusExchanger { get; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Integrates the sections into the block headers.
        /// </summary>
        void Integrate();
        #endregion

    }
}
