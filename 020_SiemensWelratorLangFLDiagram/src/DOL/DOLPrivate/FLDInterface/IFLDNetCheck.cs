/*
 * Declares the checks over an FLD network, from whole-network Check and ConsistencyCheck to
 * per-pin type lookup and operand checks for call updates, plus error reporting; five of its seven
 * members return bool.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface
{
    internal interface IFLDNetCheck
    {
        bool Check();

        /// <summary>
        /// Gibt den Typ einer Verbindung zurück
        /// </summary>
        FLDiagram.DOL.Check.SyntaxCheck.PossiblePinTypes.IPossiblePinTypesResult GetPinType(FLDiagram.DOL.DOLPrivate.GateInterface.IFLDGate gate, IFLDPart part, IFLDPinInstance pin, IFLDPartConnectionInternalUId fldConnectionUId, int actualUid);


        bool CheckOperandForCallUpdate(IFLDReference r, IFLDPart part, IFLDPinInstance pin, IFLDPartConnectionInternalUId fldConnectionUId);

        /// <summary>
        /// err_args is a params array, so a call that lists no extra arguments receives an empty
        /// array.
        /// </summary>
        void GenerateError(int uid, PlcLanguages.BlockLogic.BlockLogicError blockLogicError, params object[] err_args);

        bool ConsistencyCheck();

        bool UpdateLiteralConstant();

        bool CheckAllXRefLocactions();
    }
}
