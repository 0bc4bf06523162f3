/*
 * Gives an instruction parameter that has only a name, takes IValue values and is always created
 * as OtherParameter.
 */
using Siemens.Welrator.Safety.Compiler.Interfaces.Common;
using Siemens.Welrator.Safety.Compiler.Interfaces.GSD;
using Siemens.Welrator.Safety.Compiler.Interfaces.Entities;
using Siemens.Welrator.Safety.Compiler.Interfaces;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded.Factory;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Compiler;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Toolchain;
using Siemens.Welrator.Safety.Interface.Trees;
using Siemens.Welrator.Safety.Common;
using Siemens.Welrator.Lang.Platform.Interfaces;
using Siemens.Welrator.Lang.Platform.Interfaces.Factories;
using Siemens.Welrator.Lang.DpTypes;
using Siemens.Welrator.Safety.Model.FOM;
using Siemens.Welrator.Safety.Model.Common;
using Siemens.Welrator.Safety.Model.Enumerations;
using Siemens.Welrator.Safety.Model.CompileInterface;
using Siemens.Welrator.Safety.Model.Trees;
using Siemens.Welrator.Safety.Compiler.Interfaces.Messages;
using Siemens.Welrator.Lang.Types;
using Siemens.Welrator.Safety.Compiler.Interfaces.Toolchain;
using Siemens.Welrator.Lang.Common.Interfaces;
using Siemens.Welrator.Safety.Compiler.Interfaces.Services;
using Siemens.Welrator.Safety.Common.Services;
using Siemens.Welrator.Safety.Compiler.Interfaces.Services.TypeCheck;
using Siemens.Welrator.Safety.Compiler.Interfaces.Services.TypeCheck.Container;
using Siemens.Welrator.Safety.Compiler.Interfaces.Services.TypeCheck.Container.Adapters;
using Siemens.Welrator.Safety.Compiler.Interfaces.Services.TypeCheck.Member;
using Siemens.Welrator.Safety.Compiler.Interfaces.Services.TypeCheck.Member.Adapters;
using Siemens.Welrator.Safety.Compiler.Interfaces.Services.TypeCheck.Rendering;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Interfaces.Instructions;
using Siemens.Welrator.Safety.Compiler.Interfaces.ErrorHandling;
using Siemens.Welrator.Lang.IdentManager;
using Siemens.Welrator.Lang.IdentManager.Interfaces;
using Siemens.Welrator.Lang.BlockInterface.Interfaces;
using Siemens.Welrator.Lang.Common;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities
{
    /// <summary>
    /// Adds no members of its own; all behaviour comes from InstructionParameterBase with IValue as
    /// the value type, and UnspecificTypedParameter builds on it to add a data type.
    /// </summary>
    internal class UnsepcificParameter : InstructionParameterBase<IValue>
    {
        /// <summary>
        /// The parameter kind is fixed to OtherParameter, so every instance, including those of
        /// derived classes, is created with that kind; the name goes to the base without a check
        /// here.
        /// </summary>
        public UnsepcificParameter(string name)
            : base(name, InstructionParameterType.OtherParameter)
        {
        }
    }
}
