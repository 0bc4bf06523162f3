/*
 * One finding of the syntax check: its type, the message cell describing it, the ids of the
 * affected model elements and which detail of those elements it concerns. Its severity is read
 * from the message cell, not stored separately.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.CEM.Logic.DOLInternal.Logic.Model;
using Siemens.Welrator.Lang.CEM.Logic.DOLInternal.Logic.Model.ModelElements;
using Siemens.Welrator.Lang.Utilities;
using IMessageCell = Siemens.Automation.CommonServices.IMessageCell;

namespace Siemens.Welrator.Lang.CEM.Logic.DOLInternal.Logic.SyntaxCheck
{
	public class SyntaxIssue
	{
		public SyntaxIssueType Type { get; }
		public IMessageCell MessageCell { get; }
		public IReadOnlyList<ICemModelId> ElementIds { get; }
		public ModelElementDetail ElementDetail { get; }

		/// <summary>
		/// The array is stored as given, so later writes the caller makes to it show through
		/// ElementIds. ElementDetail defaults to Self.
		/// </summary>
		public SyntaxIssue(SyntaxIssueType type, IMessageCell messageCell, ICemModelId[] elementIds, ModelElementDetail elementDetail = ModelElementDetail.Self)
		{
			Type = type;
			MessageCell = messageCell ?? throw new ArgumentNullException(nameof(messageCell));
			ElementIds = elementIds ?? throw new ArgumentNullException(nameof(elementIds));
			ElementDetail = elementDetail;
		}

		public bool IsError()
		{
			return MessageCell.IsError();
		}

		/// <summary>
		/// Error is tested before warning, so a cell that reports both is treated as Error; a cell
		/// that reports neither is Info.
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
