/*
 * Declares a net of labels, parts, wires and references, each kept in an int-keyed dictionary. Its
 * work is split across helper objects for dependencies, access, serialization, checks, updates and
 * building. The net holds the target language and tree, generates statements and debug
 * information, manages UIds including reserved ones, and converts between a tree and statement
 * form.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo;
using Siemens.Welrator.Lang.FLDiagram.DOL.TypedLists;
using Siemens.Welrator.Lang.FLDiagram.DOL.LangConvert;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;


namespace Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface
{
    internal interface IFLDNet
    {
        /// <summary>
        /// These helpers are read-only, so implementations fix them rather than callers swapping
        /// them out.
        /// </summary>
        IFLDNetDependency Dependency { get; }
        IFLDNetAccessHelper AccessHelper { get; }
        IFLDNetSerialization Serialization { get; }
        /// <summary>
        /// The legacy serializer has the same IFLDNetSerialization type as Serialization.
        /// </summary>
        IFLDNetSerialization LegacySerialization { get; }
        IFLDNetCheck NetCheck { get; }
        IFLDNetUpdate NetUpdate { get; }

        ProgrammingLanguage Language { get; set; }

        string Name { get; set; }
        /// <summary>
        /// All four collections are read-only properties keyed by int, so callers change their
        /// contents rather than replacing them.
        /// </summary>
        IFLDDictionary<int, IFLDLabel> Labels { get; }
        IFLDDictionary<int, IFLDPart> Parts { get; }
        IFLDDictionary<int, IFLDWire> Wires { get; }
        IFLDDictionary<int, IFLDReference> References { get; }

        int RefId { get; set; }
        int UId { get; set; }
        /// <summary>
        /// GroupNumber is read-only, and GroupInc returns an int.
        /// </summary>
        int GroupNumber { get; }
        bool GroupEnd { get; set; }
        TargetType TargetType { get; }
        
        IDebugUnitInformationCreator DebugUnitInformationCreator { get; set; }

        System.Collections.Generic.IList<IGenerate> GenerateList { get; set; }
        System.Collections.Generic.IList<IStatement> Statements { get; }
        
        bool NewCompilerRules { get; }
        
        // the "logical" language
        ProgrammingLanguage ConvertToLanguage { get; set; }

        bool  Routed { get; set; }

        IFLDNetBuilderHelper NetBuilder { get; }
        
        ProgrammingLanguage OriginalPlusCompileLanguage { get; set; }
        
        IFLDTree Tree { get; set; }
        
        string DebugXmlNet { get; }

        string Target { get; }
        
        bool UpdatedContentOnRead { get; set; }
        
        bool ClassicTarget { get; }
        
        bool PlusTarget {get;}
        
        IFLDTempIdentContainer TempIdentContainer { get; }

        int GroupInc();
        /// <summary>
        /// NextUID, InitNextNetUId, UpdateMaxUId and ResetNetUId work on the net's UId counter, and
        /// the reserved-UID methods take or return int lists.
        /// </summary>
        int NextUID();
        void InitNextNetUId();
        bool ShortWireConnectReferenceFirst(int partId, IFLDPartConnectionInternalUId partPin, out bool connectReferenceFirst);

        void UpdateMaxUId(int uid);
        void SetReservedNetUIDs(System.Collections.Generic.IList<int> reserveNetUID);
        void RemoveReservedNetUIDs(System.Collections.Generic.IList<int> reservedNetUID);
        System.Collections.Generic.IList<int> CollectReservedNetUIDsFromRoot(IFLDNode root);
        /// <summary>
        /// The flag decides whether references are kept during the reset.
        /// </summary>
        void Reset(bool PreserveReferences);
        void ClearVariables();
        /// <summary>
        /// Both the cross-reference location and the type class are nullable, so either may be
        /// omitted.
        /// </summary>
        IIdent ParseIdent(string str, CrossRefLocation? xref, Lang.Types.DOLExternal.TypeSystem.TypeClass? ot );
        /// <summary>
        /// AwlToTree and CompileToAwl report success through their bool results.
        /// </summary>
        bool AwlToTree(IAwlStatementCompiler awlStatementCompiler);
        void RemoveXRef(IXRefContainerForLanguageConvert xRefContainer);
        void CreateXRefFromReferenceLocations(IXRefContainerForLanguageConvert xRefContainer);
        bool CompileToAwl(IFLDAwlFragment fragment);
        void Clear();
        void CleanNet();
        void RemoveXRef();
        bool CreateDIClassic();
        void CollectDIElementsFromElementsForClassicCompile();
        void ResetNetUId(); 
        int GetTargetLanguageLevel();
    }
}
