/*
 * Declares a part backed by an IInstruction with its own UId, an optional data block and a
 * reference id. The part can expand its parameters to pins, check its polymorphic interface, build
 * a block interface ident and update implementation details of the instruction.
 */
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface
{
    internal interface IFLDInstructionPart : IFLDPart
    {
        IInstruction GenericInterface { get; set; }
        int GenericInterfaceUId { get; }
        IFLDReference DataBlock { get; set; }
        LREFState Kind { get; set; }
        /// <summary>
        /// EN and ENO are nullable, so each has a third state beside true and false.
        /// </summary>
        bool? ENO { get; set; }
        bool? EN { get; set; }
        int RefId { get; set; }
        ILibraryParameterInfo[] GetLibraryParameterInfosAfterExpand();

        void CheckPolymorphicInterface();

        /// <summary>
        /// Gives back seven results through out parameters: parallel lists of names and types,
        /// cardinality names and values, and a compiler type string.
        /// </summary>
        void GetTemplateParameterLists(out System.Collections.Generic.IList<string> paramNameP,
                                       out System.Collections.Generic.IList<Lang.Types.DOLExternal.TypeSystem.ISplSwType> paramTypeP,
                                       out System.Collections.Generic.IList<string> operationNameP,
                                       out System.Collections.Generic.IList<string> operationTypeP,
                                       out System.Collections.Generic.IList<string> cardinalityName,
                                       out System.Collections.Generic.IList<int> cardinalityValue,
                                       out string typeOfCompiler);
        TypeOfCodeGeneration GetTypeOfCodeGeneration();
        void SequenceOrCall();
        void ExpandParametersToPins();

        IBlockInterfaceInfo CreateBlockInterfaceIdent();

        int GetCardinalityForUnexpandedParamName(string unexpandedParamName);
        void UpdateImplementationDetailsOfIInstruction();
    }
}
