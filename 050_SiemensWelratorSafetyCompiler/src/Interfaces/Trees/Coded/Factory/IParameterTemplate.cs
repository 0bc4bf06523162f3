using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded.Factory
{
    /// <summary>
    /// Provides information on what if and what parameter fits for a kind of dedicated <see cref="DataType"/>.<br />
    /// This information is later used to build a <see cref="IInstructionParameter"/> with <see cref="IInstructionParameterFactory"/> by a selected <see cref="IParameterConventions"/>.
    /// </summary>
    /// <typeparam name="TParameter">The resulting type of a given parameter.</typeparam>
    internal interface IParameterTemplate<out TParameter> 
        where TParameter : class, IInstructionParameter
    {
        /// <summary>
        /// Gets the macro interface datamember name.
        /// </summary>
        /// <value>
        /// The name of the macro interface datamember.
        /// </value>
        string MacroInterfaceDatamemberName { get; }

        /// <summary>
        /// Builds the parameter.
        /// </summary>
        /// <param name="parameterInfo">The parameter information. Contains all informations to convert it into a <see cref="IInstructionParameter"/>.</param>
        TParameter BuildParameter(IParameterInfo parameterInfo);
    }
}
