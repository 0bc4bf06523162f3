using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.BSignature.DataMemberInitialization
{
    /// <summary>
    /// Each calculator handles one value database type, named by ResponsibleType.
    /// </summary>
    interface IPlainToCodedValueCalculator
    {
        ValueDatabaseType ResponsibleType { get; }
        /// <summary>
        /// Translates the plain value to the coded value.
        /// </summary>
        long Calculate(ICompileInterfaceMember dataMember, IBlockEvtalinble evtalinble, long value);
    }
}
