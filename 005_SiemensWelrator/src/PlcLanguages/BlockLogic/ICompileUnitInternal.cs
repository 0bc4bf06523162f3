using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  using System;
  using System.Collections.Generic;
  using System.Xml;
  using Siemens.Automation.CommonServices;
  using Siemens.Automation.ObjectFrame;
  using Siemens.Welrator.PlcLanguages.KnowHowProtection;

  /// <summary>
  /// Next implementation of ICompileUnit for internal usage.
  /// </summary>
  public interface ICompileUnitInternal : ICompileUnit, ICloneable, Siemens.Welrator.PlcLanguages.PLInterface.ILanguageServiceProvider, IElementCommentDictionary
  {
    /// <summary>
    /// Renumbers the UIds of the given xml document.
    /// </summary>
    /// <param name="xml">The xml document as string, which unique ids should be recalculated</param>
    /// <param name="context">holds the uid of the first parsed element and if the receiving block is an interface block (fb)</param>
    /// <returns>The xml string with renumbered uids</returns>
    string RenumberUIds(string xml, RenumberUIdsContext context);

    /// <summary>
    /// Shorthand for LogMessage, to prevent inline-typing of the serviceId
    /// </summary>
    /// <param name="serviceId">The serviceId of the message</param>
    /// <param name="messageId">The messageId of the message</param>
    /// <param name="displayStrategy">The display-strategy of the message</param>
    /// <param name="uid">The Uid of the message</param>
    /// <param name="feedbackContext">The feedback-context of the message</param>
    /// <param name="messageArguments">The arguments of the message</param>
    void LogMessage(string serviceId, string messageId, DisplayStrategy displayStrategy, int uid, IFeedbackContext feedbackContext, params object[] messageArguments);

    /// <summary>
    /// Shorthand for LogMessage, to prevent inline-typing of the serviceId
    /// </summary>
    /// <param name="serviceId">The serviceId of the message</param>
    /// <param name="messageId">The messageId of the message</param>
    /// <param name="displayStrategy">The display-strategy of the message</param>
    /// <param name="feedbackContext">The feedback-context of the message</param>
    /// <param name="messageArguments">The arguments of the message</param>
    void LogMessage(string serviceId, string messageId, DisplayStrategy displayStrategy, IFeedbackContext feedbackContext, params object[] messageArguments);

    /// <summary>
    /// Do the encryption of ILBlock, RawData blob, and debug information for all code blocks.
    /// </summary>
    /// <param name="cryptSession">Crypt session.</param>
    /// <param name="protectionMode">Protection mode.</param>
    /// <param name="passwordHash">The hashed password.</param>
    /// <returns>Success</returns>
    bool Protect(IBlockCryptSession cryptSession, ProtectionMode protectionMode, string passwordHash);

    /// <summary>
    /// Do the decryption of ILBlock, RawData blob, and debug information for all code blocks.
    /// </summary>
    /// <param name="cryptSession">Crypt Session</param>
    /// <returns>Success</returns>
    bool UnProtect(IBlockCryptSession cryptSession);

    /// <summary>
    /// Removes the debug info.
    /// </summary>
    void ResetDebugInfo();

    /// <summary>
    /// Gets or sets the raw version of BlockComment.
    /// </summary>
    /// <value>The raw block comment (major format version: 3).</value>
    string RawAdditionalInformation { get; set; }

    /// <summary>
    /// Removes the ElementCommentList if it is empty.
    /// </summary>
    /// <returns> the method returns true if the ElementCommentList is removed, otherwise false.</returns>
    bool RemoveEmptyElementCommentList();

    /// <summary>
    /// Compares If changes To a document against the last synced version and
    /// send the Then up to date data to backend if they are different.
    /// </summary>
    /// <param name="mc7DataBytes">updated Mc7data bytes</param>
    void SetCompilationResult(byte[] mc7DataBytes);

    /// <summary>
    /// Compares If changes To a document against the last synced version and
    /// send the Then up to date data to backend if they are different.
    /// </summary>
    /// <param name="result">updated EditOrderManagerXml</param>
    void SetAndValidateEOMXml(string result);

    /// <summary>
    /// Sets to xmlWriter.
    /// </summary>
    /// <param name="value">The value to set to the XmlWriter format version 1</param>
    /// <param name="onlySetWhenDifferent">if true, the value will only be set if the new value is different</param>
    void SetXmlWriter(XmlWriter value, bool onlySetWhenDifferent);

    /// <summary>
    /// Sets to xmlString.
    /// </summary>
    /// <param name="value">The value to set to the XmlString format version 2</param>
    /// <param name="onlySetWhenDifferent">if true, the value will only be set if the new value is different</param>
    void SetXmlString(string value, bool onlySetWhenDifferent);

    /// <summary>
    /// Sets the Xml document.
    /// </summary>
    /// <param name="value">The value to set to the DOM document format version 3</param>
    /// <param name="onlySetWhenDifferent">if true, the value will only be set if the new value is different</param>
    void SetXmlDocument(XmlDocument value, bool onlySetWhenDifferent);

    /// <summary>
    /// When the flag is true, the new statement compiler is also given a creator for debug unit
    /// information; the default leaves it off.
    /// </summary>
    IAwlStatementCompilerInternal CreateAwlCompiler(bool setDebugUnitInfoCreator = false);

    /// <summary>
    /// Local stack usage recorded for this unit.
    /// </summary>
    int UsedLStack { get; set; }

    /// <summary>
    /// The list is handed out directly and has no setter, so callers add or remove jump offsets in
    /// the unit's own list.
    /// </summary>
    List<LabelOffset> Jumps { get; }

    /// <summary>
    /// Gets or sets the binary schema for the local data and storage area.
    /// </summary>
    CoreXmlBlob RawData { get; set; }

    /// <summary>
    /// Gets or sets the version of data information of this block stored in the raw data blob.
    /// </summary>
    /// <remarks>
    /// That version changed over the time due to data maintenance implementations.
    /// This property must be used together with the RawData property.<br/>
    /// It is used to migrate the layout of local data on loading
    /// the block to a runtime context.
    /// </remarks>
    Version DataVersion { get; set; }

    /// <summary>
    /// Gets or sets the debug information blob received from the debugger.
    /// </summary>
    CoreXmlBlob DebugData { get; set; }

    /// <summary>
    /// Gets the version of the debug information stored in the DebugData blob.
    /// </summary>
    Version DebugDataVersion { get; set; }

    /// <summary>
    /// Gets a value indicating whether the block is unprotected.
    /// </summary>
    bool IsUnprotected { get; }

    bool Compile();

    bool IsDeleted { get; }
  }
}
