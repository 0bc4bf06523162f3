using System.Globalization;
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The block header of the PLC languages (implemented or extended by IBlockHeaderInternal).
    /// </summary>
    public interface IBlockHeader
    {
        string Comment { get; set; }

        System.Collections.Generic.IDictionary<System.Globalization.CultureInfo, string> TitleDictionary { get; set; }

        System.Collections.Generic.IDictionary<System.Globalization.CultureInfo, string> CommentDictionary { get; set; }

        string Author { get; }

        string Family { get; }

        string Title { get; set; }

        IMessageCell SetHeaderAuthor(string author);

        IMessageCell SetHeaderFamily(string family);

        string HeaderName { get; }

        IMessageCell SetHeaderName(string headerName);

        void SetComment(string comment, CultureInfo cultureInfo = null);

        void SetTitle(string title, CultureInfo cultureInfo = null);

        string GetHeaderFamily(out IMessageCell message);

        string GetHeaderAuthor(out IMessageCell message);

        string Version { get; }

        /// <summary>Validates the header on compile; false where a header attribute is invalid (reported to the feedback).</summary>
        bool ValidateOnCompile(IFeedbackContext feedback);
    }
}
