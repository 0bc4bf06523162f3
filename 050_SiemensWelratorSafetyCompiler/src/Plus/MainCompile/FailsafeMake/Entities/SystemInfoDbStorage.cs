/*
 * Keeps compile-interface members paired with folders in a dictionary. Callers fill it through
 * Add, read it back through Values and empty it with Clear.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities
{
    class SystemInfoDbStorage : ISystemInfoDbStorage
    {
        private readonly IDictionary<ICompileInterfaceMember, IFolder> m_Values;

        public SystemInfoDbStorage()
        {
            m_Values = new Dictionary<ICompileInterfaceMember, IFolder>();
        }

        void ISystemInfoDbStorage.Add(ICompileInterfaceMember member, IFolder folder)
        {
            // Dictionary.Add throws on a duplicate key, so each member maps to only one folder
            // until Clear runs.
            m_Values.Add(member, folder);
        }

        IEnumerable<KeyValuePair<ICompileInterfaceMember, IFolder>> ISystemInfoDbStorage.Values
        {
            get { return m_Values; }
        }

        public void Clear()
        {
            m_Values.Clear();
        }
    }
}
