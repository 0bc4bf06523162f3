using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Ident.Impl.Factory;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Ident.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Import.Interface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Import.FLDTextLad
{
    /// <summary>
    /// The private constructor makes Instance the only instance; it holds no state, so sharing it
    /// is harmless.
    /// </summary>
    internal class TextLadIdentProvider : ITextLadIdentProvider
    {
        /// <summary>
        /// Global static instance of TextLadIdentProvider.
        /// </summary>
        public static TextLadIdentProvider Instance { get; } = new TextLadIdentProvider();

        /// <summary>
        /// Get a class to create idents using `CallPartIdentFactory`.
        /// </summary>
        /// <returns>ICallPartIdentFactory</returns>
        public ICallPartIdentFactory GetCallPartIdentFactory(ICompileUnit compileUnit, IdentStates instanceIdentState)
        {
            // Each call returns a new factory, so ident state is not shared between callers.
            return new CallPartIdentFactory(compileUnit, instanceIdentState);
        }

        /// <summary>
        /// Get a class to create idents using `TextLadIdentFactory`.
        /// </summary>
        /// <returns>ITextLadIdentFactory</returns>
        public ITextLadIdentFactory GetTextLadIdentFactory(ICompileUnit compileUnit)
        {
            // A fresh factory is created for every compile unit passed in.
            return new TextLadIdentFactory(compileUnit);
        }

        private TextLadIdentProvider() { }
    }
}
