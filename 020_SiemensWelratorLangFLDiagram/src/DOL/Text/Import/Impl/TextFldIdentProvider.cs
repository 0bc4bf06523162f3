/*
 * Singleton that hands out ident factories; each call creates a new factory for the given compile
 * unit, so no factory is shared between calls.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Text.Ident.Impl.Factory;
using Siemens.Welrator.Lang.FLDiagram.DOL.Text.Ident.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Text.Import.Interface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Text.Import.Impl
{
    internal class TextFldIdentProvider : ITextFldIdentProvider
    {
        /// <summary>
        /// Created once with the type; the private constructor keeps this the only instance.
        /// </summary>
        public static TextFldIdentProvider Instance { get; } = new TextFldIdentProvider();

        private TextFldIdentProvider()
        {
        }

        public ICallPartIdentFactory GetCallPartIdentFactory(ICompileUnit compileUnit, IdentStates instanceIdentState)
        {
            return new CallPartIdentFactory(compileUnit, instanceIdentState);
        }

        public ITextFldIdentFactory GetTextFldIdentFactory(ICompileUnit compileUnit)
        {
            return new TextFldIdentFactory(compileUnit);
        }
    }
}
