/*
 * Collects the data of one call part (uid, comment id, instruction name, parameters and templates)
 * through the exchange interface and exposes it again through the read-only data interfaces. Every
 * Add method stores or appends its argument and returns true. No call order is enforced, and
 * repeated scalar setters overwrite earlier values. The name is mapped to its new instruction name
 * before it is stored. A template named Card is dropped while the cardinality-removal feature
 * toggle is on.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.LadContentToTextLadContent.PartToTextLadCall.OutputModel.DataImpl;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.InputModel.DataImpl;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.InputModel.DataInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.InputModel.ExchangeInterface;
using Siemens.Welrator.Lang.SharedServices.FeatureToggles;
using CallParameter = Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.InputModel.DataImpl.CallParameter;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Export.TextLadContentToTextLad.InputModel.ExchangeImpl
{
    /// <summary>
    /// Shows the uid and the mapped name when the builder is inspected in the debugger.
    /// </summary>
    [DebuggerDisplay("CallPartText: UId = {" + nameof(m_Uid) + "}, Name = {" + nameof(m_CallPartName) + "}")]
    internal class CallPartTextLadBuilder : ICallPartTextLadBuilder
    {
        private int m_Uid;
        private string m_CallPartName;
        /// <summary>
        /// Stays 0 until AddCommentId is called.
        /// </summary>
        private int m_CommentId;
        int IElementData.Uid => m_Uid;
        int ICommentData.CommentId => m_CommentId;
        string ICallPartData.CallPartName => m_CallPartName;
        /// <summary>
        /// Returns the builder's own list rather than a copy, so readers see every parameter
        /// appended later.
        /// </summary>
        IList<ICallParameter> ICallPartData.Parameters => m_Parameters;
        IList<ICallTemplate> ICallPartData.Templates => m_Templates;

        private IList<ICallParameter> m_Parameters = new List<ICallParameter>();
        private IList<ICallTemplate> m_Templates = new List<ICallTemplate>();

        bool IExchangeCallPartTextLadBuilder.AddCallPartName(string callPartName)
        {
            // The caller's name is not kept; only its mapped form is stored, and a second call
            // replaces the first.
            m_CallPartName = InstructionNamesMapper.GetInstructionNewName(callPartName);
            return true;
        }

        /// <summary>
        /// Overload for parameters without an operand, so Operand keeps its default value;
        /// parameters are appended in call order and duplicates are not checked.
        /// </summary>
        bool IExchangeCallPartTextLadBuilder.AddParameter(ParameterKind parameterKind, ParameterDirection direction, bool? negated, string name)
        {
            m_Parameters.Add(new CallParameter
                                 {
                                     Name = name,
                                     Negated = negated,
                                     ParameterDirection = direction,
                                     ParameterKind = parameterKind
                                 });
            return true;
        }

        /// <summary>
        /// Same as the overload above but also records the operand text.
        /// </summary>
        bool IExchangeCallPartTextLadBuilder.AddParameter(ParameterKind parameterKind, ParameterDirection direction, string operand, bool? negated, string name)
        {
            m_Parameters.Add(new CallParameter
                                 {
                                     Name = name,
                                     Negated = negated,
                                     ParameterDirection = direction,
                                     ParameterKind = parameterKind,
                                     Operand = operand
                                 });
            return true;
        }

        bool IExchangeCallPartTextLadBuilder.AddTemplate(string name, string value, string type)
        {
            // A rejected Card template is skipped silently and the call still returns true, so
            // callers cannot tell it was dropped.
            if (!IsCardTemplate(name))
                m_Templates.Add(new CallTemplate {Name = name, Value = value, Type = type});
            return true;
        }

        bool IExchangeCallPartTextLadBuilder.AddCommentId(int commentId)
        {
            m_CommentId = commentId;
            return true;
        }

        bool IExchangeCallPartTextLadBuilder.AddUid(int uid)
        {
            m_Uid = uid;
            return true;
        }

        private bool IsCardTemplate(string name)
        {
            // The toggle is tested first, so name is only dereferenced when the feature is
            // enabled; "card" and "CARD" match, while "Cardinality" does not.
            return FeatureCardinalityRemoval.IsFeatureEnabled() && name.Equals("Card", StringComparison.OrdinalIgnoreCase);
        }
    }
}
