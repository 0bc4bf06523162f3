namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using System.Linq;
    using Siemens.Automation.Basics;
    using Siemens.Automation.CommonServices;
    using Siemens.Automation.DomainServices;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.Security.AuditLog;
    using Siemens.Welrator.Lang.BlockLogic.DOL.Online;
    using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download;
    using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Model;
    using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v05;
    using static Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.PlusLoadContextData;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.BlockLogic.Online;
    using Siemens.Welrator.PlcLanguages.LanguageManagement;
    using Siemens.Welrator.PlcLanguages.Online;
    using Siemens.Welrator.Lang.Utilities;

	/// <summary>
	/// Responsible for writing log entries for download events
	/// </summary>
	internal class AuditLogger
	{
        /// <summary>
        /// Audit Log Writer
        /// </summary>
        private IAuditLogWriter m_AuditLogWriter;

        /// <summary>
        /// Holds log message which are not yet logged
        /// </summary>
        private IDictionary<int, StringBuilder> m_Messages = new Dictionary<int, StringBuilder>();

        /// <summary>
        /// Instantiates an AuditLogger
        /// </summary>
        /// <param name="workingContext">needed to retrieve a AuditLogWriterInstance from dlc resolver</param>
		public AuditLogger(IWorkingContext workingContext)
        {
            if (workingContext == null)
            {
                throw new ArgumentNullException(nameof(workingContext));
            }

            // Any failure here is raised from the constructor, so a logger object always holds a
            // writer.
            m_AuditLogWriter = workingContext.DlcResolver.Get<IAuditLogWriter>("Siemens.Automation.Security.AuditLog.AuditLogWriter");
            if (m_AuditLogWriter == null)
            {
                throw new InvalidOperationException("DlcResolver.Get<IAuditLogWriter> failed");
            }
        }

        /// <summary>
        /// Instantiates an AuditLogger with a given AuditLogWriter (Defaulting is resolved by the caller)
        /// </summary>
        /// <param name="auditLogWriter">the AuditLogWriter. Must not be null</param>
        public AuditLogger(IAuditLogWriter auditLogWriter)
        {
            m_AuditLogWriter = auditLogWriter ?? throw new ArgumentNullException(nameof(auditLogWriter));
        }

        /// <summary>
        /// Indicates whether the audit log is disabled or not
        /// </summary>
        public bool IsAuditLogDisabled => !m_AuditLogWriter.IsAuditLogEnabled();

        /// <summary>
        /// Logs download start event. 
        /// </summary>
        /// <param name="context">load context containing infos to log</param>
		public void LogSwDownloadStart(IPlusLoadContext context)
        {
            if (IsAuditLogDisabled)
            {
                return;
            }

            var target = context.LoadConnection.DomainServiceLoadConnection.OnlineName;
            var loadConnInfo = context.LoadConnection.DomainServiceLoadConnection.AccessService<ILoadConnectionInfo>();
            if (loadConnInfo == null)
            {
                throw new NotSupportedException("loadConnectionInfo cannot be null");
            }

            // Address is usually IP or Profibus Address
            var address = loadConnInfo.DisplayAddress;
            // When a STOP is required the log says STOP even if the CPU reports RUN.
            bool isRun = context.CPUinRun && !context.LoadContextData.DownloadInStopRequired;
            string targettState = isRun ? "RUN" : "STOP";
            
            var command = context.LoadContextData.Command;
            var isUpgradeDownload = context.IsUpgradeDownload;
            string downloadType = command.ToString();
            if (isUpgradeDownload)
            {
                // Example: a command whose text is "Full" with an upgrade gives "Full-Version
                // upgrade".
                downloadType += "-Version upgrade";
            }

            var msg = "Software download started to target PLC: " + target + 
                      " with address " + address +
                      "\r\n\t\t" +
                      "Operating mode during download: " + targettState +
                      "\r\n\t\t" +
                      "Type of download: " + downloadType;

            m_AuditLogWriter.Info(EventCategory.OBJECT_TRANSFERRED, msg);
        }

		/// <summary>
		/// Logs download end event.
		/// </summary>
		/// <param name="context">load context containing infos to log</param>
		/// <param name="withoutErrors">is true when the software download was successfull</param>
		public int LogSwDownloadFinished(IPlusLoadContext context, bool withoutErrors)
		{
		    // -1 means no entry was started, either because the audit log is off or because the
		    // download failed.
		    int staticLogId = -1;
            if (IsAuditLogDisabled)
		    {
		        return staticLogId;
		    }

			// On success the entry is only started here and is not written yet; the caller has to
			// finish it with FinalizeLogEntry using the returned id.
			if (withoutErrors)
			{
				// Retrieve signature of downloaded software
				staticLogId = StartLogEntry("Software download succeeded.");
				AddToLogEntry(staticLogId, "\r\n\t\t" + "Software Signature after Download: " + GetCheckSumString(context));

			}
			else
			{
				var logMessage = GetDownLoadErrorMessage(context);
				// A failure is written straight away, so it needs no id.
				m_AuditLogWriter.Fail(EventCategory.OBJECT_TRANSFERRED, logMessage);
			}

		    return staticLogId;
		}

		private static string GetDownLoadErrorMessage(IPlusLoadContext context)
		{
			IMessageList list = context.MessagePathFactory.FeedbackContext.ActiveMessageList;
			IMessageCell parent = context.ParentMessageCell;
			int dependentIndex;
			
			// Climbs from the context's message cell towards the root until one of them is found
			// in the active list. The null check runs only after IndexOf, so the first cell is
			// always looked up.
			do
			{
				dependentIndex = list.IndexOf(parent);
				parent = parent.ParentMessage;
				
			} while (dependentIndex == -1 && parent != null);

			// If no cell in the chain is in the list, only the last message is examined.
			if (dependentIndex == -1)
			{
				// Search for messages starting from end of message list
				dependentIndex = Math.Max(list.Count - 1, 0);
			}

			StringBuilder logMessageBuilder = new StringBuilder("Software download aborted with error:\r\n");


			// Starting from dependent index walk through message cells up to last message in list
			// and log the error messages of every message cell that contains errors
			for(int messageCellIndex = dependentIndex; messageCellIndex < list.Count; messageCellIndex++)
			{
				IMessageCell messageCell = list[messageCellIndex];
				if (messageCell != null && messageCell.ErrorCount > 0)
				{
					// Walk through message cells and search for error messages. As soon as error message
					// is found write it to log message. If the error message has error message children
					// also walk and retrieve these message error message object
					GetErrorMessagesRecursive(logMessageBuilder, messageCell);
				}
			}

		    // The closing line depends only on whether the CPU was in RUN, not on what actually
		    // happened on the controller.
		    logMessageBuilder.AppendLine(context.CPUinRun ? 
				"\t\tPLC software content was rolled back" : 
				"\t\tPLC was left in an inconsistent state");

			return logMessageBuilder.ToString();
	    }

		/// <summary>
		/// Goes depth first, so error text comes out parent before child, in list order.
		/// </summary>
		private static void GetErrorMessagesRecursive(StringBuilder logMessageBuilder, IMessageCell message)
		{
			if (message.IsError())
			{
				logMessageBuilder.AppendLine("\t\t" + message.Text);
			}

			if (message.ChildrenMessage == null)
			{
				return;
			}

			foreach(IMessageCell childMsg in message.ChildrenMessage)
			{
				GetErrorMessagesRecursive(logMessageBuilder, childMsg);
			}
		}

		/// <summary>
		/// Logs download objects. A list of loaded and deleted objects is logged.
		/// </summary>
		/// <param name="context">load context containing infos to log</param>
		/// <param name="loadedBlocks">list of loaded blocks</param>
		/// <param name="deletedBlocks">list of deleted blocks</param>
		public void LogDownloadObjects(IPlusLoadContext context,
									  List<IPlusDownloadItem> loadedBlocks,
									  List<IPlusDownloadItem> deletedBlocks)
		{
			if (IsAuditLogDisabled)
			{
				return;
			}

			var logMessage = "Software objects downloaded(+) / deleted(-):";

			logMessage += GetLoadItemListAsString(context.LoadContextData, loadedBlocks, "+");
			logMessage += GetLoadItemListAsString(context.LoadContextData, deletedBlocks, "-");

			m_AuditLogWriter.Info(EventCategory.OBJECT_TRANSFERRED, logMessage);
		}

		private string GetLoadItemListAsString(IPlusLoadContextData contextData, 
													List<IPlusDownloadItem> downloadItems, 
													string prefix)
		{
			string retValue = string.Empty;
			// A null list adds nothing to the message; it is not treated as an error.
			if (downloadItems == null)
			{
				return retValue;
			}

			foreach(var downloadItem in downloadItems)
			{
				string name = string.Empty;

				if (downloadItem is PlusDownloadBlock)
				{
                    var blockId = downloadItem.Id as OnlineRid;
                    if (blockId == null)
					{
						// Items whose id is of an unexpected type are left out of the log
						// entirely.
						continue;
					}

					// The offline model is tried first and the online model is used as a fallback;
					// a block known to neither makes the next line throw.
					var blockDescription = contextData.OfflineModel.GetBlockDescription(blockId) ??
										   contextData.OnlineModel.GetBlockDescription(blockId);
					name = blockDescription.Name;
				}
				else if (downloadItem is PlusDownloadTagTable)
				{
                    var tagTableId = downloadItem.Id as TagTableID;
                    if (tagTableId == null)
					{
						continue;
					}

					var tagTableDescription = contextData.OfflineModel.GetTagTableDescription(tagTableId) ??
											  contextData.OnlineModel.GetTagTableDescription(tagTableId);
					name = tagTableDescription.Name;
				}
				else if(downloadItem is PlusDownloadProgramUnit)
				{
                    var programUnitId = downloadItem.Id as UnitID;

					if (programUnitId == null)
					{
						continue;
					}

					var programUnitDescription = contextData.OfflineModel.GetProgramUnitDescription(programUnitId) ??
												 contextData.OnlineModel.GetProgramUnitDescription(programUnitId);
					name = programUnitDescription.Name;
				}

				// Item kinds not handled above still get a line, but with an empty name.
				retValue += "\r\n\t\t " + prefix + " " + name;
			}

			return retValue;
		}

		#region Multi Line LogCalls

		/// <summary>
		/// Multi-Line Log calls start a log entry
		/// </summary>
		/// <param name="firstMessagePart">first part of an event log message</param>
		/// <returns>multi-line message Id, -1 if the audit log is disabled</returns>
		public int StartLogEntry(string firstMessagePart = null)
		{
			if (IsAuditLogDisabled)
			{
				return -1;
			}

			// Ids start at 1 and reuse the lowest free value, so -1 never clashes with a real id.
			int id = GetNextFreeMessageId();

			// A null first part gives an empty builder.
			m_Messages[id] = new StringBuilder(firstMessagePart);

			return id;
		}

		/// <summary>
		/// Multi-Line Log calls add a message part to the log entry. If the message Id is not known, that call is discarded
		/// </summary>
		/// <param name="id">multi-line message Id</param>
		/// <param name="messagePart">part to add to the message</param>
		public void AddToLogEntry(int id, string messagePart)
		{
			if (IsAuditLogDisabled)
			{
				return;
			}

			StringBuilder builder;
			if (m_Messages.TryGetValue(id, out builder))
			{
				builder.Append(messagePart);
			}
		}

        /// <summary>
        /// Multi-Line Log call finishes log entry. If the message Id is not known, the call is discarded.
        /// </summary>
        /// <param name="id">multi-line message Id</param>
        /// <param name="logCategory">info/warning/error category</param>
        /// <param name="eventCategory">AuditLog event category</param>
        /// <param name="finalMessagePart">message part to add, can be null if no final part available</param>
        public void FinalizeLogEntry(int id, AuditLogCategory logCategory, EventCategory eventCategory, string finalMessagePart = null)
	    {
	        // Unknown ids, including -1, are ignored without any error.
	        if (IsAuditLogDisabled || !m_Messages.ContainsKey(id))
	        {
	            return;
	        }

	        m_Messages[id].Append(finalMessagePart);

            switch (logCategory)
            {
                case AuditLogCategory.Info:
                    m_AuditLogWriter.Info(eventCategory, m_Messages[id].ToString());
                    break;
                case AuditLogCategory.Warning:
                    m_AuditLogWriter.Warning(eventCategory, m_Messages[id].ToString());
                    break;
                case AuditLogCategory.Fail:
                    m_AuditLogWriter.Fail(eventCategory, m_Messages[id].ToString());
                    break;
                case AuditLogCategory.Success:
                    m_AuditLogWriter.Success(eventCategory, m_Messages[id].ToString());
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(logCategory), logCategory, null);
            }

            // not strictly necessary, in case many log calls are made no longer needed message Ids will be removed
            m_Messages.Remove(id);
        }

#endregion

		/// <summary>
		/// Gets an Id for log purposes
		/// </summary>
		/// <returns>the Id to be associated with a log message</returns>
		private int GetNextFreeMessageId()
		{
			int result = 0;
			// Pre-increment means 0 is never returned, and the loop stops at the first gap.
			while (m_Messages.ContainsKey(++result))
			{
			}
			return result;
		}

		/// <summary>
		/// Gets the current checsum of the download
		/// </summary>
		/// <param name="context">the download context</param>
		/// <returns>string representing the checksum of the download. "null" if it is not available</returns>
		private static string GetCheckSumString(IPlusLoadContext context)
		{
			ICoreObject offlineTarget = ProgramInformation.GetProgramInformationObject(context.LoadConnection.OfflineTarget);
			var c = ContainerChanges.GetCheckSumRawData(offlineTarget, TransformatorFactory.GetDownloadTransformator(context));
			// A missing signature or one made only of zero bytes is logged as the literal "null"
			// in quotes; otherwise it is logged as hyphen-separated hex, for example "0A-1F".
			return c.Item2 == null || c.Item2.All(b => b == 0) ? "\"null\"" : BitConverter.ToString(c.Item2);
		}
    }
}
