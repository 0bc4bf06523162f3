using System;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;

using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.BlockCompare;

namespace Siemens.Welrator.Lang.BlockInterface.Online.Compare
{
  /// <summary>
  /// Edit script for an inserted or missing entry.
  /// </summary>
  internal class EditScript : IEditScript
  {

    /// <summary>
    /// Edit script constructor.
    /// </summary>
    /// <param name="item">InterfaceItemWrapper to create the script entry.</param>
    /// <param name="index">Index of the changed position.</param>
    /// <param name="reason">Reason of the changed position.</param>
    /// <param name="feedbackContext"> Feedback context. </param>
    /// <param name="rightItem">InterfaceItemWrapper of the last target.</param>
    public EditScript(BaseComparison item, int index, EditReason reason, IFeedbackContext feedbackContext,
      BaseComparison rightItem = null)
    {
      ResultEntry entry = new ResultEntry()
      {
        Reporter = item.ConflictReporter,
        Reason = reason,
        SourceIndex = index
      };
      // The source side is always labelled offline. The target is labelled online only when the
      // OfflineOnlineCompare option is set.
      string sourceCompareText = new MultiLanguageString("ID_TAG_OFFLINE", InterfaceMsgAttributes.s_AssemblyName, InterfaceMsgAttributes.s_FeedbackName).ToString(System.Threading.Thread.CurrentThread.CurrentUICulture);
      string targetCompareText =
        item.Options["OfflineOnlineCompare"] != null ?
        new MultiLanguageString("ID_TAG_ONLINE", InterfaceMsgAttributes.s_AssemblyName, InterfaceMsgAttributes.s_FeedbackName).ToString(System.Threading.Thread.CurrentThread.CurrentUICulture) :
        new MultiLanguageString("ID_TAG_OFFLINE", InterfaceMsgAttributes.s_AssemblyName, InterfaceMsgAttributes.s_FeedbackName).ToString(System.Threading.Thread.CurrentThread.CurrentUICulture);
      InterfaceMsgAttributes msg = new InterfaceMsgAttributes(sourceCompareText, targetCompareText);

      this.Reason = entry.Reason;
      // Reasons with no case keep an empty section name and no identifiers.
      string[] sectionName = new string[0];
      // Which side receives the identifier depends on the reason: Deleted sets the source,
      // Inserted and Moved set the target, Modified sets the source and also the target when a
      // right item is given.
      switch (this.Reason)
      {
        case EditReason.Modified:
          sectionName = msg.Modified;
          this.SourceObject = entry.Reporter.UniqueIdentifier;
          if (rightItem != null)
          {
            this.TargetObject = rightItem.ConflictReporter.UniqueIdentifier;
          }
          break;
        case EditReason.Deleted:
          sectionName = msg.Source;
          this.SourceObject = entry.Reporter.UniqueIdentifier;
          break;
        case EditReason.Inserted:
          sectionName = msg.Target;
          this.TargetObject = entry.Reporter.UniqueIdentifier;
          break;
        case EditReason.Moved:
          sectionName = msg.Target;
          this.TargetObject = entry.Reporter.UniqueIdentifier;
          break;
      }
      // The reporter is asked again here; ConflictReporter makes a new Reporter on each read.
      this.Description = entry.Reporter.GenerateMessageCell(feedbackContext, this.Reason, sectionName);
    }

    /// <summary>
    /// Gets the message cell returned by our interface item
    /// </summary>
    public IMessageCell Description { get; internal set; }

    /// <summary>
    /// Type of the script
    /// </summary>
    public EditReason Reason { get; internal set; }

    /// <summary>
    /// The UniqueIdentifier of the part in the source
    /// 
    /// Don't use directly compare to Equals and GetHashCode
    /// </summary>
    public object SourceObject { get; internal set; }
    /// <summary>
    /// The UniqueIdentifier of the part in the target
    /// 
    /// Don't use directly compare to Equals and GetHashCode
    /// </summary>
    public object TargetObject { get; internal set; }

    /// <summary>
    /// Builds the section-name pairs used in messages: a side label or a blocks text, followed by
    /// the interface tag.
    /// </summary>
    internal class InterfaceMsgAttributes
    {
      /// <summary>
      /// Assembly name for feedbacks
      /// </summary>
      public const string s_AssemblyName = "Siemens.Welrator.Lang.BlockLogic";
      /// <summary>
      /// feedback name
      /// </summary>
      public const string s_FeedbackName = "Siemens.Welrator.PlcLanguages.BlockLogic.BlockCompare.Feedback";
      //__________________________________________________________________________
      #region Fields

      /// <summary>
      /// Tag for a interface section
      /// </summary>
      private const string m_TagId = "ID_TAG_INTERFACE";

      #endregion
      //__________________________________________________________________________
      #region Public Properties

      protected string SourcePath { get; set; }
      protected string TargetPath { get; set; }

      #endregion
      //__________________________________________________________________________
      #region Constructor
      public InterfaceMsgAttributes(string sourcePath, string targetPath)
      {
        this.SourcePath = sourcePath;
        this.TargetPath = targetPath;
      }
      #endregion
      //__________________________________________________________________________
      #region Private Methods
      private string TagString
      {
        get
        {
          // Looked up again on each read, in the current UI culture.
          return
            new MultiLanguageString(m_TagId, s_AssemblyName, s_FeedbackName).
            ToString(System.Threading.Thread.CurrentThread.CurrentUICulture);
        }
      }

      #endregion
      //__________________________________________________________________________
      #region Public Properties

      public string[] Source
      {
        get { return new string[] { this.SourcePath, this.TagString }; }
      }

      public string[] Target
      {
        get { return new string[] { this.TargetPath, this.TagString }; }
      }

      public string[] Modified
      {
        get { return new string[] { this.BlocksString, this.TagString }; }
      }

      #endregion
      //__________________________________________________________________________
      #region Protected Properties
      protected string BlocksString
      {
        get
        {
          return
            new MultiLanguageString("ID_TAG_BLOCKS", s_AssemblyName, s_FeedbackName, SourcePath, TargetPath).
            ToString(System.Threading.Thread.CurrentThread.CurrentUICulture);
        }
      }
      #endregion
    }
  }
}
