namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Import.Interface
{
    using Automation.ObjectFrame;
    using Automation.Basics;
    using Model.Idents;
    using IdentManager.DOLExternal.Factory;
    using IdentManager.DOLExternal.Ident;
    using DOL.Textlad;
    using DOLPrivate.TextLad.Parser;
    using IdentManager.DOLExternal.IdentManager;
    using PLInterface;
    using BlockLogic;
    using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Ident.Interface;

    /// <summary>
    /// Supplies ident factories that are bound to a specific compile unit.
    /// </summary>
    internal interface ITextLadIdentProvider
    {
        /// <summary>
        /// Creates a new TextLAD ident factory for the given compile unit.
        /// </summary>
        ITextLadIdentFactory GetTextLadIdentFactory(Siemens.Welrator.PlcLanguages.BlockLogic.ICompileUnit compileUnit);

        /// <summary>
        /// Encapsulates the Apis to compare names and to get a function block ident for a tag element.
        /// </summary>
        /// <param name="instanceIdentState">The state of the call instance FB idents</param>
        ICallPartIdentFactory GetCallPartIdentFactory(Siemens.Welrator.PlcLanguages.BlockLogic.ICompileUnit compileUnit, IdentStates instanceIdentState);
    }
}
