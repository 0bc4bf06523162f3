using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.ErrorLogger
{
    /// <summary>
    /// TextLad Logger interface message IDs.
    /// </summary>
    internal enum TextLadMessageId
    {
        /// <summary>
        /// Numbers are fixed codes in the 3000 range; there are none for 3008 and 3009, so keep
        /// these values when adding new ids.
        /// </summary>
        NONE                            = 0,            // Information about the message id.
        TL_INVALID_BLOCK_ENVIRONMENT    = 3001,         // unsupported Block                    para1 = added.
        TL_INVALID_BLOCK_LANGUAGE       = 3002,         // unsupported Block language           para1 = added.
        TL_INVALID_COMPILEUNIT_LANGUAGE = 3003,         // unsupported CompileUnit language     para1 = added.
        TL_INVALID_XML                  = 3004,         // invalid XML file                     para1 = added.
        TL_INTERNAL_ERROR               = 3005,         // the importer died on an error        para1 = added.
        /// <summary>
        /// Unlike the codes above, these ids have no documented parameters.
        /// </summary>
        TL_INVALID_LABEL                = 3006,
        TL_INVALID_NUMBER_OF_RUNGS      = 3007,
        MlcIdNotFoundInResourceFile     = 3010,
        CultureInfoNotFound             = 3011
    }

    /// <summary>
    /// Collects text ladder import messages into the FLD error feedback, with or without the UID of
    /// the element concerned.
    /// </summary>
    internal interface ITextLadErrorLogger
    {
        /// <summary>
        /// Gets the FLD error feedback.
        /// </summary>
        IErrorFeedback FLDErrorFeedback { get; }

        /// <summary>
        /// Logs the message.
        /// </summary>
        /// <param name="error">The error.</param>
        /// <param name="err_args">The error arguments.</param>
        void LogMessage(TextLadMessageId error, params object[] err_args);

        /// <summary>
        /// Logs the message.
        /// </summary>
        /// <param name="uid">The uid.</param>
        /// <param name="error">The error.</param>
        /// <param name="err_args">The error arguments.</param>
        void LogMessage(int uid, TextLadMessageId error, params object[] err_args);
    }
}
