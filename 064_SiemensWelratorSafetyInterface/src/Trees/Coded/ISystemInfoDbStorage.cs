/*
 * Stores pairs of compile interface member and folder: Add records a pair, Values enumerates them
 * and Clear empties the store.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface.Trees.Coded
{
    interface ISystemInfoDbStorage
    {
        void Add(ICompileInterfaceMember member, IFolder folder);
        IEnumerable<KeyValuePair<ICompileInterfaceMember, IFolder>> Values { get; }

        void Clear();
    }
}
