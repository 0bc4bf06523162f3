using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Tools;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident
{
    /// <summary>
    /// Represents a reference to an interface parameter.
    /// </summary>
    [PublicUse]
    public interface IBlockParameterInfo
    {
        /// <summary>
        /// Gets the interface area which contains the parameter.
        /// </summary>
        /// <returns>The area (e.g.  Input, Output...).</returns>
        ParameterArea Area { get; }

        /// <summary>
        /// Gets the interface ids from top section up to this section and field
        /// The array is [5] ever.
        /// The topSection is stored at IdPath[0].
        /// Sections have at least an id.
        /// Fields have id and subId.
        /// E.g.    1,0 is a section e.g. static section.
        /// E.g.    1,0,2,0 is a field within the static section.
        /// E.g.    1,0,2,0,xxx is a structured field within the static section.
        ///
        /// struct E from FB8: (equal only for statics)
        /// 
        /// DataBlockObject    OperandScopeType_Static  1,0,32,0,0
        /// DataBlockAccess    OperandScopeType_Static  1,0,32,0 
        /// DataBlockObject    OperandScopeType_Static  1,0,0,21362
        /// DataBlockAccess    OperandScopeType_Static  1,0,0
        /// FunctionBlockObject OperandScopeType_Static 1,0 
        /// 
        /// DataBlockAccess    OperandScopeType_Static  9AND
        /// DataBlockObject    OperandScopeType_Static  9OR
        /// FunctionBlockObject OperandScopeType_Static 9
        /// DataBlockAccess    OperandScopeType_Static  9AND
        /// DataBlockObject    OperandScopeType_Static  9OR
        /// FunctionBlockObject OperandScopeType_Static 9
        /// 
        /// struct A from FB8:
        /// 
        /// DataBlockObject    OperandScopeType_Input   1,0,34,0,0 
        /// DataBlockAccess    OperandScopeType_Input   1,0,34,0
        /// FunctionBlockObject OperandScopeType_Input  1,0
        /// 
        /// DataBlockAccess             OperandScopeType_Input   9AND
        /// DataBlockObject             OperandScopeType_Input   9OR
        /// FunctionBlockObject          OperandScopeType_Input  9
        /// </summary>
        uint[] IdPath { get; }

        /// <summary>
        /// Gets section of the ident.
        /// </summary>
        /// <returns>The section (e.g. Static section).</returns>
        Section Section { get; }

        /// <summary>
        /// Gets the name of the block parameter.
        /// </summary>
        /// <returns>The name.</returns>
        string Name { get; }

        /// <summary>
        /// Gets the generic name of a variable (e.g. T X(y) ==> T).
        /// </summary>
        /// <returns>genericName - return empty string if no variable flag is set.</returns>
        string GenericName { get; }

        /// <summary>
        /// Gets the interface flags.
        /// </summary>
        /// <returns>The flags.</returns>
        InterfaceFlags InterfaceFlags { get; }

        /// <summary>
        /// Gets the default value, an empty string indicates none.
        /// </summary>
        string DefaultValue { get; }

        /// <summary>
        /// Gets a value indicating whether this parameter has a default value
        /// </summary>
        bool HasDefault { get;}

        /// <summary>
        /// Gets a value indicating whether parameter is required.
        /// </summary>
        bool IsRequired { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is connectable.
        /// </summary>
        bool IsConnectable { get; }

        /// <summary>
        /// Gets a value indicating whether the parameter is triggered by an edge.
        /// </summary>
        bool IsEdgeDriven { get; }

        /// <summary>
        /// Gets the type.
        /// </summary>
        /// <value>
        /// The type.
        /// </value>
        ISplSwType Type { get; }

        /// <summary>
        /// Gets if the variable is visible in interface editor.
        /// </summary>
        /// <value>
        /// True if it is visible in interface editor/false if variable is hidden.
        /// </value>
        bool IsVisibleInEditor { get; }

        /// <summary>
        /// Gets the block interface member.
        /// </summary>
        /// <returns>The block interface member.</returns>
        PlcLanguages.Public.BlockInterface.IMember GetMember();

        /// <summary>
        /// Gets the owning block.
        /// </summary>
        /// <returns>An block object.</returns>
        ICoreObject GetOwningBlock();
    }
}
