/*
 * Wraps an FLD exchange content object so that each data update first writes a text dump of the
 * exchange net to a log file, then lets the base class carry on. Create returns the object it was
 * given unchanged when LoggerConfig.LogDataIsActive is false, so no logger is built at all. When
 * logging is active, GetNewBaseNet builds a NetLoggerEOM that holds a FactoryLoggerEOM, the ident
 * manager and the compile unit ref id. LogData casts ExchangeNet to ILogContentEOM, so the net
 * must implement that interface. The file preamble is used twice: as the first line of the dump
 * and as the input for the log file name.
 */
using System;
using System.IO;
using Siemens.Automation.Basics.Collections;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Exchange;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.FLDEOM;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.EOM;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.EOM.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLDNetSerialization.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Logger.EOM.Impl;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Logger.Algorithm;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Logger.EOM
{
	internal class FLDLoggerEOM : FLDBaseEOM
	{
		/// <summary>
		/// Must not be blank; it is written as the "Context:" line and also decides the log file
		/// name.
		/// </summary>
		private string m_FilePreamble;
		private IIdentManager m_IdentManager;
		private int m_CompileUnitRefId;

		/// <summary>
		/// Protected, so instances only come from Create. A null, empty or whitespace-only preamble
		/// is rejected with ArgumentNullException.
		/// </summary>
		protected FLDLoggerEOM(IFLDEOMNet parent, IErrorFeedback errorFeedback, IExchangeFLDContentEOM fldExchangeToDecorate, SerializationSzenario szenario, string filePreamble, IIdentManager identManager, int compileUnitRefId)
			: base(parent, errorFeedback, fldExchangeToDecorate, szenario)
		{
			if (string.IsNullOrWhiteSpace(filePreamble))
				throw new ArgumentNullException("filePreamble");
			if (identManager == null)
				throw new ArgumentNullException("identManager");

			this.m_FilePreamble = filePreamble;
			this.m_IdentManager = identManager;
			this.m_CompileUnitRefId = compileUnitRefId;
		}

		protected override NetBaseEOM GetNewBaseNet()
		{
			// AddNet is passed as a delegate, so the decorated exchange only creates its net when
			// NetLoggerEOM invokes it.
			return new NetLoggerEOM(this, () => { return this.FldExchangeToDecorate.AddNet(); }, new FactoryLoggerEOM(), this.ErrorFeedback, this.m_IdentManager, this.m_CompileUnitRefId);
		}

		private bool LogData()
		{
			bool retVal = true;

			// If there is no net or the directory cannot be ensured, nothing is written and the
			// method still returns true.
			if (this.ExchangeNet != null && EnsureLogDirectoryExists())
			{
				string filename = GetLogFileName();
				// The whole dump is built in memory and copied to disk afterwards, so an exception
				// thrown inside Log happens before File.Create and leaves no file behind.
				using (PEMemoryStream memoryStream = new PEMemoryStream())
				{
					StreamWriter streamWriter = new StreamWriter(memoryStream);
					streamWriter.WriteLine("Context: " + this.m_FilePreamble);
					streamWriter.WriteLine(string.Format("Szenario: {0}", this.Szenario));
					((ILogContentEOM)this.ExchangeNet).Log(streamWriter, 0);
					// StreamWriter buffers its output, so without this Flush the end of the dump
					// could be missing from the memory stream.
					streamWriter.Flush();

					memoryStream.Seek(0, SeekOrigin.Begin);
					// File.Create overwrites any existing file with the same name, so a repeated
					// preamble keeps only the latest dump.
					using (FileStream fileStream = File.Create(filename))
					{
						memoryStream.WriteTo(fileStream);
						fileStream.Flush();
					}
				}
			}
			return retVal;
		}

		private string GetLogFileName()
		{
			return CommonLogHelperFLD.GetLogFileName(this.m_FilePreamble);
		}

		private bool EnsureLogDirectoryExists()
		{
			return CommonLogHelperFLD.EnsureLogDirectoryExists();
		}

		protected override bool UpdateData()
		{
			// Logging runs before the base update, and && short-circuits, so a false result from
			// LogData would skip the base update.
			return this.LogData() && base.UpdateData();
		}

		public static IExchangeFLDContentEOM Create(IFLDEOMNet parent, IErrorFeedback errorFeedback, IExchangeFLDContentEOM fldExchangeToDecorate, SerializationSzenario szenario, string filePreamble, IIdentManager identManager, int compileUnitRefId)
		{
			// When logging is off, callers get the undecorated exchange object itself.
			if (!LoggerConfig.LogDataIsActive)
			{
				return fldExchangeToDecorate;
			}

			return new FLDLoggerEOM(parent, errorFeedback, fldExchangeToDecorate, szenario, filePreamble, identManager, compileUnitRefId);
		}
	}
}
