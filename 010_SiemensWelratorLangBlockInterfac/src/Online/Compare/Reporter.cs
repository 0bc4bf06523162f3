/*
 * Adapts a comparison item to the block compare feedback interface, turning its conflict flags
 * into a message id and message arguments. GenerateMessageCell first adjusts the flags for
 * deletions, then picks the message from the flags and the edit reason and logs it to the feedback
 * context. Combine links a reporter to a target with the same flags so the target item's name can
 * appear in the message.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using System;

namespace Siemens.Welrator.Lang.BlockInterface.Online.Compare
{
	using BlockCompare = Siemens.Welrator.PlcLanguages.BlockLogic.BlockCompare;

	internal class Reporter : IReportable
	{
		internal BaseComparison ComparisonItem { get; private set; }

		/// <summary>
		/// Set by Combine when the target has identical conflict flags; supplies the second name in
		/// messages.
		/// </summary>
		internal Reporter TargetReporter { get; private set; }

		internal Reporter(BaseComparison comparisonItem)
		{
			ComparisonItem = comparisonItem;
		}

		object IReportable.UniqueIdentifier
		{
			get
			{
				return ComparisonItem.UniqueIdentifier;
			}
		}

		string IReportable.ParentIdString
		{
			get
			{
				// Always empty; the setter ignores values.
				return string.Empty;
			}
			set
			{
			}
		}

		IMessageCell IReportable.GenerateMessageCell(IFeedbackContext feedbackContext, BlockCompare.EditReason reason, string[] msgAttributes)
		{
			IMessageCell result = null;
			// Without a feedback context nothing is logged and null is returned.
			if (feedbackContext != null)
			{
				// Runs before GetMessageInfo because a Name flag added here changes which message
				// is picked.
				CorrectItemConflict(reason);
				string msgId;
				object[] messageInfo = GetMessageInfo(reason, out msgId);
				MessageCellParameters options = new MessageCellParameters(null, string.Empty, false, messageInfo);
				result = feedbackContext.Log("BlockCompareFeedback", msgId, DisplayStrategy.Default, options, msgAttributes, null);
			}
			return result;
		}

		bool IReportable.Combine(IReportable target)
		{
			Reporter reporter = target as Reporter;
			// A target with different flags is not linked, but a reporter linked earlier keeps its
			// target, so the result stays true.
			if (reporter != null && ComparisonItem.Conflict == reporter.ComparisonItem.Conflict)
			{
				TargetReporter = reporter;
			}
			return TargetReporter != null;
		}

		internal string GetMessageInfo(BlockCompare.EditReason reason)
		{
			string msgId;
			// Only the message id is returned; the arguments are discarded.
			this.GetMessageInfo(reason, out msgId);
			return msgId;
		}

		internal bool IsConflictSet(Reporter.ConflictType conflictType)
		{
			return ComparisonItem.IsConflictSet(conflictType);
		}

		private object[] GetMessageInfo(BlockCompare.EditReason reason, out string msgId)
		{
			object[] result = null;
			InterfaceItemComparison interfaceItemComparison = ComparisonItem as InterfaceItemComparison;
			if (interfaceItemComparison != null)
			{
				InterfaceItemComparison targetComparison = ((TargetReporter != null) ? (TargetReporter.ComparisonItem as InterfaceItemComparison) : null);
				string name = ((interfaceItemComparison.InterfaceItem != null) ? interfaceItemComparison.InterfaceItem.Name : string.Empty);
				string targetName = (((targetComparison != null) ? targetComparison.InterfaceItem : null) != null) ? targetComparison.InterfaceItem.Name : string.Empty;
				// Name conflicts and any reason other than Add or Insert use the generic parameter
				// message built from the reason, with the item and target names.
				if (IsConflictSet(Reporter.ConflictType.Name) || (reason != BlockCompare.EditReason.Add && reason != BlockCompare.EditReason.Insert))
				{
					msgId = IdHelper.Gen("INTERFACEPARAM", reason);
					result = new object[]
					{
						name,
						targetName,
						"",
						"",
						name
					};
				}
				else if (IsConflictSet(Reporter.ConflictType.LocalId))
				{
					// For Add or Insert without a name conflict, a local id difference takes
					// precedence over UDA and all other flags.
					msgId = "ID_CHANGE_INTERFACEPARAM_HMI_INTERNAL";
					result = new object[]
					{
						name,
						targetName,
						"",
						"",
						name
					};
				}
				else if (IsConflictSet(Reporter.ConflictType.Udas))
				{
					// Uses the attribute key recorded by the UDA comparison; the message takes its
					// display name and the member name.
					string changedUdaDisplayName = interfaceItemComparison.GetChangedUdaDisplayName();
					msgId = "ID_CHANGE_INTERFACEPARAM_UA";
					result = new object[]
					{
						changedUdaDisplayName,
						name
					};
				}
				else
				{
					// Among the remaining flags the first match in this order picks the key, so a
					// data type conflict hides all others. Example: DataType together with Comment
					// yields INTERFACEPARAM_DT. With no match the key falls back to
					// INTERFACEPARAM_UNKNOWN.
					string messageKey = string.Empty;
					result = new object[]
					{
						name,
						"",
						name,
						interfaceItemComparison.CompareCulture
					};
					if (IsConflictSet(Reporter.ConflictType.DataType))
					{
						messageKey += "INTERFACEPARAM_DT";
					}
					else if (IsConflictSet(Reporter.ConflictType.ArrayBounds))
					{
						messageKey += "INTERFACEPARAM_AB";
					}
					else if (IsConflictSet(Reporter.ConflictType.StringLength))
					{
						messageKey += "INTERFACEPARAM_SL";
					}
					else if (IsConflictSet(Reporter.ConflictType.InitialValue))
					{
						messageKey += "INTERFACEPARAM_IV";
					}
					else if (IsConflictSet(Reporter.ConflictType.RetainAttribute))
					{
						messageKey += "INTERFACEPARAM_RA";
					}
					else if (IsConflictSet(Reporter.ConflictType.HmiAccessible))
					{
						messageKey += "INTERFACEPARAM_HA";
					}
					else if (IsConflictSet(Reporter.ConflictType.HmiVisible))
					{
						messageKey += "INTERFACEPARAM_HV";
					}
					else if (IsConflictSet(Reporter.ConflictType.HmiReadonly))
					{
						messageKey += "INTERFACEPARAM_HR";
					}
					else if (IsConflictSet(Reporter.ConflictType.Position))
					{
						messageKey += "INTERFACEPARAM_CP";
					}
					else if (IsConflictSet(Reporter.ConflictType.Comment))
					{
						messageKey += "INTERFACEPARAM_CT";
					}
					else if (IsConflictSet(Reporter.ConflictType.SetPoint))
					{
						messageKey += "INTERFACEPARAM_SP";
					}
					else if (IsConflictSet(Reporter.ConflictType.BlockType))
					{
						messageKey = "ARRAYDB_DB";
					}
					else if (IsConflictSet(Reporter.ConflictType.ExternalTypeInitialValue))
					{
						messageKey = "INTERFACEPARAM_TYPE_IV";
					}
					msgId = IdHelper.Gen(string.IsNullOrEmpty(messageKey) ? "INTERFACEPARAM_UNKNOWN" : messageKey, reason);
				}
			}
			else
			{
				// Items that are not interface members report block-level conflicts, always with
				// the Add reason, and get no message arguments.
				string messageKey = string.Empty;
				if (IsConflictSet(Reporter.ConflictType.ExtensionMemoryActive))
				{
					messageKey = "EXTENSIONMEMORYACTIVE";
				}
				else if (IsConflictSet(Reporter.ConflictType.ExtensionMemoryPropertyRetainEnabled))
				{
					messageKey = "EXTENSIONMEMORYPROPERTY_RETAINENABLED";
				}
				else if (IsConflictSet(Reporter.ConflictType.ExtensionMemoryPropertyRetainSize))
				{
					messageKey = "EXTENSIONMEMORYPROPERTY_RETAINSIZE";
				}
				else if (IsConflictSet(Reporter.ConflictType.ExtensionMemoryPropertyVolatileSize))
				{
					messageKey = "EXTENSIONMEMORYPROPERTY_VOLATILESIZE";
				}
				else if (IsConflictSet(Reporter.ConflictType.ArrayDataBlockType))
				{
					messageKey = "ARRAYDB_TYPE";
				}
				else if (IsConflictSet(Reporter.ConflictType.ArrayDataBlockUpperBound))
				{
					messageKey = "ARRAYDB_UPPERBOUND";
				}
				else if (IsConflictSet(Reporter.ConflictType.BlockType))
				{
					messageKey = "ARRAYDB_DB";
				}
				msgId = IdHelper.Gen(string.IsNullOrEmpty(messageKey) ? "INTERFACEPARAM_UNKNOWN" : messageKey, BlockCompare.EditReason.Add);
			}
			return result;
		}

		private void CorrectItemConflict(BlockCompare.EditReason reason)
		{
			InterfaceItemComparison interfaceItemComparison = ComparisonItem as InterfaceItemComparison;
			// Deleted interface members are given a Name conflict so their message takes the
			// generic branch with the edit reason.
			if (interfaceItemComparison != null && (reason == BlockCompare.EditReason.Delete || reason == BlockCompare.EditReason.Insert_Delete))
			{
				ComparisonItem.SetConflict(Reporter.ConflictType.Name);
			}
		}

		/// <summary>
		/// Flags enum: each conflict is its own bit, so several can be set in one value and 0 means
		/// none.
		/// </summary>
		[Flags]
		internal enum ConflictType
		{
			Name = 1,
			DataType = 2,
			RelativeOffset = 4,
			InitialValue = 8,
			Comment = 16,
			RetainAttribute = 32,
			Children = 64,
			LocalId = 128,
			ExtensionMemoryActive = 256,
			ExtensionMemoryPropertyRetainEnabled = 512,
			ExtensionMemoryPropertyRetainSize = 1024,
			ExtensionMemoryPropertyVolatileSize = 2048,
			ArrayDataBlockType = 4096,
			ArrayDataBlockUpperBound = 8192,
			HmiVisible = 32768,
			HmiAccessible = 65536,
			SetPoint = 131072,
			Position = 262144,
			Offset = 524288,
			BlockType = 1048576,
			ArrayBounds = 2097152,
			ExternalTypeInitialValue = 4194304,
			StringLength = 8388608,
			HmiReadonly = 16777216,
			Udas = 33554432,
			// Members the callers name that this copy lacked.
			NoConflict = None,
			None = 0,
		}
	}
}
