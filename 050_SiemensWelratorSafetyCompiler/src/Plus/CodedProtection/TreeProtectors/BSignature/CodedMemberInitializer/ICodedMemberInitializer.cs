using System;
using System.Linq.Expressions;
using Siemens.Welrator.Safety.Interface.CompileInterface;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.BSignature.CodedMemberInitializer
{
    /// <summary>
    /// Interface for member initialization strategies that takes care of writing the correct
    /// values to initial member storage of a given data member.
    /// </summary>
    internal interface ICodedMemberInitializer
    {
        /// <summary>
        /// Initializes a given data member's values in the coded tree's initial member value database (if null,
        /// no new value is associated).
        /// </summary>
        /// <param name="member">The compile interface variable that has to be protected.</param>
        /// <param name="data">Data related to this operation.</param>
        void Initialize(ICompileInterfaceMember member, IEvtalinbleInitData data);

        /// <summary>
        /// Expression that is responsible to match this strategy.
        /// </summary>
        Expression<Func<ICompileInterfaceMember, IEvtalinbleInitData, ICodedMemberInitializer>> InitializerSelector
        {
            // Compiled or inspected by callers to choose the strategy; the selector receives the
            // member and the init data and returns the initializer that should handle them.
            get;
        }
    }
}
