/*
 * Takes a snapshot of an ICallInfo: the constructor copies the source's property values and its
 * actual parameter list once, and the object answers from that copy afterwards. Apart from the
 * properties other than Xml, only GetFormalSection and GetActPara return data; every other
 * ICallInfo method, and Xml, throws NotSupportedException. Parameter numbers passed to those two
 * methods are 1-based, and both reject num below 1 with ArgumentOutOfRangeException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.STLCall;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.STLCallInfo;
using Siemens.Welrator.PlcLanguages.Blocks.DOLInternal.FrameworkObjects;
using Siemens.Welrator.PlcLanguages.Blocks.DOLInternal.FrameworkObjects.Intf;
using Siemens.Welrator.PlcLanguages.PLInterface;
using STLCallInfo = Siemens.Welrator.PlcLanguages.BlockLogic.STL.STLCallInfo;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.StatementProvider
{
    class CallInfoCache : ICallInfo
    {
        /// <summary>
        /// Only GetActPara reads this list, and nothing changes it after the constructor fills it.
        /// </summary>
        private readonly IList<STLCallInfo.Parameter> m_ActualParameters;

        /// <summary>
        /// callInfo must be non-null and, because of the cast below, an STLCallInfo.CallInfo;
        /// otherwise NullReferenceException or InvalidCastException is thrown. Reference-typed
        /// values such as BlockInterfaceInfo and the Template dictionaries are copied by reference,
        /// so they stay shared with the source.
        /// </summary>
        public CallInfoCache(ICallInfo callInfo)
        {
            ENConnected = callInfo.ENConnected;
            ENOConnected = callInfo.ENOConnected;
            HasEN = callInfo.HasEN;
            HasENO = callInfo.HasENO;
            HasInstance = callInfo.HasInstance;
            Callee = callInfo.Callee;
            IDB = callInfo.IDB;
            IDB_UId = callInfo.IDB_UId;
            IndirectCallIdent = callInfo.IndirectCallIdent;
            ParaNum = callInfo.ParaNum;
            BlockInterfaceInfo = callInfo.BlockInterfaceInfo;
            GenericInterface = callInfo.GenericInterface;
            LibraryParameterExpanded = callInfo.LibraryParameterExpanded;
            TemplateType = callInfo.TemplateType;
            TemplateCardinality = callInfo.TemplateCardinality;
            TemplateOperation = callInfo.TemplateOperation;
            TemplateCompiler = callInfo.TemplateCompiler;
            CompileUnit = callInfo.CompileUnit;
            UId = callInfo.UId;
            Valid = callInfo.Valid;
            IsSpecialCallInfo = callInfo.IsSpecialCallInfo;
            ProgrammingLanguage = callInfo.ProgrammingLanguage;

            // GetActParams is materialized with ToList, so later changes to the source's parameter
            // sequence do not alter this snapshot, and GetActPara can index it directly.
            m_ActualParameters = ((STLCallInfo.CallInfo)callInfo).GetActParams().ToList();
        }

        #region Implementation of ICallInfo

        public bool ENConnected { get; set; }
        public bool ENOConnected { get; set; }
        public bool HasEN { get; set; }
        public bool HasENO { get; set; }
        /// <summary>
        /// HasInstance, LibraryParameterExpanded and ProgrammingLanguage have no setter, so their
        /// values come only from the constructor copy.
        /// </summary>
        public bool HasInstance { get; }
        public IIdent Callee { get; set; }
        public IIdent IDB { get; set; }
        public int IDB_UId { get; set; }
        public IReference IndirectCallIdent { get; set; }
        public int ParaNum { get; set; }
        /// <summary>
        /// Xml throws on both read and write, so code that serializes call infos cannot use this
        /// snapshot.
        /// </summary>
        public string Xml { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public IBlockInterfaceInfo BlockInterfaceInfo { get; set; }
        public IInstruction GenericInterface { get; set; }
        public ILibraryParameterInfo[] LibraryParameterExpanded { get; }
        public IDictionary<string, ISplSwType> TemplateType { get; set; }
        public IDictionary<string, int> TemplateCardinality { get; set; }
        public IDictionary<string, string> TemplateOperation { get; set; }
        public string TemplateCompiler { get; set; }
        public ICompileUnit CompileUnit { get; set; }
        public int UId { get; set; }
        public TokenProperty Valid { get; set; }
        public bool IsSpecialCallInfo { get; set; }
        public bool IsCompile { get; }
        public ProgrammingLanguage ProgrammingLanguage { get; }

        /// <summary>
        /// Unsupported members throw instead of forwarding to the source, because the constructor
        /// keeps no reference to the original call info.
        /// </summary>
        public int GetUId(int num)
        {
            throw new NotSupportedException();
        }

        public string GetFormalParaSymbol(int num)
        {
            throw new NotSupportedException();
        }

        public string GetFormalParaCommentString(int num)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Block interface parameters take precedence over expanded library parameters. With num =
        /// 3 and a BlockParameterInfos count of 2, the first check fails;
        /// LibraryParameterExpanded[2].Section is then returned only if GenericInterface is set and
        /// the array holds at least 3 entries. Otherwise default(Section) comes back instead of an
        /// exception.
        /// </summary>
        public Section GetFormalSection(int num)
        {
            if (num < 1) throw new ArgumentOutOfRangeException("num", "num must be greater or equal to 1");
            if (IsBlockParameterInfo(num))
            {
                return BlockInterfaceInfo.BlockParameterInfos[num - 1].Section;
            }

            if (IsLibraryParameterExpanded(num))
            {
                return LibraryParameterExpanded[num - 1].Section;
            }

            return default(Section);
        }

        public string GetFormalSectionString(int num)
        {
            throw new NotSupportedException();
        }

        public ISplSwType GetFormalSWType(int num)
        {
            throw new NotSupportedException();
        }

        public ITypeInfo GetFormalTypeInfo(int num)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Maps the 1-based num to list index num - 1. With 2 copied parameters, num = 2 returns
        /// the second operand and num = 3 returns null rather than throwing.
        /// </summary>
        public IReference GetActPara(int num)
        {
            if (num < 1) throw new ArgumentOutOfRangeException("num", "num must be greater or equal to 1");
            if (m_ActualParameters != null && m_ActualParameters.Count > num - 1)
            {
                return m_ActualParameters[num - 1].Operand;
            }
            return null;
        }

        public bool SetActPara(int num, IReference parameter)
        {
            throw new NotSupportedException();
        }

        public string GetActParaOperandString(int num)
        {
            throw new NotSupportedException();
        }

        public string GetActParaAbsOperandString(int num)
        {
            throw new NotSupportedException();
        }

        public TokenProperty GetFormalProperty(int num)
        {
            throw new NotSupportedException();
        }

        public bool SetActParaOperandString(int num, string parameter)
        {
            throw new NotSupportedException();
        }

        public bool GetActParaBoolIn(int num)
        {
            throw new NotSupportedException();
        }

        public ICommentItem[] GetActParaComment(int num)
        {
            throw new NotSupportedException();
        }

        public bool SetActParaComment(int num, ICommentItem commentItem)
        {
            throw new NotSupportedException();
        }

        public int[] GetActParaDictIDs(int num)
        {
            throw new NotSupportedException();
        }

        public void SetActParaProperty(int paraNum, TokenProperty actProperty)
        {
            throw new NotSupportedException();
        }

        public void SetFormalProperty(int paraNum, TokenProperty formalProperty)
        {
            throw new NotSupportedException();
        }

        public void SetFormalUId(int paraNum, int uid)
        {
            throw new NotSupportedException();
        }

        public bool ParseActualXml(XmlReader reader)
        {
            throw new NotSupportedException();
        }

        public void UpdateLibraryParameterExpanded()
        {
            throw new NotSupportedException();
        }

        #endregion

        private bool IsBlockParameterInfo(int parameterNumber)
        {
            // Count must exceed parameterNumber - 1, which is true only when index parameterNumber - 1 exists.
            return BlockInterfaceInfo?.BlockParameterInfos != null && BlockInterfaceInfo.BlockParameterInfos.Count > parameterNumber - 1;
        }

        /// <summary>
        /// Expanded library parameters count only when GenericInterface is set. When it is null,
        /// GetFormalSection falls back to default(Section) even if the array has an entry for that
        /// number.
        /// </summary>
        private bool IsLibraryParameterExpanded(int parameterNumber)
        {
            return GenericInterface != null && LibraryParameterExpanded != null && LibraryParameterExpanded.Length > parameterNumber - 1;
        }
    }
}
