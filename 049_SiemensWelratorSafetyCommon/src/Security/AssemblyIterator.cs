using System;

namespace Siemens.Welrator.Safety.Common.Security
{
    /// <summary>
    /// The signature check of the safety implementation assemblies (the loaders' AssembliesGlobal
    /// lists); all of them are required, so it is the interface part's check without optional files.
    /// </summary>
    public sealed class AssemblyIterator : IDisposable
    {
        private readonly Interface.Security.AssemblyIterator m_Iterator = new Interface.Security.AssemblyIterator();

        public bool IterateOverAssemblySet(string[] files)
        {
            return m_Iterator.IterateOverAssemblySet(files);
        }

        public void Dispose()
        {
            m_Iterator.Dispose();
        }
    }
}
