using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded.Factory
{
    /// <summary>
    /// Provides a nice way for the <see cref="IInstructionParameterFactory"/> to map types between <see cref="DataType"/>s according to fail safe instructions on user FB level.<br /> 
    /// We need this conventions, because the IEC-Plus types in TIA are for compiler internal use only.<br />
    /// Every Data TypeNumbers >1000 are not externally registered instructions. Number >1000 are used for Argument in Compiler.Coded
    /// </summary>
    /// <example>
    ///	Examples: map a <see cref="DataType.AnalogQuality"/> to <see cref="DataType.Quality"/>.
    /// </example>
    internal interface IParameterConventions
    {
        /// <summary>
        /// Maps between <see cref="DataType"/>s.
        /// </summary>
        /// <param name="baseDataType">The data type to map from.</param>
        /// <param name="parameterInfo">The parameter information.</param>
        /// <returns>The mapped <see cref="DataType"/>.</returns>
        DataType MapDatatype(DataType baseDataType, IParameterInfo parameterInfo);
    }
}
