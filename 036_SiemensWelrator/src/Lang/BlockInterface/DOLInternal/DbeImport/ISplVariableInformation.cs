using System.Collections.Generic;
using Siemens.Welrator.Lang.Blocks.Importer.DOLInternal;

namespace Siemens.Welrator.Lang.BlockInterface.DOLInternal.DbeImport
{
    public interface ISplVariableInformation : IVariableInformation
    {
        bool IsHmiAccessible { get; }

        /// <summary>
        /// IsHmiAccessible is the only bool this interface adds. SetPoint, every CFC_ setting and
        /// both availability members arrive as strings, so a consumer has to interpret the text
        /// itself.
        /// </summary>
        string SetPoint { get; }

        string CFC_Visible { get; }

        string CFC_Configurable { get; }

        string CFC_EnableTagReadback { get; }

        string CFC_EnumerationTexts { get; }

        string CFC_ForTest { get; }

        string CFC_Interconnectable { get; }

        string CFC_EngineeringUnit { get; }

        string CFC_LowLimit { get; }

        string CFC_HighLimit { get; }

        string IsUDAsAvailable { get; }

        string IsHMIAttributesAvailable { get; }

        IList<ISplVariableInformation> StructureElements { get; }

        ICommentInfo CommentInfo { get; }

        IList<DocumentPragma> MemberPragmas { get; }
    }
}
