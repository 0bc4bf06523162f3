using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Compiler;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface
{
    /// <summary>
    /// The typed attributes and template dictionaries of one part, keyed by template name.
    /// </summary>
    internal interface IFLDPartAttributes
    {

        /// <summary>
        /// HasOperations, HasTypes and HasCardinalities tell whether the matching template set is
        /// present; use them before reading a single template value.
        /// </summary>
        Boolean HasOperations
        {
            get;
        }

        Boolean HasTypes
        {
            get;
        }
        Boolean HasCardinalities
        {
            get;
        }
        TypeClass SrcType
        {
            get;
            set;
        }

        TypeClass DestType
        {
            get;
            set;
        }


        int NumberOfTypes
        {
            get;
        }

        int NumberOfCardinalities
        {
            get;
        }


        int NumberOfOperations
        {
            get;
        }

        bool SupportsEquation
        {
            get;
        }

        String Equation
        {
            get;
            set;
        }

        Boolean EquationValid
        {
            get;
            set;
        }

        bool DisableENO
        {
            get;
            set;
        }
        /// <summary>
        /// All informations will be associated with DB which is getting called.
        /// </summary>
        IBlockInterfaceInfo BlockIF
        {
            get;
            set;
        }
        Condition Relation
        {
            get;
            set;
        }
        /// <summary>
        /// The value returned by GetTemplateValue comes from this dictionary.
        /// </summary>
        IDictionary<String, String> PinOperatorDict
        {
            get;
        }
        IDictionary<String, String> CardinalityTemplateDict
        {
            get;
        }
        /// <summary>
        /// Settable, so a caller can replace all template kinds at once instead of changing single
        /// entries.
        /// </summary>
        IDictionary<TemplateType, IDictionary<string, string>> TemplateKindNameValue
        {
            get;
            set;
        }

        IDictionary<String, String> OperationTemplateValues
        {
            get;
        }


        IDictionary<String, String> TypeTemplateDict
        {
            get;
        }
        /// <summary>
        /// EN and ENO are nullable, so null stands for a third state besides true and false.
        /// </summary>
        Nullable<bool> EN
        {
            get;
            set;
        }

        Nullable<bool> ENO
        {
            get;
            set;
        }
        IInstruction GenericInterface
        {
            get;
            set;
        }
        String CompilerType
        {
            get;
            set;
        }
        LREFState Kind
        {
            get;
            set;
        }


        /// <summary>
        /// Null while no temporary cross-reference location is set for the generic interface.
        /// </summary>
        Nullable<CrossRefLocation> GenericInterfaceTempXRefLocation
        {
            get;
            set;
        }


        /// <summary>
        /// Returns false when no single cardinality is set, and card must then not be used.
        /// </summary>
        Boolean TryGetSingleCard(out Int32 card);

        /// <summary>
        /// Returns false when the cardinality could not be set.
        /// </summary>
        Boolean TrySetSingleCard(Int32 card);


        /// <summary>
        /// Removes all cardinality values.
        /// </summary>
        void ClearCardinalities();

        /// <summary>
        /// On parts where multiple output pins are available this method is used in 
        /// compilers to get IFLDPartConnectionInternalUId for COIL and cond.
        /// Especially important for instructions like DIV where we don't always have instruction set.
        /// </summary>
        IFLDPartConnectionInternalUId GetOutPinID(DOL.CompilerSettings.TargetType targetType, IFLDGate gate);
        /// <summary>
        ///  gets the template value "par". In gate library name of this template is "pinoperator".
        /// </summary>
        string GetTemplateValue(TemplateType ttype, string templateName);

        /// <summary>
        /// Stores the value under the given template kind and name; Remove deletes that entry
        /// again.
        /// </summary>
        void SetTemplateValue(TemplateType ttype, string templateName, string templateValue);

        void Remove(TemplateType type, string templateName);

        /// <summary>
        /// Uses the attributes of the given part to work out a type when auto mode is on.
        /// </summary>
        TypeClass CheckAutoMode(IFLDPart part);

        /// <summary>
        /// Get all template values from <ITemplateValuesForInstructionCompiler/> and add it to the generic interface.
        /// </summary>
        void AddTemplateValues(ITemplateValuesForInstructionCompiler templateValues);

        /// <summary>
        /// Returns the software type for a template name.
        /// </summary>
        /// <returns>ISplSwType for Typename.</returns>
        ISplSwType GetOperandSoftwareType(String templateName);

        /// <summary>
        /// Auto mode is tracked per template variable name; the AnyTemplateType variant asks
        /// whether any of them is on.
        /// </summary>
        bool IsAutoModeIsActivatedForTemplateType(string templateVariableName);
        bool IsAutoModeIsActivatedForAnyTemplateType();
        void SetAutoModeIsActiveForTemplateType(bool active, string templateVariableName);

        /// <summary>
        /// Get the type of the attribute CompilerType or get the default value, when CompilerType is empty.
        /// </summary>
        /// <returns>type of instruction</returns>
        string GetCompilerTypeOrDefault();
        /// <summary>
        /// returns all template variable names from specific template type
        /// </summary>
        /// <param name="type">type of templates</param>
        /// <returns>list of template variable names</returns>
        /// <remarks>This method is not symmetric with existing add methods.</remarks>
        IEnumerable<String> GetTemplateVariableNames(TemplateType type);

        /// <summary>
        /// Gets a list of data type conditions of a template with name <paramref name="templateName"/>.
        /// </summary>
        /// <param name="templateName">The template name.</param>
        /// <returns>The data type conditions.</returns>
        IList<DataTypeConditions> GetDataTypeConditions(string templateName);

        IList<String> GetTypeNamesList();

        IList<TypeClass> GetTypesList();

        /// <summary>
        /// Returns the cardinality stored under the given template name.
        /// </summary>
        int GetCardinality(string templateName);

        /// <summary>
        /// Returns the operand type of a pin, found by its XML name.
        /// </summary>
        TypeClass GetOperandTypeForPin(string pinXmlName);

        void AddType(String Name, ISplSwType ost);

        /// <summary>
        /// Checks if block interface information points to a function block with local instance.
        /// </summary>
        /// <param name="instance">Ident of the instance</param>
        /// <returns>True if block interface information points to a function block with local instance.</returns>
        bool BlockIfIsFbOrSFbWithLocalInstance(IIdent instance);

        /// <summary>
        /// Checks if block interface information points to a function block with global instance.
        /// </summary>
        /// <param name="instance">Ident of the instance</param>
        /// <returns>True if block interface information points to a function block with global instance.</returns>
        bool BlockIfIsFbOrSFbWithGlobalInstance(IIdent instance);

        /// <summary>
        /// Checks, if BlockIf.Block is an FB or an SFB.
        /// </summary>
        /// <returns>True, if BlockIF.Block is FB or SFB.</returns>
        bool BlockIfIsFbOrSFb();

        /// <summary>
        /// Checks, if BlockIf.Block is an FC or an SFC.
        /// </summary>
        /// <returns>True, if BlockIF.Block is FC or SFC.</returns>
        Boolean BlockIfIsFcOrSFc();
    }
}
