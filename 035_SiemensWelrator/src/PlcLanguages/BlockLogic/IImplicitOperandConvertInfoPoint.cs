using Siemens.Automation.ObjectFrame.Conversion;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Interface used to transfer a block interface switch info between STL and WPL. (see bug OS2-43777)
    /// </summary>
    [PublicUse]
    public interface IImplicitOperandConvertInfoPoint
    {
        /// <summary>
        /// The UID of the TCS Point the pointer switch is attached to
        /// Used to identify the pointer switch, alongside SnippetName
        /// </summary>
        int UIdOfTCSPoint { get; set; }

        /// <summary>
        /// The ident for the declaration the pointer switch points to
        /// Used to repoint to the correct declaration after the ident has been recalculated
        /// </summary>
        IIdent PointerDestinationIdent { get; set; }
        
        /// <summary>
        /// The size of the type (in bit) before the conversion took place
        /// </summary>
        int PointerDestinationBitSize { get; set; }
        
        /// <summary>
        /// The type class of the operand prior to conversion (e.g. Remanent/Temporaray/Strings/...)
        /// </summary>
        TypeClass PointerDestinationOperandType { get; set; }
    }
}
