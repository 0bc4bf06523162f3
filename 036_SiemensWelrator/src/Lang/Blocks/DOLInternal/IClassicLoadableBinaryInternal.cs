/*
 * Adds write access to a classic loadable binary on top of its read interfaces. It has setters for
 * language, last-modified date, interface last-modified date and the header fields, a settable int
 * password, and a length check that reports through an IFeedbackContext.
 */
using System;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using IECPL = Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Blocks.DOLInternal
{
    public interface IClassicLoadableBinaryInternal : IClassicLoadableBinary, IECPL.IBaseLoadableBinary
    {
        int Type { get; }

        int Number { get; }

        void SetLanguage(ProgrammingLanguage language);

        void SetLastModified(DateTime lastModifiedDate);

        void SetLastModifiedInterface(DateTime lastModifiedDate_Interface);

        int Password { get; set; }

        void SetHeaderVersion(string headerVersion);

        /// <summary>
        /// Header name, family and author are taken as raw byte arrays while the header version is
        /// a string, so any text encoding of those three happens before the call.
        /// </summary>
        void SetHeaderName(byte[] headerName);

        void SetHeaderFamily(byte[] headerFamily);

        void SetHeaderAuthor(byte[] headerAuthor);

        bool ValidateBinaryLength(IFeedbackContext feedbackContext);
    }
}
