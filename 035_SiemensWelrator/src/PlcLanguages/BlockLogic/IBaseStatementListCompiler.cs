using System.Collections.Generic;
using System.Xml;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Compiles the statements of a compile unit (implemented by BaseStatementListCompiler).
    /// </summary>
    public interface IBaseStatementListCompiler
    {
        int StatementCount { get; }

        bool GetXml(XmlWriter writer);

        string GetXml();

        List<IBaseStatement> StatementArray { get; set; }

        bool Compile();

        byte[] MC7 { get; set; }

        void ClearMC7();
    }
}
