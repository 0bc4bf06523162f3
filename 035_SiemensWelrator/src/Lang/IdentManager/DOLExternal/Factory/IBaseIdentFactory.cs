using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Tools;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory
{
    /// <summary>
    /// This is the base factory for idents. It creates temporary idents: a block interface info
    /// built from parameter and operation name and type lists, a global data-block access given by
    /// number, bit offset, width and parameter area, and a built-in instruction given by name.
    /// IIdentFactory extends this interface, so every member added here must also be provided by
    /// each IIdentFactory implementation.
    /// </summary>
    [Siemens.Welrator.Lang.Infrastructure.ComponentContracts.PublicUse()]
    public interface IBaseIdentFactory
    {
        /// <summary>
        /// Creates a temporary block interface info ident for the given instruction based on the parameter names and types.
        /// </summary>
        /// <param name="instruction">The instruction where the block interface info should be set.</param>
        /// <param name="paramName">List of names of the in, out and inout parameter names.</param>
        /// <param name="paramType">List of types of the in, out and inout parameter names as ISplSwType </param>
        /// <param name="operationName">List of names of the operation pins.</param>
        /// <param name="operationType">List of types of the operation pins.</param>
        /// <param name="typeOfCompiler">Type the compiler.</param>
        /// <returns>The created block interface info ident.</returns>
        [UseCase(UseCaseName = "CreateTempBlockInterfaceInfoIdent_ForInstructionReference", UseCaseDescription = "As a client I want to create a temporary reference of a block interface for the given instruction reference.", Requirement = "CreateBlockInterfaceReference", RequirementDescription = "Create a block interface reference. ")]
        IBlockInterfaceInfo CreateBlockInterfaceInfo(IInstruction instruction, List<string> paramName, List<ISplSwType> paramType, IList<string> operationName, IList<string> operationType, string typeOfCompiler);

        /// <summary>
        /// Creates a temporary global access ident of a data block of the given data block number.
        /// </summary>        
        /// <param name="dbNumber">The reference id of the data block of the storage.</param>
        /// <param name="absOffset">The absolute offset of the memory access within the data block in bit. One single bit offset is valid.</param>
        /// <param name="width">The width of the memory access.</param>        
        /// <param name="paramArea">The parameter area.</param>               
        /// <returns>The created temporary direct access ident.</returns>
        [UseCase(UseCaseName = "CreateTempReference_OfGlobalAccessOfDataBlock_WithDBNumber", UseCaseDescription = "As a client I want to create a temporary reference of a global access of a DataBlock(DB) \nusing the DB number.", Requirement = "CreateReference_OfGlobalAccessOfDataBlockReference", RequirementDescription = "Create a reference of a global of a DataBlock (DB).")]
        IGlobalAccess CreateGlobalAccess(int dbNumber, uint absOffset, OperandWidth width, ParameterArea paramArea);

        /// <summary>
        /// Creates a temporary ident used as reference to an instruction e.g. an LAD Operation
        /// </summary>
        /// <param name="instructionString">Name of the instruction</param>
        /// <returns>The created instruction reference ident.</returns>
        IInstruction CreateTempBuiltInInstruction(string instructionString);
    }
}
