using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;
using Siemens.Welrator.Safety.Interface.CompileInterface;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData
{
    /// <summary>
    /// Provides methods to create Helpers needed by global tree factory
    /// </summary>
    internal interface IGlobalTreeHelperFactory
    {
        /// <summary>
        /// Creates a new GctxMembers from compile interface members
        /// </summary>
        /// <param name="dbNumberMember">The db number member</param>
        /// <param name="baseBitOffsetMember">The base bit offset member</param>
        /// <returns>The new GctxMembers</returns>
        GctxMembers CreateGctxMember(ICompileInterfaceMember dbNumberMember, ICompileInterfaceMember baseBitOffsetMember);
    }
}
