using Siemens.Welrator.Safety.Interface.FOM.Storage;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData
{
    /// <summary>
    /// Holds a single block context group. The setter is public, so it can be replaced at any time.
    /// </summary>
    class GlobalAndCallTreeStorage : IGlobalAndCallTreeStorage
    {
        public IBlockContextGroup BlockContextGroup { get; set; }
    }
}
