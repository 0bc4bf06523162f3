namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Finds a method of a class block by its name among the class's own method blocks (the lookups that go up the
    /// base classes are the class name service's).
    /// </summary>
    internal sealed class MethodBlockSearchService : IMethodBlockSearchService
    {
        private readonly IClassBlock m_ClassBlock;

        public MethodBlockSearchService(IClassBlock classBlock)
        {
            m_ClassBlock = classBlock;
        }

        public bool TryFindMethodBlockByName(string name, out IMethodBlock methodBlock)
        {
            methodBlock = string.IsNullOrEmpty(name) ? null : m_ClassBlock.MethodBlocks[name];
            return methodBlock != null;
        }
    }
}
