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

        /// <summary>The UId for a next statement of the list.</summary>
        int GetNextStatementUID();

        bool GetXml(XmlWriter writer);

        string GetXml();

        /// <summary>Reads the statements from the XML of a network; false when they could not be read.</summary>
        bool SetXml(string xmlNet);

        List<IBaseStatement> StatementArray { get; set; }

        bool Compile();

        byte[] MC7 { get; set; }

        void ClearMC7();

        /// <summary>The statement at the index of the list.</summary>
        IBaseStatement GetStatement(int index);

        /// <summary>The last statement of the list.</summary>
        IBaseStatement GetLastStatement();

        /// <summary>Removes every statement of the list.</summary>
        void ClearStatements();

        /// <summary>The local stack the compiled statements need at most.</summary>
        uint MaxLStack { get; }
    }
}
