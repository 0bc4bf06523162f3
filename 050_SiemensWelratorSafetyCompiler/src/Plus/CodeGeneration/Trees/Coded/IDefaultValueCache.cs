using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Trees.Coded
{
    /// <summary>
    /// Provides access to default initial start values.
    /// </summary>
    /// <typeparam name="T">The type of the return value.</typeparam>
    internal interface IDefaultValueCache<T>
    {
        /// <summary>
        /// Returns the default value of the given <paramref name="fdataMember"/>.
        /// </summary>
        /// <param name="fdataMember">The data member.</param>
        /// <returns>The default value.</returns>
        T GetDefaultValue(IFDataMember fdataMember);
    }
}
