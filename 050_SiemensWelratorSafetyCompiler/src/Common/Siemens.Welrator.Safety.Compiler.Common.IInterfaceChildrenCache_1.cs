/*
 * Returns the children of an interface member as a read-only collection, for any member type T.
 */
using Siemens.Welrator.Safety.Interface.FOM;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Compiler.Common
{
    internal interface IInterfaceChildrenCache<T> where T : IInterfaceMember
    {
        IReadOnlyCollection<T> GetChildren(T compileInterfaceMember);
    }
}
