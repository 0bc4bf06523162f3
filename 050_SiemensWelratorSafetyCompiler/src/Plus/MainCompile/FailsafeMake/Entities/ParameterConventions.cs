/*
 * Decides the data type of a parameter: when the parameter is backed by an interface member, the
 * type is rebuilt from that member's type data, otherwise the caller's base type is returned
 * unchanged. For array members the operand type is kept and each dimension's lower and upper bound
 * is copied, in order, into a new bounds array.
 */
using System;
using System.Linq;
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
using Siemens.Welrator.Lang.Types;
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
using Siemens.Welrator.Safety.Compiler.Interfaces.Messages;
using Siemens.Welrator.Lang.IdentManager;
using Siemens.Welrator.Lang.IdentManager.Interfaces;
using Siemens.Welrator.Safety.Compiler.Plus.PLLanguages.CompileInterface;
using Siemens.Welrator.Lang.BlockInterface.Interfaces;
using Siemens.Welrator.Lang.Common;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities
{
    /// <summary>
    /// Holds no state, so one instance can serve every caller.
    /// </summary>
    internal class ParameterConventions : IParameterConventions
    {
        /// <summary>
        /// <see cref="IParameterConventions.MapDatatype"/>.
        /// </summary>
        public DataType MapDatatype(DataType baseDataType, IParameterInfo parameterInfo)
        {
            // Only parameterInfo is checked; baseDataType is passed through untouched when there
            // is no interface member.
            if (parameterInfo == null)
            {
                throw new ArgumentNullException("parameterInfo");
            }

            if (parameterInfo.HasInterfaceMember)
            {
                // For example, a member declared with dimensions 0..7 and 1..3 yields a DataType
                // with the member's operand type and the bounds (0, 7) and (1, 3), in that order;
                // ToArray evaluates the bounds at the moment the type is built.
                if (parameterInfo.InterfaceMember.TypeData.IsArray)
                {
                    return new DataType(parameterInfo.InterfaceMember.TypeData.OperandType, parameterInfo.InterfaceMember.TypeData.ArrayDimensions.Select(t => new ArrayBounds(t.LowerBound, t.UpperBound)).ToArray());
                }

                // A non-array member yields a plain operand type, and the base type is ignored
                // even if it differs.
                return new DataType(parameterInfo.InterfaceMember.TypeData.OperandType);
            }

            // Purely virtual parameters keep the type they were given.
            return baseDataType;
        }
    }
}
