using System;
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
    /// Base for parameter sets in fail-safe mode.
    /// See <see cref="IParameterConventions"/>.
    /// </summary>
    /// <typeparam name="TParameter">
    /// The type of the parameter object being created.
    /// </typeparam>
    internal abstract class ParameterTemplateBase<TParameter> : IParameterTemplate<TParameter>
        where TParameter : class, IInstructionParameter
    {
        /// <summary>
        /// Child classes implement the actual parameter set creation here.
        /// </summary>
        protected abstract TParameter DoBuild(IParameterInfo parameterInfo, string realName);

        /// <summary>
        /// Set only in the constructor and never null afterwards, so the data type mapping can rely
        /// on it.
        /// </summary>
        private IParameterConventions ParameterConventions { get; set; }

        /// <summary>
        /// Creates an instance of the <see cref="ParameterTemplateBase{TParameter}"/> object.
        /// </summary>
        protected ParameterTemplateBase(IParameterConventions parameterConventions, string macroInterfaceDatamemberName)
        {
            // Both arguments are checked in order; a null conventions object is reported before an
            // empty member name.
            if (parameterConventions == null)
            {
                throw new ArgumentNullException("parameterConventions");
            }

            ParameterConventions = parameterConventions;

            if (string.IsNullOrEmpty(macroInterfaceDatamemberName))
            {
                // An empty name is rejected too, because BuildParameter matches templates by exact
                // name.
                throw new ArgumentNullException("macroInterfaceDatamemberName");
            }

            MacroInterfaceDatamemberName = macroInterfaceDatamemberName;
        }

        /// <summary>
        /// <see cref="IParameterTemplate{TParameter}.MacroInterfaceDatamemberName"/>.
        /// </summary>
        public string MacroInterfaceDatamemberName { get; private set; }

        /// <summary>
        /// <see cref="IParameterTemplate{TParameter}.BuildParameter"/>.
        /// </summary>
        public TParameter BuildParameter(IParameterInfo parameterInfo)
        {
            if (parameterInfo == null)
            {
                throw new ArgumentNullException("parameterInfo");
            }

            // Each template builds exactly one parameter, and names are compared by ordinal and
            // case-sensitive string equality.
            if (parameterInfo.VirtualName != MacroInterfaceDatamemberName)
            {
                throw new InvalidOperationException("This template '" + MacroInterfaceDatamemberName + "' is not for creating parameter '" + parameterInfo.VirtualName + "'.");
            }

            // DoBuild receives the real name, which for a backed parameter is the member's name,
            // not the virtual name that was matched.
            return DoBuild(parameterInfo, parameterInfo.RealName);
        }

        /// <summary>
        /// Returns a <see cref="DataType"/> based on <paramref name="baseDataType"/> and possibly the actual <paramref name="parameterInfo"/>.
        /// 
        /// Default Implementation:
        /// parameters need to have the correct parameter types given in
        /// baseDataType. As for failsafe the parameter conventions are always
        /// the same this method allows to enfore the value of the base
        /// datatype and therefore save the value in the baseDataType argument.
        /// </summary>
        protected DataType GetConventionDataType(DataType baseDataType, IParameterInfo parameterInfo)
        {
            // Delegated so that every template maps data types by the same conventions object.
            return ParameterConventions.MapDatatype(baseDataType, parameterInfo);
        }
    }
}
