using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.FLDiagram.DOL.GateFacade;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface
{
    /// <summary>
    /// A diagram element that holds its pin connections keyed by internal pin id and can generate
    /// code for itself.
    /// </summary>
    internal interface IFLDPart : IFLDNetElement, IGenerate, INetDebugInformationProvider
    {
        /// <summary>
        /// Used to define the source of pin instances on this part.
        /// Its value is the index of this part in FLDNet.Parts as well as in FLDNet.PartsIndependendFromPinNumber.
        /// It will never change for a specific part as long as the part is existing in Net.
        /// If the part is removed from Net and a new part (even if its of the same type)
        /// is added to the Net this value will change.
        /// </summary>
        Int32 PartIndexInNetPartsList { get; }


        /// <summary>
        /// Keyed by the internal pin id; for the same pin there is at most one connection.
        /// </summary>
        FLDiagram.DOL.TypedLists.IFLDDictionary<IFLDPartConnectionInternalUId, IFLDPartConnection> Connections
        {
            get;
        }

        bool Single { get; set; }

        bool NegatedPowerlineContact { get; set; }

        ILabel FupLabel { get; set; }

        /// <summary>
        /// Access information about the  instruction without using DOL-ID of the compile unit
        /// </summary>
        IPartGateFacade GateFacade
        {
            get;
        }


        IFLDPartAccessHelper AccessHelper
        {
            get;
        }

        bool DisableENO
        {
            get;
            set;
        }

        String GateName
        {
            get;
        }

        int CommentId { get; set; }

        /// <summary>
        /// Provides methods to simplify modifications of the part.
        /// </summary>
        IFLDPartBuilderHelper PartBuilder
        {
            get;
        }

        /// <summary>
        /// AsCallPart, AsInstructionPart and AsCalcPart give typed views of the part; test the
        /// matching flag such as IsCall before relying on one.
        /// </summary>
        IFLDCallPart AsCallPart
        {
            get;
        }
        IFLDInstructionPart AsInstructionPart
        {
            get;
        }
        IFLDCalcPart AsCalcPart
        {
            get;
        }


        TypeClass SrcType
        {
            get;
        }


        TypeClass DestType
        {
            get;
        }


        int NumberOfTypes
        {
            get;
        }

        /// <summary>
        ///Instrodition NF handling 
        /// </summary>
        INativeIdent NFGeneratedByContact { get; set; }

        /// <summary>
        ///Instrodition NF handling 
        /// </summary>
        Boolean FirstLogicInGenerated { get; set; }

        IFLDGate Gate
        {
            get;
            set;
        }
        IFLDPartAttributes PartAttributes
        {
            get;
            set;
        }
        Boolean IsCall
        {
            get;
        }
        Boolean IsLREFCall
        {
            get;
        }
        IFLDPartClientData ClientData
        {
            get;
        }
        IList<IExternalPinInstance> FldPins
        {
            get;
        }
        /// <summary>
        /// Looks pins up by their XML name; FldPins holds the same pins as an ordered list.
        /// </summary>
        IDictionary<String, IExternalPinInstance> PinInstancesByXmlName
        {
            get;
        }

        Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.IPartSerializationHelper Serialization
        {
            get;
        }
        /// <summary>
        /// Marks the pin given by pid as negated.
        /// </summary>
        void SetNegated(IFLDPartConnectionInternalUId pid);

        /// <summary>
        /// Reset part
        /// </summary>
        void Clear();

        /// <summary>
        ///   Überprüft einen Wire ob dieser bereits compiliert wurde
        /// </summary>
        /// <param name="w">zu untersuchender Wire</param>
        /// <returns>true: compiliert, false: nicht comiliert</returns>
        bool AlreadyCompiled(IFLDWire w);

        /// <summary>
        /// Returns the connection associated to the FIRST pin with a given type
        /// </summary>
        IFLDPartConnection FirstConnection(TypeClass type);
        /// <summary>
        /// Reads one cardinality template value by template name; TryGetSingleCard reads a single
        /// cardinality instead.
        /// </summary>
        int GetCardinalityTemplateValue(string templateName);
        string GetOperationTemplateValueString(String templateName);
        string GetTypeTemplateValueString(string templateName);
        /// <summary>
        /// Returns the software type for a template name.
        /// </summary>
        /// <param name="templateName">Name of a type template.</param>
        /// <returns>ISplSwType for Typename.</returns>
        ISplSwType GetTypeTemplateValue(string templateName);

        /// <summary>
        /// Returns false when the part has no single cardinality, and card must then not be used.
        /// </summary>
        Boolean TryGetSingleCard(out Int32 card);
        int NumberOfSons();

        void GetFldReferenceFromNode(IFLDNode node);

        /// <summary>
        /// The con argument is passed by ref, so the call may replace the caller's connection.
        /// </summary>
        int HandleOutputPin(int pinNumber, ref IFLDPartConnection con, IFLDPartConnection lineOutConOfPart);
        /// <summary>
        /// Returns the connection associated to a pin. If the connection is not found 
        /// a new connection will be created using a given id or key.
        /// </summary>
        /// <param name="pinIDObj">On a part with multiple pin instances the xml(!)-id (_NET_123) of the pin and on a part with only one pin instance
        /// the template variable name (e.g. COIL, A, IN1....) of the wire connection are used as ids.</param>
        IFLDPartConnection SetConnection(IFLDPartConnectionInternalUId pinIDObj, IFLDWire wire);

        /// <summary>
        /// Returns the connection associated to a pin. If the connection is not found a new connection will be created using a given id or key.
        /// This function is used for copy/paste operations where the id of a wire is known an will be preserved
        /// since it is needed as a reference in many other places.
        /// </summary>
        /// <param name="pid">On a part with multiple pin instances the xml(!)-id (_NET_123) of the pin and on a part with only one pin instance 
        /// the template variable name (e.g. COIL, A, IN1....) of the wire connection are used as ids.</param>
        IFLDPartConnection SetConnection(IFLDPartConnectionInternalUId pid, IFLDWire wire, Boolean bCheckForExistingConnection);

        /// <summary>
        /// Returns the connection associated to the LAST pin with a given type
        /// </summary>
        IFLDPartConnection LastConnection(TypeClass type);

        void SaveAttributesInNode(IFLDNode node);

        void StorePinConversion(string ctype, IFLDPartConnection con);

        /// <summary>
        /// Expands the variable-count pins of the part.
        /// </summary>
        Boolean Expand();

        /// <summary>
        /// ZeroBased and OneBased give the numbering base for pin instances created during
        /// expansion; mixing the two shifts every pin number by one.
        /// </summary>
        IFLDPartConnection ExpandZeroOrManyZeroBased(IFLDPartConnection c, IFLDPinInstance pin);

        bool HasVariableIndexOperand();

        IFLDPartConnection ExpandZeroOrManyOneBased(IFLDPartConnection c, IFLDPinInstance p);
    }
}
