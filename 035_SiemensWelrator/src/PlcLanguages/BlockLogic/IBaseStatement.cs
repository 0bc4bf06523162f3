using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.STLCallInfo;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// A statement of a compile unit, in any of the languages.
    /// </summary>
    public interface IBaseStatement
    {
        IReference[] Operands { get; set; }

        int UId { get; set; }

        ICallInfo CallInfo { get; set; }

        Condition StatementCondition { get; set; }

        /// <summary>
        /// Sets a new reference with the given uid and ident for the given operand number.
        /// </summary>
        bool SetOperand(int operandNumber, int uid, IIdent ident);

        /// <summary>Writes the statement as XML.</summary>
        bool GetXml(System.Xml.XmlWriter writer);
    }
}
