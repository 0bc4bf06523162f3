using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using System.Xml;

using Siemens.Automation.Basics.Xml;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.ProDiagSv.Helpers;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.NamedValueTypes.TypeInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.OutXml;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL;
using Siemens.Welrator.PlcLanguages.BlockLogic.Regenerate;
using Siemens.Welrator.PlcLanguages.BlockLogic.PerformanceTuning;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.Factory;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.Statement;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Callee;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.Common.Interfaces;
using Siemens.Welrator.Lang.Common.LanguageModel;
using Siemens.Welrator.Lang.BlockLogic.DebugInfo;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.Types.Internal.TypeSystem;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.ParameterMatching;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident.Interface;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using TypeClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.STL.STLCallInfo
{
    /// <summary>
    /// The call info's state (its actual parameters, the called block or instruction, the template values) and the
    /// ICallInfo members the other pieces read it through.
    /// </summary>
    public partial class CallInfo
    {
        // The attribute names of the template values in the actual parameters' XML (Type, Cardinality, Operation).
        private const string m_XmlType = "Type";
        private const string m_XmlName = "Name";

        private Parameter[] m_Para;

        // The parameters as the other parts of the class read them.
        private Parameter[] Para
        {
            get { return m_Para; }
        }

        /// <summary>The actual parameters of the call, by parameter number less one.</summary>
        public Parameter[] GetParameterArray()
        {
            return m_Para;
        }
        private IBlock m_Block;

        private IIdentManager m_IdentManager;

        // The ident manager of the calling block, as the pieces look up, create and delete idents through it; one
        // set from outside (a call info the compiler builds without a block) is taken first.
        public IIdentManager IdentManager
        {
            get { return m_IdentManager ?? (m_Block as IIECPLObject)?.IdentManager as IIdentManager; }
            set { m_IdentManager = value; }
        }

        private IIdent m_Callee;
        private IIdent m_IDB;
        private int m_IDB_UId;
        private bool m_GlobalInstance;
        private int m_LRefId;
        private bool m_EN;
        private bool m_ENConnected;
        private bool m_ENOConnected;
        private bool m_HasENO;
        private bool m_IsCompile;
        private bool m_IsSpecialCallInfo;
        private bool m_LogOnlyError;
        private TokenProperty m_CallTokenProperty = TokenProperty.Valid;
        private int m_CurrentTokenNumber;
        private int m_NextCommentNumber;
        private IList<IIdent> m_LifetimeStarts;
        private ProgrammingLanguage m_ProgrammingLanguage;
        private IReference m_IndirectCallIdent;
        private IBlockInterfaceInfo m_BlockInterfaceInfo;
        private IInstruction m_GenericInterface;
        private ILibraryParameterInfo[] m_LibraryParameterExpanded;
        private string m_TemplateCompiler;
        private CallInfoTemplateValuesDictionary<string, ISplSwType> m_templateType;
        private CallInfoTemplateValuesDictionary<string, int> m_templateCardinality;
        private CallInfoTemplateValuesDictionary<string, string> m_templateOperation;

        public CallInfo()
        {
        }

        /// <summary>The call info of a call in the compile unit: its block and language are the unit's.</summary>
        public CallInfo(ICompileUnit compileUnit)
        {
            CompileUnit = compileUnit;
            m_Block = compileUnit?.Parent;
            m_ProgrammingLanguage = compileUnit?.ProgrammingLanguage ?? default(ProgrammingLanguage);
        }

        /// <summary>
        /// The call info of a statement's call of the callee, compiled or only checked. The call info
        /// reads the names from the callee itself, so the statement's names are not kept.
        /// </summary>
        public CallInfo(ICompileUnit compileUnit, string calleeName, string functionName, IIdent callee, bool isCompile)
            : this(compileUnit)
        {
            m_Callee = callee;
            m_IsCompile = isCompile;
        }

        /// <summary>The call info of a call in a block of the language, before it belongs to a compile unit.</summary>
        public CallInfo(ProgrammingLanguage programmingLanguage)
        {
            m_ProgrammingLanguage = programmingLanguage;
        }

        /// <summary>
        /// Errors of the call are only logged, the call info itself is left as it is.
        /// </summary>
        public bool LogOnlyError
        {
            get { return m_LogOnlyError; }
            set { m_LogOnlyError = value; }
        }

        /// <summary>
        /// Where the errors of the call are logged (set by the parser and the recheck).
        /// </summary>
        public IErrorLogger ErrorObject { get; set; }

        /// <summary>
        /// Gives the uids of the call's new parameters and operands.
        /// </summary>
        public IUIdProvider UidProvider { get; set; }

        /// <summary>
        /// Checks the call's actual parameters against the formal ones (set by the recheck).
        /// </summary>
        public IAWLCheck ParameterCheck { get; set; }

        /// <summary>
        /// The parser that reads the call's parameters.
        /// </summary>
        public Parser Parser { get; set; }

        public bool ENConnected
        {
            get { return m_ENConnected; }
            set { m_ENConnected = value; }
        }

        public bool ENOConnected
        {
            get { return m_ENOConnected; }
            set { m_ENOConnected = value; }
        }

        public bool HasENO
        {
            get { return m_HasENO; }
            set { m_HasENO = value; }
        }

        public IReference IndirectCallIdent
        {
            get { return m_IndirectCallIdent; }
            set { m_IndirectCallIdent = value; }
        }

        public IBlockInterfaceInfo BlockInterfaceInfo
        {
            get { return m_BlockInterfaceInfo; }
            set { m_BlockInterfaceInfo = value; }
        }

        public IInstruction GenericInterface
        {
            get { return m_GenericInterface; }
            set { m_GenericInterface = value; }
        }

        public ILibraryParameterInfo[] LibraryParameterExpanded
        {
            get { return m_LibraryParameterExpanded; }
        }

        public string TemplateCompiler
        {
            get { return m_TemplateCompiler; }
            set { m_TemplateCompiler = value; }
        }

        public bool IsCompile
        {
            get { return m_IsCompile; }
        }

        // The template dictionaries are created on first use and replaced as a whole by copying the given entries.
        public IDictionary<string, ISplSwType> TemplateType
        {
            get
            {
                if (m_templateType == null)
                {
                    InitTemplateValues();
                }
                return m_templateType;
            }
            set { ReplaceTemplateValues(TemplateType, value); }
        }

        public IDictionary<string, int> TemplateCardinality
        {
            get
            {
                if (m_templateCardinality == null)
                {
                    InitTemplateValues();
                }
                return m_templateCardinality;
            }
            set { ReplaceTemplateValues(TemplateCardinality, value); }
        }

        public IDictionary<string, string> TemplateOperation
        {
            get
            {
                if (m_templateOperation == null)
                {
                    InitTemplateValues();
                }
                return m_templateOperation;
            }
            set { ReplaceTemplateValues(TemplateOperation, value); }
        }

        private static void ReplaceTemplateValues<TValue>(IDictionary<string, TValue> target, IDictionary<string, TValue> values)
        {
            target.Clear();
            if (values == null)
            {
                return;
            }
            foreach (KeyValuePair<string, TValue> item in values)
            {
                target.Add(item.Key, item.Value);
            }
        }

        // Parameter numbers count from 1, as in SetActPara.
        public TokenProperty GetFormalProperty(int num)
        {
            return m_Para[num - 1].ExpressionProperty;
        }

        public void SetFormalProperty(int paraNum, TokenProperty formalProperty)
        {
            m_Para[paraNum - 1].ExpressionProperty = formalProperty;
        }

        public void SetActParaProperty(int paraNum, TokenProperty actProperty)
        {
            m_Para[paraNum - 1].OperandProperty = actProperty;
        }

        public ICommentItem[] GetActParaComment(int num)
        {
            Dictionary<int, ICommentItem> comment = m_Para[num - 1].Comment;
            if (comment == null)
            {
                return new ICommentItem[0];
            }
            return comment.OrderBy(item => item.Key).Select(item => item.Value).ToArray();
        }

        /// <summary>
        /// Rebuilds the expanded library parameters of the called instruction from the current template types and
        /// cardinalities.
        /// </summary>
        public void UpdateLibraryParameterExpanded()
        {
            if (m_GenericInterface == null)
            {
                m_LibraryParameterExpanded = null;
                return;
            }
            m_LibraryParameterExpanded = Siemens.Welrator.PlcLanguages.PLInternal.InstructionExtension.GetLibraryParameterInfosAfterExpandBIISorted(m_GenericInterface,
                TemplateType.Keys.ToArray(), TemplateType.Values.ToArray(),
                TemplateCardinality.Keys.ToArray(), TemplateCardinality.Values.ToArray());
        }

        /// <summary>
        /// Sets every template parameter of the called instruction to POINTER.
        /// </summary>
        public void SetDefaultTemplateParameters()
        {
            if (m_GenericInterface == null)
            {
                return;
            }
            foreach (var templateParameter in m_GenericInterface.TemplateParameterInfo)
            {
                TemplateType[templateParameter.Name] = GetSplType(0, TypeClass.Pointer, "POINTER");
            }
        }
    }
}
