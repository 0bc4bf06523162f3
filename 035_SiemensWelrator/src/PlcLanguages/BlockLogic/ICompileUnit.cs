using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.Utilities;
using ProgrammingLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// One compile unit (network) of a code block: its language, statements, title and comment. It provides the
    /// language services of its language (its data bags are managed as those of a language service provider) and
    /// keeps the comments of its elements.
    /// </summary>
    public interface ICompileUnit : Siemens.Welrator.PlcLanguages.PLInterface.ILanguageServiceProvider, IElementCommentDictionary
    {
        IUnitCompiler GetUnitCompiler();

        IUnitCompiler TryGetUnitCompiler();

        IBlock Parent { get; }

        int RefID { get; }

        ProgrammingLanguage ProgrammingLanguage { get; set; }

        ICoreObject CoreObject { get; }

        IDebugUnitInformation DebugUnitInformation { get; }

        bool IsEmpty { get; }

        string Xml { get; set; }

        XmlDocument XmlDocument { get; set; }

        string ProgrammingContext { get; set; }

        string Title { get; }

        IAwlStatementCompiler GetAwlCompiler();

        IDebugUnitInformation GetDebugUnitInformation(bool create);

        IPlusStatementCompiler GetPlusCompiler();

        IDictionary<CultureInfo, string> TitleDictionary { get; set; }

        byte[] Compilation { get; }

        XmlReader XmlReader { get; }

        IDictionary<CultureInfo, string> CommentDictionary { get; set; }

        void SetTitle(string title);

        void SetTitle(CultureInfo culture, string title);

        string GetTitle(CultureInfo culture);

        void SetComment(string comment);

        void SetComment(CultureInfo culture, string comment);

        void Dispose();

        Siemens.Automation.DomainModel.Mnemonic Mnemonic { get; }

        bool GetAdditionalData(out string additionalData);

        bool GetAdditionalData(string elementNode, out string elementContent);

        bool GetAdditionalData(string elementNode, out XmlReader elementContentReader);

        XmlWriter XmlWriter { get; set; }

        IDictionary<CultureInfo, string> GetCommentDictionaryForCultures(IEnumerable<CultureInfo> requestedCultures);

        IBaseStatementListCompiler GetCompiler();

        bool ConvertTo(ProgrammingLanguage language, bool sendEvents);

        bool SetAdditionalData(string elementContent, TimestampRelevance timestamp);

        MultiLanguageString ProgrammingLanguageString { get; }

        bool UpdateMake(OperandUpdateInfo[] updateInfos, bool updateCalls);

        /// <summary>Logs the message to the block's feedback context for the element with the uid (-1 when the message names none).</summary>
        void LogMessage(string serviceId, string messageId, DisplayStrategy displayStrategy, int uid = -1, params object[] messageArguments);

        UpdateForEditToken PrepareForEdit(IList<IdentCheckResult> invalidIdents);

        bool UpdateForEdit(OperandUpdateInfo[] changedIdents, UpdateForEditToken updateEditToken);

        string Comment { get; }

        bool Update(OperandUpdateInfo[] updateInfos);

        bool UpdateAllCalls(CallUpdateType callUpdateType, IUpdateAllCallsStructure updateAllCallsStructure, out bool modified);

        /// <summary>How many elements of the unit have a comment.</summary>
        int ElementCommmentCount { get; }

        /// <summary>The comments of the unit's elements, by element id.</summary>
        IEnumerable<KeyValuePair<int, ICoreTextDataAccess>> EnumerateElementComments();

        void WriteExternalXml(XmlWriter writer);

        string GetExternalXml();

        bool SetExternalXml(string xml);

        void ExportXml(XmlWriter writer, CompileUnitExportFlags exportFlags);

        /// <summary>The root of the unit's classic network tree (every implementer has it; 050's F-networks and 073's compile unit read it).</summary>
        bool getRootNode(out FLDiagram.IClassicNode root);

        /// <summary>Frees the native temps the classic tree under the root allocated (every implementer has it; 050's F-network calls it on disposal).</summary>
        void FreeAllocatedNativeTemps(FLDiagram.IClassicNode root);
    }
}
