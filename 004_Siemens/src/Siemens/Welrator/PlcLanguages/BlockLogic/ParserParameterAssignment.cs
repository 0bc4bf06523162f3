/*
 * Holds one actual parameter of a block call, made of the parsed statement and the formal name
 * written for it. The assignments of one call chain through Next. FindParameter turns the formal
 * name into a zero-based index. The caller stores that index in ParaNum before MakeOperand and
 * AssignInCallInfo. Those two methods add one because call info positions are one-based.
 * DeleteParameter removes the cross-reference entry that MakeOperand's operand produced.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.MC7plus.External;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	using System;
	using Siemens.Welrator.PlcLanguages.PLInterface;
    using Internal.BlockLogic;
    using Siemens.Welrator.PlcLanguages.BlockLogic.STL;
    using Siemens.Automation.DomainModel;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.AddrTableIdent.Interfaces;
    using Siemens.Welrator.Lang.PLInternal;

    internal class ParserParameterAssignment
    {
        #region Fields and Properties

        /// <summary>
        /// Parsed statement holding the actual operand. It may be null; if InvalidActualString is
        /// also null, the assignment counts as empty.
        /// </summary>
        private ParserStatementInfo m_StatementInfo;

        private string m_FormalParameterName;

        private string m_InvalidActualString;

        private TokenProperty m_Valid = TokenProperty.Valid;

        private ParserParameterAssignment m_Next;

		private System.Collections.Generic.List<ICommentItem> m_CommentItems;

		private int m_ParaNum;

        internal ParserParameterAssignment Next
        {
            get
            {
                return m_Next;
            }
            set
            {
                // Only a direct link from a node to itself is rejected; the assignment is silently
                // ignored and the old Next is kept.
                if (((Object)value != (Object)(this)))
                {
                    m_Next = value;
                }
            }

        }

        internal yy_lol.yy_err_gen_obj ErrorObject
        {
            get
            {
                // Forwards to the statement info, so this needs StatementInfo to be non-null.
                return m_StatementInfo.ErrorObject;
            }
            set
            {
                m_StatementInfo.ErrorObject = value;
            }
        }

        internal System.Collections.Generic.List<ICommentItem> CommentList
        {
            get
            {
                return m_CommentItems;
            }
            set
            {
                m_CommentItems = value;
            }
        }

        internal ParserStatementInfo StatementInfo
        {
            get
            {
                return m_StatementInfo;
            }
            set
            {
                m_StatementInfo = value;
            }
        }

		internal int ParaNum
		{
			get
			{
				return m_ParaNum;
			}
			set
			{
				m_ParaNum = value;
			}
		}

		internal string FormalParameterName
		{
			get
			{
				return m_FormalParameterName;
			}
			set
			{
				m_FormalParameterName = value;
			}
		}

        /// <summary>
        /// Marks this assignment as empty assignment (e.g. in the case of CALL(,,);)
        /// </summary>
        internal bool IsEmptyAssignment
        {
            get
            {
                // For example, each gap in CALL(,,) yields an assignment with no statement and no
                // invalid text.
                return (m_StatementInfo == null && InvalidActualString == null);
            }
        }

        internal string InvalidActualString
        {
            get
            {
                return m_InvalidActualString;
            }
            set
            {
                m_InvalidActualString = value;
            }
        }

        internal TokenProperty Valid
        {
            get
            {
                return m_Valid;
            }
            set
            {
                m_Valid = value;
            }
        }

        internal bool IsTemplateParameter { get; set; }

        internal string TemplateTypeValue { get; set; }

        #endregion Fields and Properties

        #region Constructor and Destructor

        internal ParserParameterAssignment(ParserStatementInfo statementInfo, string formalParameterName)
        {
            m_StatementInfo = statementInfo;
            m_FormalParameterName = formalParameterName;
            // A null statement info is accepted here; otherwise its operator is reset to
            // Undefined, leaving only the operand part.
            if (m_StatementInfo != null)
            {
                m_StatementInfo.Operation = AwlOperator.Undefined;
            }

            IsTemplateParameter = false;
        }
        #endregion Constructor and Destructor

        #region Methods

        internal bool MakeOperand(IIdentManager identManager, ICompileUnit compileUnit, IUIdProvider uidProvider, ICallInfo callInfo, Mnemonic mnemonic)
        {
            // ParaNum is zero-based and the call info is one-based, so ParaNum 2 targets formal
            // parameter 3. That parameter's section and type class steer how the operand is built.
            m_StatementInfo.AssignedToSection = callInfo.GetFormalSection(ParaNum + 1);
            return m_StatementInfo.MakeIt(identManager, compileUnit, uidProvider, false, callInfo.GetFormalSWType((ParaNum + 1)).TypeClass, mnemonic);
        }

        internal void AssignInCallInfo(
            ICallInfo callInfo, 
            out bool assignSuccess)
        {
            assignSuccess = true;

            // An index at or past the callee's parameter count reports error 4196 with the formal
            // name. Nothing is written to the call info. For example, ParaNum 3 with three
            // parameters fails.
            if (ParaNum >= ((Siemens.Welrator.PlcLanguages.BlockLogic.STL.STLCallInfo.ICallInfoInternal)callInfo).ParaNum)
            {
                this.ErrorObject.yy_err_report(4196, new object[] { FormalParameterName });

                assignSuccess = false;
                return;
            }

            // Comment positions are forced to rise strictly. For example, positions 0, 0, 0 become
            // 0, 1, 2, because each position not above the previous one becomes previous plus one.
            int commentPos = -1;

            if (CommentList != null)
            {
                // Each item is cast to CommentItem; an item of any other ICommentItem type throws
                // InvalidCastException.
                foreach (Siemens.Welrator.PlcLanguages.BlockLogic.CommentItem comment in CommentList)
                {
                    if (commentPos >= comment.CommentPosition)
                    {
                        comment.CommentPosition = commentPos + 1;
                    }
                    callInfo.SetActParaComment((short)(ParaNum + 1), comment);
                    commentPos = comment.CommentPosition;
                }
            }

            // The actual parameter is set only when the statement produced an operand, so comments
            // can be stored for a position without an operand.
            if (m_StatementInfo.Operand != null)
            {
                callInfo.SetActPara((short)(ParaNum + 1), m_StatementInfo.Operand);
            }
        }

        internal void DeleteParameter(IIdentManager identManager, ICompileUnit compileUnit)
        {
            if ((m_StatementInfo != null) && (m_StatementInfo.Operand != null))
            {
                // The compile unit's RefID together with the operand's UId identifies this usage,
                // which is removed from the identifier's references.
                CrossRefLocation location = new CrossRefLocation();
                location.NetId = compileUnit.RefID;
                location.UId = m_StatementInfo.Operand.UId;

                identManager.DeleteLocation(location, m_StatementInfo.Operand.Operand.RefId);
            }
        }

        /// <summary>
        /// Locates the location of a parameter name within a CallInfo object.
        /// This process is done using the block interface of the CallInfo.
        /// The return value is the index of the assignment or -1 if no no assignment is found.
        /// </summary>
        /// <returns>index</returns>
        internal int FindParameter(ICallInfo callinfo)
        {
            int index = -1;

            if (this.m_FormalParameterName == null)
                return index;   

            // Both sides are upper-cased with the invariant culture, so matching ignores case.
            string fpn = m_FormalParameterName.ToUpperInvariant();

            if (callinfo.BlockInterfaceInfo != null && callinfo.BlockInterfaceInfo.BlockParameterInfos != null)
            {
                System.Collections.Generic.List<Lang.IdentManager.DOLExternal.Ident.IBlockParameterInfo> paras = callinfo.BlockInterfaceInfo.BlockParameterInfos;
                // The loop stops at the first index that matches either the parameter's Name or
                // its GenericName.
                for (int i = 0; i < paras.Count && index == -1; i++)
                {
                    if (fpn == paras[i].Name.ToUpperInvariant())
                    {
                        index = i;
                    }
                    if (fpn == paras[i].GenericName.ToUpperInvariant())
                    {
                        index = i;
                    }
                }
            }
            else if (callinfo.GenericInterface != null &&
                     ((Siemens.Welrator.PlcLanguages.BlockLogic.STL.STLCallInfo.ICallInfoInternal)callinfo).LibraryParameterExpanded != null)
            {
                // This path applies when the call has a generic interface instead of a plain block
                // interface. Library parameter names are tried first.
                PLInterface.ILibraryParameterInfo[] libParas = ((Siemens.Welrator.PlcLanguages.BlockLogic.STL.STLCallInfo.ICallInfoInternal)callinfo).LibraryParameterExpanded;

                for (int i = 0; i < libParas.Length && index == -1; i++)
                {
                    if (fpn == libParas[i].Name.ToUpperInvariant())
                    {
                        index = i;
                    }
                }

                if (index == -1)
                {
                    // Falls back to the interface of the code block compiled for this call site.
                    index = FindBlockParameter(callinfo, fpn);
                }

                if (index == -1 && fpn.Equals("Ret_Val", System.StringComparison.InvariantCultureIgnoreCase))
                {
                    // "Ret_Val" was not found, oldExternalReturnParameterIdent holds the old, internal, Name ("OUT")
                    for (int i = 0; i < libParas.Length && index == -1; i++)
                    {
                        if (libParas[i].Name.Equals("OUT", System.StringComparison.InvariantCultureIgnoreCase))
                        {
                            index = i;
                        }
                    }
                }
            }

            // A position that already has an actual parameter gives -1, so a second assignment to
            // the same formal stays unresolved.
            if (index != -1 && callinfo.GetActPara((short)(index + 1)) != null)
            {
                // found position already used explicit
                index = -1;
            }

            return index;
        }

        /// <summary>
        /// Find the Parameter through the Blocks Interface
        /// </summary>
        /// <param name="name">Parameter name</param>
        /// <returns>ParameterIndex (Index + 1)</returns>
        private static int FindBlockParameter(PLInterface.ICallInfo callInfo, string name)
        {
            // search block parameter
            IBlock preComp = callInfo?.GenericInterface?.GetInstructionUsageForLocation(callInfo.CompileUnit.RefID, callInfo.UId)?.InstructionImplementation.GetCodeBlock(callInfo.TemplateCompiler, false);

            // Each null-conditional step yields null if anything along the chain is missing, which
            // ends in -1.
            Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMemberDataView datav = preComp?.BlockInterface.CreateDataView(Siemens.Welrator.PlcLanguages.Public.BlockInterface.ViewElements.Interface);

            if (datav == null)
                return -1;

            // Returns the zero-based child index i of the interface view.
            for (int i = 0; i < datav.ChildrenCount; i++)
            {
                Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember member = datav.Children[i];
                // The name passed in is already upper-cased by FindParameter; only the member name
                // is upper-cased here.
                if (member!=null && member.Name != null && name == member.Name.ToUpperInvariant())
                {
                    return i;
                }
            }

            return -1;
        }

        #endregion Methods
    }
}
