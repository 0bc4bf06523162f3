/*
 * Describes one syntax-check finding: its issue type, the message cell that carries its text and
 * severity, the ids of the affected model elements, and which detail of those elements it
 * concerns, which defaults to the element itself. Severity is not stored and is read from the
 * message cell on every call.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.Cem.Logic.DOLInternal.Logic.Model;
using Siemens.Welrator.Lang.Utilities;


namespace Siemens.Welrator.Lang.Cem.Logic.DOLInternal.Logic.SyntaxCheck
{
    public class SyntaxIssue
    {
        public SyntaxIssueType Type { get; }
        public IMessageCell MessageCell { get; }
        public IReadOnlyList<ICemModelId> ElementIds { get; }
        public ModelElementDetail ElementDetail { get; }

        public SyntaxIssue(
            SyntaxIssueType type,
            IMessageCell messageCell,
            ICemModelId[] elementIds,
            ModelElementDetail elementDetail = ModelElementDetail.Self)
        {
            Type = type;
            MessageCell = messageCell ?? throw new ArgumentNullException(nameof(messageCell));
            // The array itself becomes the read-only list, so later writes to the caller's array
            // are visible through ElementIds.
            ElementIds = elementIds ?? throw new ArgumentNullException(nameof(elementIds));
            ElementDetail = elementDetail;
        }
        
        public bool IsError()
        {
            return MessageCell.IsError();
        }
     
        /// <summary>
        /// Error is tested before warning, so a cell that reports both counts as Error, and a cell
        /// that is neither is reported as Info.
        /// </summary>
        public SyntaxIssueState GetState()
        {
            if (MessageCell.IsError())
            {
                return SyntaxIssueState.Error;
            }

            if (MessageCell.IsWarning())
            {
                return SyntaxIssueState.Warning;
            }

            return SyntaxIssueState.Info;
        }
    }
}
