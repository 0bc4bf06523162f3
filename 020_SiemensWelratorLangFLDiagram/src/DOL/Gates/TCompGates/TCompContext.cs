/*
 * Holds the state for one part while it is translated: the Condition read once from the part's
 * template, plus mutable slots for generated statements and a statement index that callers set and
 * read back. New statements are created through the part's net dependency, so the part given to
 * the constructor must have its Net and Dependency in place before CreatePlusStatement is called.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates.TCompGates
{
    internal class TCompContext
    {
        public TCompContext(IFLDPart part)
        {
            m_part = part;
            // This Enum.Parse overload is case-sensitive and throws if the "relation" value is
            // null or matches no Condition member, so a part with a missing or unknown relation
            // cannot be wrapped; the parsed condition never changes afterwards.
            m_condition = (Condition)Enum.Parse(typeof(Condition),
                part.PartAttributes.GetTemplateValue(TemplateType.Parameter, "relation"));
        }

        public int StOutStatementIndex
        {
            get { return m_StOutStatementIndex; }
            set { m_StOutStatementIndex = value; }
        }
        public IPlusStatement CompareStatement
        {
            get { return m_compareStatement; }
            set { m_compareStatement = value; }
        }

        public IPlusStatement ImplicitEnoStatement
        {
            get { return m_ImplicitEnoStatement; }
            set { m_ImplicitEnoStatement = value; }
        }
        public IList<IPlusStatement> plusStatementList
        {
            get { return m_plusStatementList; }
            set {  m_plusStatementList = value; }
        }

        public Condition Condition
        {
            get { return m_condition; }
        }

        public IPlusStatement CreatePlusStatement(PlusOperator plusOperator)
        {
            return m_part.Net.Dependency.BlockLogicExtractionInterface.CreatePlusStatement(plusOperator);
        }

        private int m_StOutStatementIndex;
        private IPlusStatement m_compareStatement;
        private IPlusStatement m_ImplicitEnoStatement;
        private IList<IPlusStatement> m_plusStatementList;
        private readonly IFLDPart m_part;
        private readonly Condition m_condition;
    }
}
