/*
 * Presents one modify or force value of a printed variable line. Value tries to build a debug
 * value from the stored constant, attach it to the line's debug data address and format it with
 * the line's default format. If that is not possible, it falls back to the raw input string. The
 * storage's job (Modify or Force) selects the attribute id used to find the value's error info in
 * the line's Properties, and decides whether a trigger name is shown. Dispose only drops the
 * storage and line references.
 */
using System;

using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.Model.Debugging;
using Siemens.Welrator.Lang.VatService.Businesslogic.StorageHandling;
using Siemens.Welrator.Lang.VatService.Businesslogic.StorageHandling.DebugObjectsInitializers.ObjectAttachment;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Welrator.PlcLanguages.VatService.Converter;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.PlcLanguages.VatService.Printing
{
	/// <summary> Implements IVarValue </summary>
	internal class VarValuePrinting : IVarValuePrinting, IDisposable
	{
		#region Fields

		private VarLinePrinting m_VarLinePrinting; // is null after dispose called
		private IVarValueStorage m_Storage; // is null after dispose called

		// for manual dispose policy support
		private bool m_IsDisposed;
		private bool m_IsDisposing;

		#endregion

		#region Properties

		internal bool IsDisposed
		{
			get { return m_IsDisposed; }
		}

		internal bool IsDisposing
		{
			get { return m_IsDisposing; }
		}

		public String Value
		{
			get
			{
				// A new debug value is built on every read, and the using block disposes it after
				// its output string is taken.
				using (IDebugValue debugValue = LoadDebugValue())
				{
					//this may happen during initialize!
					if (debugValue == null)
					{
						// A null result comes from several cases, such as a faulty constant, no
						// reference, no address or a misfit; in each case the value prints as
						// typed.
						return m_Storage.InputString;
					}
					return debugValue.OutputString;
				}
			}
		}

		private IDebugValue LoadDebugValue()
		{
			IDebugValue debugValue = null;

			// The Properties entry under "ModifyValue" or "ForceValue" holds the error info. The
			// adapters use the same id strings, so a faulty value blocks the debug value.
			IErrorInfo errorInfo = (IErrorInfo)m_VarLinePrinting.Properties[AttributeId];

			//we do not load the IDebugValue if the Constant is faulty
			if ((m_Storage.RefId > 0) && (errorInfo.ErrorState != ErrorState.Error))
			{
				// The constant is resolved through the table's ident manager and turned into a
				// debug value by the table's debug device.
				IConstant constant = (IConstant)m_VarLinePrinting.Table.IdentManager.Get(m_Storage.RefId);
				debugValue = m_VarLinePrinting.Table.DebugDevice.CreateDebugValue(constant);

				//check whether there is an operand address and the IDebugValue is fittable for it.
				if ((m_VarLinePrinting.Address.DebugDataAddress == null) ||
				    (debugValue.IsFitForDataAddress(m_VarLinePrinting.Address.DebugDataAddress) != null))
				{
					// A non-null result from IsFitForDataAddress is treated as a misfit, and so is
					// a line with no debug data address. In both cases the debug value is disposed
					// here, because the caller only receives null.
					debugValue.Dispose();
					return null;
				}

				// Attached to the address before the output format is set, so OutputString is
				// formatted for that operand.
				debugValue.AttachDataAddress(m_VarLinePrinting.Address.DebugDataAddress);
				debugValue.OutputFormat = m_VarLinePrinting.DefaultFormat;
			}
			// Also null when RefId is 0 or the value's error state is Error.
			return debugValue;
		}

		public String InputString
		{
			get { return m_Storage.InputString; }
		}

		public IConstant Constant
		{
			get
			{
				if (m_Storage == null)
				{
					return null;
				}
				// A RefId of 0 means no constant is referenced.
				if (m_Storage.RefId == (UInt32)0)
				{
					return null;
				}
				return (IConstant)m_VarLinePrinting.Table.IdentManager.Get(m_Storage.RefId);
			}
		}

		public String TriggerName
		{
			get
			{
				// Force values have no trigger, so an empty string is shown.
				if (m_Storage.Job == VatJob.Force)
				{
					return String.Empty;
				}
				else
				{
					// The stored trigger name is mapped to a resource key through the converter's
					// dictionary and then localized from the viewer resources. A name missing from
					// the dictionary makes the indexer throw.
					MultiLanguageString triggerName =
						VatService.GetMultiLanguageString(
							VatTriggerTypeConverter.TriggerNameToResourceNameDictionary[m_Storage.TriggerName],
							"Siemens.Welrator.Lang.VATViewer.dll",
							"Siemens.Welrator.PlcLanguages.VATViewer.VATViewerView");
					return triggerName.ToString();
				}
			}
		}

		/// <summary> Gets an internal storage object.</summary>
		internal IVarValueStorage Storage
		{
			get { return m_Storage; }
		}

		/// <summary> Returns if this object is empty or not. </summary>
		public bool IsEmpty
		{
			get
			{
				// No storage, as after Dispose, counts as empty.
				if (m_Storage == null)
				{
					return true;
				}

				if ((m_Storage == null) ||
				    (m_Storage.IsEmpty == true))
				{
					return true;
				}
				return false;
			}
		}

		/// <summary> Returns a string used as Key for Getting Properties. </summary>
		private String AttributeId
		{
			get
			{
				// Null after Dispose or for a job that is neither Modify nor Force.
				if (m_Storage == null)
				{
					return null;
				}
				else if (m_Storage.Job == VatJob.Modify)
				{
					return "ModifyValue";
				}
				else if (m_Storage.Job == VatJob.Force)
				{
					return "ForceValue";
				}
				return null;
			}
		}

		#endregion

		#region Constructors

		/// <summary> Constructs VarValue </summary>
		public VarValuePrinting(VarLinePrinting line, IVarValueStorage valueStorage)
		{
			// Both the line and the storage are required.
			if (line == null)
				throw new ArgumentNullException("line");

			if (valueStorage == null)
				throw new ArgumentNullException("valueStorage");

			m_VarLinePrinting = line;
			m_Storage = valueStorage;
		}

		#endregion

		#region Public Methods

		#region ManualDisposingPolicy

		public void Dispose()
		{
			// Repeated or nested Dispose calls return without doing anything.
			if (m_IsDisposed || m_IsDisposing)
				return;

			m_IsDisposing = true;
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		#endregion

		#endregion

		#region private and protected methods

		/// <summary>The basic disposable pattern</summary>
		/// <param name="cleanManagedResources">TRUE to clean managed resources</param>
		private void Dispose(bool cleanManagedResources)
		{
			if (cleanManagedResources)
			{
				// The references are only dropped. Afterwards Constant returns null and IsEmpty
				// returns true, while Value, InputString and TriggerName can no longer be read.
				m_Storage = null;
				m_VarLinePrinting = null;

				m_IsDisposed = true;
			}
		}

		#endregion //private and protected methods

	}
}
