/*
 * JokerGate is a gate that always reports the node it heads as an FLD syntax error. CheckNode
 * returns an ErrorMessage built with 12 and the node's gate type name. Family pin numbers are
 * mapped one-to-one, and every wire is classified as leading out of the part.
 */
using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.Lang.FLDiagram.DOL.ClassicGenerator;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.Extension;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;

using Siemens.Welrator.Lang.Toolbox.Tia.Model.Compiler;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates
{
    internal class JokerGate : Gate
    {
        #region Constructor
        ///<summary>
        ///Konstruktor.
        ///</summary>
        public JokerGate(IFLDFamily family, GateTypeInternal type)
            : base(family, type)
        {
        }
        #endregion

        public override int GetFamilyPinNumber(int sonNumber)
        {
            // Son numbers pass through unchanged, whereas IncGate shifts them by one.
            return sonNumber;
        }

        public override OrigFldContentPartsType GetOrigFldPartsType(IFLDWire w)
        {
            return OrigFldContentPartsType.Wire_outOfThePart;
        }

        /// <summary>
        /// Check FLDTree for errors in FLD syntax
        /// </summary>
        /// <param name="current"></param>
        /// <returns>ErrorMessage</returns>
        public override ErrorMessage CheckNode(IFLDNode current)
        {
            // The first argument is null, and the gate type's ToString text is the only message
            // argument. No other check is made on the node.
            ErrorMessage err = new ErrorMessage(null, 12, new string[] { current.GateType.ToString() });

            return err;
        }
    }
}
