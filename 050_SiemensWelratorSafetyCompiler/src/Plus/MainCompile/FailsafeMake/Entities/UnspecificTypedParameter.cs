/*
 * Extends the name-only parameter with a data type, so it can be used where an IDataTypeParameter
 * is needed while still being created as an OtherParameter.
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
    /// Deriving from UnsepcificParameter keeps the IValue value type and the OtherParameter kind;
    /// only the data type is added.
    /// </summary>
    internal class UnspecificTypedParameter : UnsepcificParameter, IDataTypeParameter
    {
        public UnspecificTypedParameter(string name, DataType dataType)
            : base(name)
        {
            // The data type is stored as given without any check and cannot change later, since
            // the setter is private and only the constructor assigns it.
            DataType = dataType;
        }

        /// <summary>
        /// <see cref="IDataTypeParameter.DataType"/>.
        /// </summary>
        public DataType DataType { get; private set; }
    }
}
