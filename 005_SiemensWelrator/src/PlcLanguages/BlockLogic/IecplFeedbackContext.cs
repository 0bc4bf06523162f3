using System;
using System.Diagnostics;

using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.Build.DOLExternal;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	/// <summary>
	/// Delegates calls to <see cref="AttachedFeedbackContext"/> which must be set before usage.
	/// </summary>
	public sealed class IecplFeedbackContext : IIecplFeedbackContext
	{
		#region Fields

		IFeedbackContext				m_AttachedFeedbackContext = null;
		IMessageCell					m_ParentMessageCell;
		readonly IMakeLogging			m_MakeLogger;

		#endregion Fields

		#region Creation and Destruction

		//======================================================================
		///<summary>
		/// Constructs a new <see cref="IecplFeedbackContext"/> instance without
		/// specifying a value for the attached feedback context.
		///</summary>
		//======================================================================
		public IecplFeedbackContext() {}

		//======================================================================
		///<summary>
		/// Constructs a new <see cref="IecplFeedbackContext"/> instance
		/// specifying the window in which the logging entries will shown.
		///</summary>
		///<param name="makeLogger">a value for the attached feedback context.</param>
		//======================================================================
		public IecplFeedbackContext(IMakeLogging makeLogger)
		{
			m_MakeLogger = makeLogger;
			m_AttachedFeedbackContext = makeLogger?.FeedbackContext;
		}

		//======================================================================
		///<summary>
		/// Free resources held by this <see cref="IecplFeedbackContext"/>.
		///</summary>
		//======================================================================
		public void Dispose()
		{

		}

		#endregion Creation and Destruction

		#region IFeedbackContext Members

		//======================================================================
		///<summary>
		/// Gets/Sets the attached feedback context. Required.
		///</summary>
		//======================================================================
		public IFeedbackContext AttachedFeedbackContext
		{
			get { return m_AttachedFeedbackContext; }
			set
			{
				if( value == this )
				{
					throw new ArgumentException(
						"This can not be attached as the AttachedFeedbackContext. Because that would create a backreference to the same object.",
						"value" );
				}

				m_AttachedFeedbackContext = value;
			}
		}

		//======================================================================
		///<summary>
		/// Parent message cell to which all logging entries will be associated. This is optional.
		///</summary>
		//======================================================================
		public IMessageCell ParentMessageCell
		{
			get
			{
				IMessageCell blockMessage = m_ParentMessageCell;
				blockMessage = blockMessage ?? m_MakeLogger?.GetBlockMessage();
				return blockMessage;
			}
			set { m_ParentMessageCell = value; }
		}

		//======================================================================
		///<summary>
		/// Calls IFeedbackContext.ActiveMessageList.
		/// </summary>
		//======================================================================
		IMessageList IFeedbackContext.ActiveMessageList
		{
			get
			{
				if( m_AttachedFeedbackContext == null ) return null;

				return m_AttachedFeedbackContext.ActiveMessageList;
			}
			set
			{
                m_AttachedFeedbackContext.ActiveMessageList = value;
			}
		}

		//======================================================================
		///<summary>
		/// Calls IFeedbackContext.CreateMessageList.
		///</summary>
		//======================================================================
		IMessageList IFeedbackContext.CreateMessageList()
		{
			return m_AttachedFeedbackContext.CreateMessageList();
		}

		//======================================================================
		///<summary>
		/// Calls IFeedbackContext.FlushDelayed.
		///</summary>
		//======================================================================
		void IFeedbackContext.FlushDelayed( IMessageCell messageCell, DisplayStrategy displayStrategy )
		{
			m_AttachedFeedbackContext.FlushDelayed( messageCell, displayStrategy );
		}

		//======================================================================
		///<summary>
		/// Calls IFeedbackContext.FlushDelayed.
		///</summary>
		//======================================================================
		void IFeedbackContext.FlushDelayed( DisplayStrategy displayStrategy )
		{
			m_AttachedFeedbackContext.FlushDelayed( displayStrategy );
		}

		//======================================================================
		///<summary>
		/// Gets if a certain type of messages will be added to the message lists.
		/// Calls IFeedbackContext.GetShallAddToMessageList.
		///</summary>
		//======================================================================
		bool IFeedbackContext.GetShallAddToMessageList( MessageClass messageClass )
		{
			return m_AttachedFeedbackContext.GetShallAddToMessageList( messageClass );
		}

		//======================================================================
		///<summary>
		/// Gets if a certain type of messages will be displayed in message boxes.
		/// Calls IFeedbackContext.GetShallDisplayMessageBox.
		///</summary>
		//======================================================================
		bool IFeedbackContext.GetShallDisplayMessageBox( MessageClass messageClass )
		{
			return m_AttachedFeedbackContext.GetShallDisplayMessageBox( messageClass );
		}

		//======================================================================
		IMessageList IFeedbackContext.InitActiveMessageList()
		{
			return m_AttachedFeedbackContext.InitActiveMessageList();
		}

		//======================================================================
		///<summary>
		/// Delegates to m_AttachedFeedbackContext 
		///</summary>
		//======================================================================
		public IBulkLoggingGate CreateBulkLoggingGate()
		{
			return m_AttachedFeedbackContext.CreateBulkLoggingGate();
		}

		//======================================================================
		///<summary>
		/// Delegates the call to the attached context.
		///</summary>
		//======================================================================
		IFeedbackContext IFeedbackContext.CreateSubcontext()
		{
			return m_AttachedFeedbackContext.CreateSubcontext();
		}

		//======================================================================
		///<summary>
		/// Delegates to m_AttachedFeedbackContext 
		///</summary>
		//======================================================================
		void IFeedbackContext.LanguageHasBeenSwitched()
		{
			m_AttachedFeedbackContext.LanguageHasBeenSwitched();
		}

		//======================================================================
		///<summary>
		/// Calls IFeedbackContext.LastMessage.
		///</summary>
		//======================================================================
		IMessageCell IFeedbackContext.LastMessage
		{
			get { return m_AttachedFeedbackContext.LastMessage; }
		}

		//======================================================================
		///<summary>
		/// Calls m_AttachedFeedbackContext.
		///</summary>
		//======================================================================
		IMessageCell IFeedbackContext.Log
		(
			string							serviceId,
			string							messageId,
			DisplayStrategy					displayStrategy,
			MessageCellParameters			messageCellParameters,
			string[]						attributes,
			IMessageCell					parentCell
		)
		{
			return m_AttachedFeedbackContext.Log( serviceId, messageId, displayStrategy,
				messageCellParameters, attributes, parentCell ?? ParentMessageCell);
		}

		//======================================================================
		///<summary>
		/// Calls m_AttachedFeedbackContext.
		///</summary>
		//======================================================================
		IMessageCell IFeedbackContext.Log
		(
			string							serviceId,
			string							messageId,
			DisplayStrategy					displayStrategy,
			MessageCellParameters			parameters
		)
		{
			if( m_AttachedFeedbackContext != null)
			{
				IMessageCell parentMessageCell = ParentMessageCell;
				if( parentMessageCell != null )
				{
					IMessageCell messageCell = null;
					try
					{
						messageCell = m_AttachedFeedbackContext.Log( serviceId, messageId, displayStrategy, parameters, null, parentMessageCell );
					}
					catch( ArgumentException aex )
					{
						String str = "Parent message " + parentMessageCell.MessageListViewText + " does not belong to the same feedback context";
						throw new InvalidOperationException( str, aex );
					}
					if( messageCell != null && messageCell.FeedbackMessageClass <= MessageClass.Warning )
					{
#if TRACE
						Trace.WriteLine( "|++   ### " + messageId + " - " + messageCell.Text );
#endif
					}

					return messageCell;
				}

				return m_AttachedFeedbackContext.Log( serviceId, messageId, displayStrategy, parameters);
			}

			return null;
		}

		//======================================================================
		///<summary>
		/// Calls m_AttachedFeedbackContext.
		///</summary>
		//======================================================================
		IMessageCell IFeedbackContext.LogDirect
		(
			MessageClass					type,
			int								serviceNumber,
			int								feedbackNumber,
			MultiLanguageString				coreText,
			MultiLanguageString				detailedText,
			bool							detailedTextContainsCoreinfo,
			ILocationNavigator				messageOrigin,
			int								helpId,
			string							helpFile,
			bool							doNotShowAgainCheckBox,
			MultiLanguageString				checkboxLabel,
			string							buttonCombination,
			int								buttonDefault,
			int								selectionIfInvisible,
			MultiLanguageString[]			buttons,
			string[]						attributes,
			IMessageCell					parentCell
		)
		{
			return m_AttachedFeedbackContext.LogDirect( type, serviceNumber, feedbackNumber, coreText, detailedText,
				detailedTextContainsCoreinfo, messageOrigin, helpId, helpFile, doNotShowAgainCheckBox, checkboxLabel,
				buttonCombination, buttonDefault, selectionIfInvisible, buttons, attributes, parentCell ?? ParentMessageCell);
		}

		//======================================================================
		///<summary>
		/// Calls m_AttachedFeedbackContext.
		///</summary>
		//======================================================================
		IMessageCell IFeedbackContext.LogDirect
		(
			MessageClass					type,
			int								serviceNumber,
			int								feedbackNumber,
			MultiLanguageString				coreText,
			MultiLanguageString				detailedText,
			bool							detailedTextContainsCoreinfo,
			ILocationNavigator				messageOrigin,
			int								helpId,
			string							helpFile,
			bool							doNotShowAgainCheckBox,
			MultiLanguageString				checkboxLabel,
			string							buttonCombination,
			int								buttonDefault,
			int								selectionIfInvisible,
			MultiLanguageString[]			buttons
		)
		{
			if( ParentMessageCell != null )
			{
				return m_AttachedFeedbackContext.LogDirect( type, serviceNumber, feedbackNumber, coreText, detailedText,
					detailedTextContainsCoreinfo, messageOrigin, helpId, helpFile, doNotShowAgainCheckBox,
					checkboxLabel, buttonCombination, buttonDefault, selectionIfInvisible, buttons, null, ParentMessageCell);
			}

			return m_AttachedFeedbackContext.LogDirect(type, serviceNumber, feedbackNumber, coreText, detailedText,
				detailedTextContainsCoreinfo, messageOrigin, helpId, helpFile, doNotShowAgainCheckBox, checkboxLabel,
				buttonCombination, buttonDefault, selectionIfInvisible, buttons);
		}

		//======================================================================
		///<summary>
		/// Calls m_AttachedFeedbackContext.
		///</summary>
		//======================================================================
		IMessageCell IFeedbackContext.LogDirect
		(
			MessageClass					type,
			int								serviceNumber,
			int								feedbackNumber,
			MultiLanguageString				coreText,
			MultiLanguageString				detailedText,
			bool							detailedTextContainsCoreinfo,
			ILocationNavigator				messageOrigin
		)
		{
			if( ParentMessageCell != null )
			{
				return m_AttachedFeedbackContext.LogDirect( type, serviceNumber, feedbackNumber, coreText,
					detailedText, detailedTextContainsCoreinfo, messageOrigin, 0, null, false, null,
					"OK", 0, 0, null, null, ParentMessageCell);
			}

			return m_AttachedFeedbackContext.LogDirect(type, serviceNumber, feedbackNumber, coreText,
				detailedText, detailedTextContainsCoreinfo, messageOrigin );
		}

		//======================================================================
		///<summary>
		/// Calls m_AttachedFeedbackContext.
		///</summary>
		//======================================================================
		string IFeedbackContext.Name
		{
			get { return m_AttachedFeedbackContext?.Name;}
			set { m_AttachedFeedbackContext.Name = value; }
		}

		//======================================================================
		///<summary>
		/// Calls m_AttachedFeedbackContext.
		///</summary>
		//======================================================================
		void IFeedbackContext.RegisterMessageListView( IMessageListView messageListView )
		{
			m_AttachedFeedbackContext.RegisterMessageListView( messageListView );
		}

		//======================================================================
		///<summary>
		/// Calls m_AttachedFeedbackContext.
		///</summary>
		//======================================================================
		void IFeedbackContext.SetShallAddToMessageList( bool newValue )
		{
			m_AttachedFeedbackContext.SetShallAddToMessageList( newValue );
		}

		//======================================================================
		///<summary>
		/// Calls m_AttachedFeedbackContext.
		///</summary>
		//======================================================================
		void IFeedbackContext.SetShallAddToMessageList( MessageClass messageClass, bool newValue )
		{
			m_AttachedFeedbackContext.SetShallAddToMessageList( messageClass, newValue );
		}

		//======================================================================
		///<summary>
		/// Calls m_AttachedFeedbackContext.
		///</summary>
		//======================================================================
		void IFeedbackContext.SetShallDisplayMessageBox( bool newValue )
		{
			m_AttachedFeedbackContext.SetShallDisplayMessageBox( newValue );
		}

		//======================================================================
		///<summary>
		/// Calls m_AttachedFeedbackContext.
		///</summary>
		//======================================================================
		void IFeedbackContext.SetShallDisplayMessageBox( MessageClass messageClass, bool newValue )
		{
			m_AttachedFeedbackContext.SetShallDisplayMessageBox( messageClass, newValue );
		}

		//======================================================================
		///<summary>
		/// Calls m_AttachedFeedbackContext.
		///</summary>
		//======================================================================
		void IFeedbackContext.SetTitle( string id, Type resourceClass, params object[] parameters )
		{
			m_AttachedFeedbackContext.SetTitle( id, resourceClass, parameters );
		}

		//======================================================================
		///<summary>
		/// Calls m_AttachedFeedbackContext.
		///</summary>
		//======================================================================
		bool IFeedbackContext.SilentMode
		{
			get { return m_AttachedFeedbackContext.SilentMode; }
			set { m_AttachedFeedbackContext.SilentMode = value; }
		}

		//======================================================================
		///<summary>
		/// Calls m_AttachedFeedbackContext.
		///</summary>
		//======================================================================
		string IFeedbackContext.Title
		{
			get { return m_AttachedFeedbackContext.Title; }
		}

		//======================================================================
		///<summary>
		/// Calls m_AttachedFeedbackContext.
		///</summary>
		//======================================================================
		MultiLanguageString IFeedbackContext.TitleMultiLanguageString
		{
			get { return m_AttachedFeedbackContext.TitleMultiLanguageString; }
			set { m_AttachedFeedbackContext.TitleMultiLanguageString = value; }
		}

		//======================================================================
		///<summary>
		/// Calls m_AttachedFeedbackContext.
		///</summary>
		//======================================================================
		void IFeedbackContext.UnregisterMessageListView( IMessageListView messageListView )
		{
			m_AttachedFeedbackContext.UnregisterMessageListView( messageListView );
		}

		//======================================================================
		///<summary>
		/// Calls m_AttachedFeedbackContext.
		///</summary>
		//======================================================================
		void IFeedbackContext.EndMassLog()
		{
			m_AttachedFeedbackContext.EndMassLog();
		}

		//======================================================================
		///<summary>
		/// Calls m_AttachedFeedbackContext.
		///</summary>
		//======================================================================
		void IFeedbackContext.FlushMassLog()
		{
			m_AttachedFeedbackContext.FlushMassLog();
		}

		//======================================================================
		///<summary>
		/// Calls m_AttachedFeedbackContext.
		///</summary>
		//======================================================================
		void IFeedbackContext.StartMassLog()
		{
			m_AttachedFeedbackContext.StartMassLog();
		}

		//======================================================================
		///<summary>
		/// Calls m_AttachedFeedbackContext.
		///</summary>
		//======================================================================
		void IFeedbackContext.MakeMessageListViewsVisible()
		{
			m_AttachedFeedbackContext.MakeMessageListViewsVisible();
		}

		#endregion IFeedbackContext Members

	}
}
