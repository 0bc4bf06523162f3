/*
 * Holds one feedback message as a message id, text parameters, a severity and a goto location, and
 * logs it into feedback contexts. AddTo records the message cell it created for each context, so
 * repeated AddTo calls do not log the same message twice, and RemoveFrom uses that record to take
 * the cell out again. The description text comes from the logged cell when there is one; otherwise
 * it is built lazily from the id and parameters. Clone copies the identifying data but not the
 * logged cells or the location object.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.PlcLanguages.PLInterface;
using MemberID = Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemberID;
using MemberIdUtilities = Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemberIdUtilities;
using MemberProperty = Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemberProperty;
using ICompileMessage = Siemens.Welrator.PlcLanguages.Public.BlockInterface.ICompileMessage;
using ClientInfo = Siemens.Welrator.PlcLanguages.Public.BlockInterface.ClientInfo;
namespace Siemens.Welrator.Lang.BlockInterface.Common
{
	internal sealed class CompilerMessage : ICompileMessageInternal, ICompileMessage
	{
		private MultiLanguageString m_ErrorDescription;
		private Severity m_Severity;
		private string[] m_Parameters;
		/// <summary>
		/// Keeps, for each context, the cell created there; it stays null until the first AddTo
		/// call.
		/// </summary>
		private PEDictionary<IFeedbackContext, IMessageCell> m_ActiveMessageCells;
		private ILocationNavigator m_LocationNavigator;
		internal bool MarkedForDeletion { get; set; }
		/// <summary>
		/// Created on first use from CoreObject, MemberID and ColumnId and then cached, so later
		/// changes to those values do not reach an existing navigator.
		/// </summary>
		private ILocationNavigator LocationNavigator { get { return m_LocationNavigator ?? (m_LocationNavigator = CreateLocationNavigator.ToMember(CoreObject, MemberID, ColumnId)); } }
		/// <summary>
		/// By default a message is an error from the FeedbackResource service.
		/// </summary>
		internal CompilerMessage()
		{
			ServiceId = "FeedbackResource";
			Strategy = DisplayStrategy.DiagnosticsViewAndDisplay;
			m_Severity = Severity.Error;
		}
		internal CompilerMessage(string messageId, params object[] parameters)
			: this()
		{
			FeedbackMessageId = messageId;
			SetParameters(parameters);
		}
		internal CompilerMessage(ClientInfo clientInfo)
			: this(clientInfo.MessageId, clientInfo.Parameter)
		{
			ServiceId = clientInfo.ServiceId;
			m_LocationNavigator = clientInfo.LocationNavigator;
			// Warnings from the client info turn the severity to Warning; anything else stays
			// Error.
			Error = !clientInfo.IsWarning;
		}
		internal CompilerMessage(ErrorInfo errorInfo)
			: this(errorInfo.HelpId, errorInfo.Params)
		{
			ServiceId = errorInfo.ServiceId;
		}
		/// <summary>
		/// Shares the parameter array with the source message. It does not copy CoreObject, the
		/// navigator or the logged cells, so the clone is logged nowhere and has no goto target
		/// yet.
		/// </summary>
		internal CompilerMessage(CompilerMessage compilerMessage)
			: this()
		{
			FeedbackMessageId = compilerMessage.FeedbackMessageId;
			MemberID = compilerMessage.MemberID;
			Parameters = compilerMessage.Parameters;
			ColumnId = compilerMessage.ColumnId;
			Strategy = compilerMessage.Strategy;
			Error = compilerMessage.Error;
			ServiceId = compilerMessage.ServiceId;
			Hidden = compilerMessage.Hidden;
		}
		internal CompilerMessage(ILocationNavigator locNav, string messageId, params object[] msgParams)
			: this(messageId, msgParams)
		{
			m_LocationNavigator = locNav;
			// This service id also makes Description load its text from the BlockLogic resources.
			ServiceId = "FeedbackBlocklogic";
		}
		public void AddTo(IFeedbackContext context, IMessageCell parentCell = null)
		{
			AddTo(context, Strategy, parentCell);
		}
		/// <summary>
		/// A null context is ignored. A cell that is still in the context's active list stops a
		/// second log. A recorded cell that was dropped from that list gets logged again and
		/// replaces the old record.
		/// </summary>
		public void AddTo(IFeedbackContext context, DisplayStrategy strategy, IMessageCell parentCell = null)
		{
			if (context == null) return;
			if (m_ActiveMessageCells == null)
			{
				m_ActiveMessageCells = new PEDictionary<IFeedbackContext, IMessageCell>();
			}
			else
			{
				IMessageCell mc = GetMessageCell(context);
				if (mc != null && context.ActiveMessageList.Contains(mc)) return;
			}
			// Without a core object or a supplied navigator there is nowhere to jump, so the cell gets no navigator.
			var messageParams = new MessageCellParameters((CanGoto || m_LocationNavigator != null) ? LocationNavigator : null, m_Parameters);
			var messageCell = context.Log(ServiceId, FeedbackMessageId, strategy, messageParams, null, parentCell: parentCell);
			if (messageCell == null)
				throw new BlockInterfaceException("No entry in feedback meta for error " + ServiceId + "/" + FeedbackMessageId + "?");
			// The logged cell's text replaces any description built earlier.
			m_ErrorDescription = messageCell.Text;
			m_ActiveMessageCells[context] = messageCell;
		}
		public void RemoveFrom(IFeedbackContext context)
		{
			// Unlike AddTo, a null context is an error here.
			if (context == null) throw new System.ArgumentNullException("context");
			var messageCell = GetMessageCell(context);
			if (messageCell == null) return;
			context.ActiveMessageList?.Remove(messageCell);
			m_ActiveMessageCells.Remove(context);
		}
		public ICompileMessage Clone()
		{
			return new CompilerMessage(this);
		}
		public void UpdateCompileMessage(ClientInfo ci)
		{
			// Only later AddTo calls use the new navigator.
			m_LocationNavigator = ci.LocationNavigator;
		}
		private IMessageCell GetMessageCell(IFeedbackContext context)
		{
			IMessageCell res = null;
			m_ActiveMessageCells?.TryGetValue(context, out res);
			return res;
		}
		public bool TryGetMessageCell(IFeedbackContext context, out IMessageCell cell)
		{
			cell = GetMessageCell(context);
			return cell != null;
		}
		public MemberID MemberID { get; private set; }
		public string FeedbackMessageId { get; }
		public bool Hidden { get; internal set; }
		public MultiLanguageString Description
		{
			get
			{
				if (m_ErrorDescription == null && FeedbackMessageId != null)
				{
					// The service id picks the resource source, and the result is cached until
					// Parameters is set to a non-empty array.
					if (ServiceId == "FeedbackBlocklogic")
						m_ErrorDescription = new MultiLanguageString(FeedbackMessageId, "Siemens.Simatic.Lang.BlockLogic", "Siemens.Simatic.PlcLanguages.BlockLogic.FeedbackBlocklogic", m_Parameters);
					else
						m_ErrorDescription = Utilities.GetFeedbackString(FeedbackMessageId, m_Parameters);
				}
				return m_ErrorDescription;
			}
		}
		public string ServiceId { get; set; }
		public MemberProperty ColumnId { get; set; }
		public string[] Parameters
		{
			get { return m_Parameters; }
			set
			{
				// A null or empty array is stored as null. Otherwise null entries are replaced
				// with empty strings inside the supplied array itself, and the cached description
				// is cleared so it is rebuilt with the new values.
				if (value == null || value.Length == 0)
				{
					m_Parameters = null;
				}
				else
				{
					m_Parameters = value;
					for (int i = 0; i < m_Parameters.Length; ++i)
					{
						if (m_Parameters[i] == null) m_Parameters[i] = string.Empty;
					}
					m_ErrorDescription = null;
				}
			}
		}
		public DisplayStrategy Strategy { get; }
		/// <summary>
		/// A message gets a goto target only after a declaration with a core object has been set.
		/// </summary>
		public bool CanGoto { get { return CoreObject != null; } }
		public ICoreObject CoreObject { get; private set; }
		public bool Error
		{
			get { return m_Severity == Severity.Error; }
			internal set
			{
				m_Severity = value ? Severity.Error : Severity.Warning;
			}
		}
		public bool Warning { get { return m_Severity == Severity.Warning; } }
		/// <summary>
		/// The first declaration that gives a core object wins; later calls leave it unchanged.
		/// </summary>
		public void SetGotoLocation(IDeclaration decl)
		{
			/*
			 * If we already specified a valid location don't overwrite this with potentially invalid values.
			 */
			if (CanGoto) { return; }
			CoreObject = decl.CoreObject;
		}
		/// <summary>
		/// MemberID is overwritten on every call, but a column already set is kept.
		/// </summary>
		public void SetGotoLocation(IDeclaration decl, MemberID id, MemberProperty column)
		{
			SetGotoLocation(decl);
			MemberID = id;
			if (ColumnId == MemberProperty.None) ColumnId = column;
		}
		/// <summary>
		/// Turns each parameter into text, with null giving an empty string; for (5, null) this
		/// stores ["5", ""], and no parameters store null.
		/// </summary>
		private void SetParameters(object[] parameters)
		{
			if (parameters == null || parameters.Length == 0)
			{
				m_Parameters = null;
			}
			else
			{
				m_Parameters = new string[parameters.Length];
				for (int i = 0; i < m_Parameters.Length; ++i)
				{
					m_Parameters[i] = (parameters[i] != null) ? parameters[i].ToString() : string.Empty;
				}
			}
		}
		/// <summary>
		/// Matches on message id and parameter texts only, ignoring severity, service and location.
		/// </summary>
		public bool EqualsText(CompilerMessage other)
		{
			if (FeedbackMessageId != other.FeedbackMessageId) return false;
			if (!MemberIdUtilities.ArrayEquals(m_Parameters, other.m_Parameters)) return false;
			return true;
		}
		public override string ToString()
		{
			return Description.ToString();
		}
		[SuppressMessage("Microsoft.Performance", "CA1815:OverrideEqualsAndOperatorEqualsOnValueTypes")]
		private enum Severity : byte
		{
			Warning = 0,
			Error,
		}
	}
}
