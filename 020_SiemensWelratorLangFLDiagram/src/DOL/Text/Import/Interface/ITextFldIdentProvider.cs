using Siemens.Welrator.Lang.FLDiagram.DOL.Text.Ident.Interface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Text.Import.Interface
{
    /// <summary>
    /// Hands out ident factories bound to one compile unit; the call part factory also takes the
    /// state given to instance idents.
    /// </summary>
    internal interface ITextFldIdentProvider
    {
        /// <summary>
        /// Gets the text FLD ident factory.
        /// </summary>
        /// <param name="compileUnit">The compile unit.</param>
        /// <returns><see cref="ITextFldIdentFactory" /> instance</returns>
        ITextFldIdentFactory GetTextFldIdentFactory(ICompileUnit compileUnit);

        /// <summary>
        /// Gets the call part ident factory.
        /// </summary>
        /// <param name="compileUnit">The compile unit.</param>
        /// <param name="instanceIdentState">the instance (Instruction, FB, SFB) part state: OPEN or ASSIGNED</param>
        /// <returns><see cref="ICallPartIdentFactory" /> instance</returns>
        ICallPartIdentFactory GetCallPartIdentFactory(ICompileUnit compileUnit, IdentStates instanceIdentState);
    }
}
