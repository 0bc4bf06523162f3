using System;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.GraphBlockLogic
{
    /// <summary>
    /// Selects which initial language module string or XML IGraphInitService produces; Undef is the
    /// default value of the enum.
    /// </summary>
    public enum LanguageModuleType
    {
        Undef,
        PreOperation,
        PostOperation,
        Supervision,
        Interlock,
        ActionList,
        Condition,
        AddInfos
    }

    /// <summary>
    /// Initialisation of a graph block. Init must run first, since InitGraphBlock relies on the
    /// block and event wiring it sets up.
    /// </summary>
    public interface IGraphInitService
    {
        /// <summary>
        /// Init initializes GraphInitService with incoming GraphBlock and wires up events on the model
        /// </summary>
        /// <param name="codeBlock">The CodeBlock of a graph</param>
        void Init(ICodeBlock codeBlock);

        /// <summary>
        /// Init graph block after IGraphInitService.Init was called,
        /// </summary>
        /// <param name="domainModelCreate">if domainModelCreate is true, the code block will be build by using a domain model</param>
        /// <returns>return true if initialization is successful</returns>
        bool InitGraphBlock(bool domainModelCreate);

        /// <summary>
        /// Fills compile unit setting with default values for graph
        /// </summary>
        void FillCompilerSettings();

        /// <summary>
        /// Generates strings for languageModule initialization regarding to given languageModuleType
        /// For LanguageModuleType ActionList: type and the refId of the step are used, lang is a dummy parameter
        /// For conditions and PreOperation, PostOperation: type and lang are used, refId is a dummy parameter
        /// For Supervision/Interlock: All parameters are ignored.
        /// </summary>
        /// <param name="type">Of Type LanguageModuleType</param>
        /// <param name="refId">The refId</param>
        /// <param name="lang">A programming language of type DOLExternal.ProgrammingLanguage</param>
        /// <returns>String for compile unit initialization</returns>
        string CreateInitialLanguageModuleString(LanguageModuleType type, int refId, ProgrammingLanguage lang = default(ProgrammingLanguage));

        /// <summary>
        /// Generates xml for languageModule initialization regarding to given languageModuleType
        /// For LanguageModuleType ActionList: type and the refId of the step are used, lang is a dummy parameter
        /// For conditions and PreOperation, PostOperation: type and lang are used, refId is a dummy parameter
        /// For Supervision/Interlock: All parameters are ignored.
        /// </summary>
        /// <param name="type">Of Type LanguageModuleType</param>
        /// <param name="refId">The refId</param>
        /// <param name="compileUnit">The compile unit</param>
        void CreateInitialLanguageModuleXml(LanguageModuleType type, int refId, ICompileUnit compileUnit);
    }
}
