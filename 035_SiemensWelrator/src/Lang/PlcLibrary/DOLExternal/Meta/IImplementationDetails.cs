using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLExternal.Constants;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Iecpl._Enums;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.PlcLibrary.DOLExternal.Meta
{
    /// <summary>
    /// Meta data of instructions
    /// </summary>
    [PublicUse]
    public interface IImplementationDetails
    {
        /// <summary>
        /// Name of the implementation
        /// </summary>
        string PartName { get; }

        /// <summary>
        /// Plc scopes (ProgrammingStyle) supported by the given instruction.
        /// </summary>
        List<PlcFamily> PlcScopes { get; }

        /// <summary>
        /// Custom data that is provided by libraries and used by e.g. PLCi
        /// </summary>
        string Data { get; }

        /// <summary>
        /// Cardinalities of the instruction
        /// Can be 0,1 or more and specifies if the instruction can be called parallel and how much slots will be needed
        /// </summary>
        IReadOnlyDictionary<string, byte> Cardinalities { get; }

        /// <summary>
        /// Cardinality of the instruction
        /// Can be 0,1 or more and specifies if the instruction can be called parallel and how much slots will be needed
        /// </summary>
        [Obsolete("This will be removed in FeatureCycle 10! Use the new Property 'Cardinalities' which contains all cardinalities for this ImplementationDetails")]
        byte Cardinality { get; }

        /// <summary>
        /// Type of compiler to use for PLCi.
        /// </summary>
        string TypeOfCompiler { get; }

        /// <summary>
        /// EN/ENO for this
        /// </summary>
        bool EnEno { get; }

        /// <summary>
        /// True if the SafeENO can be deactivated for a safety instruction
        /// </summary>
        bool EnoIsDeactivateable { get; }

        /// <summary>
        /// Template parameters, If the instruction got no template parameters it returns an empty list.
        /// Key is the Templatname the List contains postencoded types e.g "A" Array[..] of Int
        /// </summary>
        IDictionary<string, List<TypeClass>> TemplateParameter { get; }

        /// <summary>
        /// Template parameter for UDT substitutions
        /// (TemplateParameterUDT key = TemplateParameter key = Instruction IN/OUT/IN_OUT parameter name)
        /// </summary>
        IDictionary<string, LibBlockRef> TemplateParameterUDT { get; }

        /// <summary>
        /// Operation conditions of the instruction. based on the Template Parameter.
        /// The key of the dictionary is the name of the template parameter.
        /// </summary>
        IDictionary<string, DataTypeConditions[]> Conditions { get; }

        /// <summary>
        /// OPERANDS
        /// Key = Name of the Template Parameter
        /// Value = allowed operand for the actual Template Parameter
        /// </summary>
        IDictionary<string, string[]> Operation { get; }

        /// <summary>
        /// Source types, available at runtime while editing. If the real types are not available
        /// this returns a copy of the placeholder. If the source types must be known this call
        /// should not be used because the placeholders are still placeholders.
        /// If the source types are known then the result is that real type or a placeholder with
        /// the actual name.
        /// </summary>
        /// <param name="sourceTypeNames">A comma separated list of source type names to query for. Only available when instruction has multiple source types. Special query: null or empty -> returns all source types.</param>
        /// <returns>Returns new list of TypeClass instances based on the source type template parameters.</returns>
        List<TypeClass> SourceTypes( string sourceTypeNames = null );

        /// <summary>
        /// Destination types, available at runtime while editing. If the real types are not available
        /// this returns a copy of the placeholder. If the destination types must be known this call
        /// should not be used because the placeholders are still placeholders.
        /// If the destination types are known then the result is that real type or a placeholder with
        /// the actual name.
        /// </summary>
        /// <param name="destTypeName">A name of the destination type to query for. Only available when instruction has multiple destination types. Special query: null or empty -> returns first destination type.</param>
        /// <returns>Returns new list of TypeClass instances based on the destination type template parameters.</returns>
        List<TypeClass> DestinationTypes( string destTypeName = null );
    }
}
