/*
 * Collects cross-reference check errors as indented text lines and shows them to the user when the
 * instance is disposed. Callers report problems through the public LogError methods. Each one
 * writes lines at nesting levels 1 to 3 through MessageAppendLine, which puts a per-level prefix
 * in front of each line. GetErrorMessage puts a header from the supplied compile unit info
 * delegate in front of the collected text. Dispose passes that result through DisplayMessage to
 * XRefCheckBase.ShowMessageToUser, so callers log first and dispose last, for example in a using
 * block.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.XRefCheck.Base
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using IIdent = IdentManager.DOLExternal.Ident.IIdent;
    using ICompileUnit = Siemens.Welrator.PlcLanguages.BlockLogic.ICompileUnit;
    using CrossRefLocation = CrossReference.DOLExternal.CrossRefLocation;
    using PreamblePerLevel = Serialization.Logger.Algorithm.PreamblePerLevel;

    /// <summary>
    /// Creates text messages for <see cref="CheckXReferencesAndFix"/>.
    /// </summary>
    /// <remarks>
    /// Its needed by XRefCheckBase, DatablockXRefCheck and by CheckXReferencesAndFix.
    /// </remarks>
    internal sealed class MessageCreator : IDisposable
    {
        private readonly ICompileUnit m_CompileUnit;
        private readonly BaseXRefCheckConfiguration m_Configuration;
        /// <summary>
        /// Called only when text has been collected, to build the header line of the error message.
        /// </summary>
        private readonly Func<string> m_GetCompileUnitInfo;
        /// <summary>
        /// Should be <c>null</c> or collect error messages.
        /// </summary>
        private StringBuilder m_Message;
        /// <summary>
        /// Makes Dispose act once, so the collected message is displayed at most once.
        /// </summary>
        private bool m_Disposed;
        private readonly string m_LanguageName;
        /// <summary>
        /// Supplies the prefix for each nesting level, built from a four-space unit.
        /// </summary>
        private PreamblePerLevel m_PreamblePerLevel = new PreamblePerLevel("    ");

        /// <summary>
        /// Throws ArgumentNullException for a null compileUnit, getCompileUnitInfo or
        /// configuration. languageName is not checked; it is only joined into message text.
        /// </summary>
        public MessageCreator(ICompileUnit compileUnit, BaseXRefCheckConfiguration configuration, Func<string> getCompileUnitInfo, string languageName)
        {
            if (compileUnit == null)
            {
                throw new ArgumentNullException("compileUnit");
            }
            if (getCompileUnitInfo == null)
            {
                throw new ArgumentNullException("getCompileUnitInfo");
            }
            if (configuration == null)
            {
                throw new ArgumentNullException("configuration");
            }

            m_CompileUnit = compileUnit;
            m_Configuration = configuration;
            m_GetCompileUnitInfo = getCompileUnitInfo;
            m_LanguageName = languageName;
        }

        private string LanguageName
        {
            get
            {
                return this.m_LanguageName;
            }
        }

        /// <summary>
        /// The pattern for IDisposable as it was proposed by Microsoft.
        /// http://msdn.microsoft.com/en-us/library/b1yfkh5e.aspx
        /// </summary>
        private void Dispose(bool disposing)
        {
            // A repeated Dispose call skips this block, so nothing is shown a second time.
            if (!this.m_Disposed)
            {
                if (disposing)
                {
                    // The message must be displayed before m_Message is cleared, because
                    // afterwards GetErrorMessage would return an empty string.
                    DisplayMessage();

                    if (m_Message != null)
                    {
                        m_Message = null;
                    }
                }

                m_Disposed = true;
            }
        }

        /// <summary>
        /// The builder is created on the first logged line. An instance that never logs keeps
        /// m_Message null, and GetErrorMessage then returns an empty string.
        /// </summary>
        private void MessageAppendLine(uint level, string message)
        {
            if (this.m_Message == null)
            {
                this.m_Message = new StringBuilder();
            }

            // For level 2 and the message "X", this appends the level 2 preamble followed by "X"
            // and a newline.
            this.m_Message.AppendLine(this.GetPreambleForLevel(level) + message);
        }
        private string GetPreambleForLevel(uint level)
        {
            return this.m_PreamblePerLevel.GetPreambleForLevel(level);
        }
        
        private void DisplayMessage()
        {
            string messageForUser = null;

            // When the notify flag is Nothing, GetErrorMessage is never called, so the compile
            // unit info delegate is not invoked either.
            if (this.m_Configuration.NotifyTypeFlag != XRefCheckNotifyTypeEnum.Nothing)
            {
                if (messageForUser == null)
                {
                    messageForUser = this.GetErrorMessage() ?? string.Empty;
                }

                // The message is empty when nothing was logged. Whitespace-only text is also not
                // shown.
                if (!string.IsNullOrWhiteSpace(messageForUser))
                {
                    ShowMessageToUser(notify: true, notifyType: this.m_Configuration.NotifyTypeFlag, message: messageForUser);
                }
            }
        }

        private string GetCompileUnitInfo()
        {
            return this.m_GetCompileUnitInfo();
        }
        
        private void ShowMessageToUser(bool notify, XRefCheckNotifyTypeEnum notifyType, string message)
        {
            XRefCheckBase.ShowMessageToUser(notify, notifyType, message);
        }

        /// <summary>
        /// Writes the level 1 header that identifies the ident by RefId, Display() text and runtime
        /// type name. Both per-ident log methods start with it.
        /// </summary>
        private void LogErrorForXRefOnlyInPreamble(IIdent ident)
        {
            string messagePart = "Ident RefId " + ident.RefId.ToString() +
                ", Display: " + ident.Display() + ", Type: " + ident.GetType().Name;

            this.MessageAppendLine(1, messagePart);
        }

        /// <summary>
        /// Formats one location as a single level 3 detail line. A null Name is printed as empty
        /// quotes.
        /// </summary>
        private string GetIIdentXRefLocationInfo(CrossRefLocation xRefLocation)
        {
            return
                "UId: " + xRefLocation.UId.ToString() +
                ", AccessKind: " + xRefLocation.AccessKind.ToString() +
                ", LineNo: " + xRefLocation.LineNo.ToString() +
                ", OperationID: " + xRefLocation.OperationId.ToString() +
                ", XRefHidden: " + xRefLocation.Hidden.ToString() +
                " Name: \"" + (xRefLocation.Name ?? string.Empty) +
                "\""
                ;
        }

        #region IDisposable Members
        /// <summary>
        /// Callers must dispose the instance to have the collected errors shown at all.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Take yourself off the Finalization queue
            // to prevent finalization code for this object
            // from executing a second time.
            GC.SuppressFinalize(this);
        }

        /// <summary>Error for NetLocations, that does not exist in the ident.</summary>
        /// <seealso cref="CheckXReferencesAndFix"/>
        public void LogErrorForXRefOnlyInIdent(IIdent ident, CrossRefLocation missingXRef, bool issueFixed)
        {
            // Writes three or four lines: the ident header at level 1, the kind of mismatch at
            // level 2, the location details at level 3, and, when issueFixed is true, a level 3
            // note that the ident location was deleted.
            LogErrorForXRefOnlyInPreamble(ident);

            string messagePart = "XRefLocations that exist in the idents but not in the " + LanguageName + " net. <--> too much locations?";
            this.MessageAppendLine(2, messagePart);

            messagePart = this.GetIIdentXRefLocationInfo(missingXRef);
            this.MessageAppendLine(3, messagePart);

            if (issueFixed)
            {
                messagePart = "--> Fixed: This ident location has been deleted.";
                this.MessageAppendLine(3, messagePart);
            }
        }

        /// <summary>Error for Idents, that does not exist in the net.</summary>
        /// <seealso cref="CheckXReferencesAndFix"/>
        public void LogErrorForXRefOnlyInSource(IIdent ident, CrossRefLocation missingXRef, bool issueFixed)
        {
            // Unlike LogErrorForXRefOnlyInIdent, this prints only the UId of the location, not its
            // full details.
            LogErrorForXRefOnlyInPreamble(ident);

            string messagePart = "XRefLocations that exist in the " + LanguageName + " net but not in the idents. <--> missing locations?";
            this.MessageAppendLine(2, messagePart);
            
            messagePart = "UId: " + missingXRef.UId.ToString();
            this.MessageAppendLine(3, messagePart);

            if (issueFixed)
            {
                messagePart = "--> Fixed: This net location has been added.";
                this.MessageAppendLine(3, messagePart);
            }
        }

        /// <summary>Error for compile unit, that considers an ident with RefId 0.</summary>
        /// <seealso cref="CheckXReferencesAndFix"/>
        public void LogErrorSourceReferencesIdentWithRefIdZero()
        {
            // No ident header is written here; the line goes straight to level 1.
            string messagePart = "Net knows an ident with RefId 0, that can't be. Idents can't have RefId 0!";
            this.MessageAppendLine(1, messagePart);
        }

        /// <summary>Error, because compile unit references a temporary ident that does not exist.</summary>
        public void LogErrorTemporaryIdentDoesNotExist(int refId)
        {
            // The ident RefId is reported at level 1 on its own, with no location details.
            string messagePart = "The following temporary Ident RefId " + refId.ToString() + " does not exist for this net/block at all";
            this.MessageAppendLine(1, messagePart);
        }

        /// <summary>Error, because compile unit references a persitent ident that does not exist.</summary>
        public void LogErrorPersistentIdentDoesNotExist(int refId)
        {
            string messagePart = "The following Ident RefId " + refId.ToString() + " does not exist for this net/block at all";
            this.MessageAppendLine(1, messagePart);
        }

        /// <summary>
        /// A null list logs nothing, while an empty list still logs the level 2 heading. Each
        /// location gets one detail line, followed by a fix line when fixKind is Fixed or
        /// FixNotPossible.
        /// </summary>
        public void LogErrorForMissingLocations(IList<CrossRefLocation> missingLocations, FixKindForMessage fixKind)
        {
            if (missingLocations != null)
            {
                string messagePart = "XRefLocations that exist in the " + LanguageName + " net but not in the idents. <--> missing locations?";
                this.MessageAppendLine(2, messagePart);

                foreach (var missingXRef in missingLocations)
                {
                    this.MessageAppendLine(3, this.GetIIdentXRefLocationInfo(missingXRef));
                    switch(fixKind)
                    {
                        case FixKindForMessage.Fixed:
                            messagePart = "--> Fixed: This net location has been added.";
                            break;

                        case FixKindForMessage.FixNotPossible:
                            messagePart = "--> Fix not possible, because the ident does not exist.";
                            break;
                        
                        default:
                            // Any other fixKind value clears messagePart, so no fix line follows
                            // the detail line.
                            messagePart = null;
                            break;
                    }

                    if(messagePart != null)
                    {
                        this.MessageAppendLine(3, messagePart);
                    }
                }
            }
        }

        /// <summary>
        /// Returns an empty string, never null, when nothing was logged. It can be called before
        /// Dispose to read the text; after Dispose it returns an empty string because the builder
        /// has been dropped.
        /// </summary>
        public string GetErrorMessage()
        {
            string result = string.Empty;

            StringBuilder message = m_Message;
            if (message != null && message.Length > 0)
            {
                // The delegate's info and a CRLF come first, followed by every collected line with
                // its own trailing newline.
                result = this.GetCompileUnitInfo() + "\r\n" + message.ToString();
            }

            return result;
        }
        #endregion // IDisposable Members
    }
}
