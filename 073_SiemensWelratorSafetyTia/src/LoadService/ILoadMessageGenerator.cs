/*
 * Builds the load dialog's failsafe entries. A caller first hands over a main category line with
 * AddFailsafeCategoryLine. Generate then adds a sub-category under that line and one message per
 * download block, while the GenerateSpecialMessage overloads add single messages straight to a
 * category line the caller gives. Generate keeps its arguments and the new sub-category in fields,
 * so each call replaces the state of the one before, and the private helpers read that state
 * instead of parameters. All messages go under one fixed namespace string, and display names come
 * from the offline block's failsafe object or from the online block's own type and number.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
  /// <summary>
  /// In the implementation below, the three shorter GenerateSpecialMessage overloads all forward to
  /// the five-argument one.
  /// </summary>
  internal interface ILoadMessageGenerator
  {
    IFailsafeObjectFactory FailsafeObjectFactory { get; }

    void Generate(string categoryMessageId, string loadMessageId, IDownloadType downloadType,
      ICollection<DownloadBlockDefinition> blocks);

    ILoadMessage GenerateSpecialMessage(Automation.ObjectFrame.ICoreObject target, ILoadMessageCategoryLine categoryAddTo, string loadMessageId, CheckAgain checkAgainCallback);
    ILoadMessage GenerateSpecialMessage(Automation.ObjectFrame.ICoreObject target, ILoadMessageCategoryLine categoryAddTo, string loadMessageId);
    ILoadMessage GenerateSpecialMessage(Automation.ObjectFrame.ICoreObject target, ILoadMessageCategoryLine categoryAddTo, string loadMessageId, string[] messageParameters);
    void AddFailsafeCategoryLine(ILoadMessageCategoryLine mainCategoryLine);
    ILoadMessage GenerateSpecialMessage(Automation.ObjectFrame.ICoreObject target,
      ILoadMessageCategoryLine categoryAddTo,
      string loadMessageId, string[] messageParameters, CheckAgain checkAgainCallback);
  }

  [SuppressMessage("ReSharper", "ObjectCreationAsStatement")]
  internal class LoadMessageGenerator : ILoadMessageGenerator
  {
    /// <summary>
    /// Its CheckMessages method is passed as the check callback of every block message that
    /// Generate creates.
    /// </summary>
    private readonly ILoadMessageChecker m_LoadMessageChecker;
    /// <summary>
    /// Set only by AddFailsafeCategoryLine; while it is null, CreateCategory adds no sub-category,
    /// so Generate needs it set first.
    /// </summary>
    private ILoadMessageCategoryLine m_FailsafeCategoryLine;

    private string m_CategoryMessageId;
    private string m_LoadMessageId;
    /// <summary>
    /// Sub-category created by the latest Generate call; every block message of that call is added
    /// to it.
    /// </summary>
    private ILoadMessageCategoryLine m_Category;

    private ICollection<DownloadBlockDefinition> m_Blocks;
    private IDownloadType m_DownloadType;
    private const string DownloadNamespace = "Siemens.Welrator.Safety.Tia.FailsafeLoadService";
    public IFailsafeObjectFactory FailsafeObjectFactory { get; }

    public LoadMessageGenerator(
      ILoadMessageChecker loadMessageChecker,
      IFailsafeObjectFactory failsafeObjectFactory)
    {
      FailsafeObjectFactory = failsafeObjectFactory;
      m_LoadMessageChecker = loadMessageChecker;
    }

    public void Generate(string categoryMessageId, string loadMessageId, IDownloadType downloadType,
      ICollection<DownloadBlockDefinition> blocks)
    {
      // The order matters: the fields must be filled before CreateCategory reads the category id
      // and CreateMessages reads the blocks and download type.
      Initialize(categoryMessageId, loadMessageId, downloadType, blocks);
      CreateCategory();
      CreateMessages();
    }

    public ILoadMessage GenerateSpecialMessage(Automation.ObjectFrame.ICoreObject target,
      ILoadMessageCategoryLine categoryAddTo,
      string loadMessageId, CheckAgain checkAgainCallback)
    {
      return GenerateSpecialMessage(target, categoryAddTo, loadMessageId, new string[] { }, checkAgainCallback);
    }

    public ILoadMessage GenerateSpecialMessage(Automation.ObjectFrame.ICoreObject target,
      ILoadMessageCategoryLine categoryAddTo,
      string loadMessageId)
    {
      // Forwards with an empty parameter array and no check callback.
      return GenerateSpecialMessage(target, categoryAddTo, loadMessageId, new string[] { }, null);
    }

    public ILoadMessage GenerateSpecialMessage(Automation.ObjectFrame.ICoreObject target,
      ILoadMessageCategoryLine categoryAddTo,
      string loadMessageId, string[] messageParameters)
    {
      return GenerateSpecialMessage(target, categoryAddTo, loadMessageId, messageParameters, null);
    }

    public void AddFailsafeCategoryLine(ILoadMessageCategoryLine mainCategoryLine)
    {
      m_FailsafeCategoryLine = mainCategoryLine;
    }

    /// <summary>
    /// Adds the message directly to categoryAddTo under the fixed namespace; unlike Generate, it
    /// does not use the main line set by AddFailsafeCategoryLine.
    /// </summary>
    public ILoadMessage GenerateSpecialMessage(Automation.ObjectFrame.ICoreObject target, ILoadMessageCategoryLine categoryAddTo, string loadMessageId, string[] messageParameters, CheckAgain checkAgainCallback)
    {
      return categoryAddTo.AddMessage(target, DownloadNamespace,
        loadMessageId, messageParameters, checkAgainCallback);
    }

    private void Initialize(string categoryMessageId, string loadMessageId, IDownloadType downloadType,
      ICollection<DownloadBlockDefinition> blocks)
    {
      m_CategoryMessageId = categoryMessageId;
      m_LoadMessageId = loadMessageId;
      m_DownloadType = downloadType;
      m_Blocks = blocks;
    }

    private void CreateCategory()
    {
      if (m_FailsafeCategoryLine != null)
        m_Category =
          m_FailsafeCategoryLine.AddSubCategoryLine(DownloadNamespace,
            m_CategoryMessageId);
    }

    private void CreateMessages()
    {
      // An empty block collection adds no messages and leaves only the sub-category.
      foreach (var block in m_Blocks)
      {
        AddLoadMessageByBlock(block);
      }
    }

    private void AddLoadMessageByBlock(DownloadBlockDefinition blockDefinition)
    {
      var message = m_Category.AddMessage(blockDefinition.OfflineBlock, DownloadNamespace,
        m_LoadMessageId, CreateNamesToDisplay(blockDefinition), m_LoadMessageChecker.CheckMessages);

      // Storing the block definition on the message lets code that handles the message get back to
      // the block it belongs to.
      message.PrivateObject = blockDefinition;
      message.Enabled = true;
      // Entries can be changed only for a selective download; for any other download type each
      // block's selection is fixed as given.
      message.ReadOnly = !m_DownloadType.IsSelective;

      // A block the user selected starts as Inactive and any other as NoAction; the input value
      // mirrors the selection as "True" or "False" from bool.ToString.
      message.ReadyForLoad = blockDefinition.UserSelected ? LoadMessageStatus.Inactive : LoadMessageStatus.NoAction;
      message.SetInputValue(blockDefinition.UserSelected.ToString(), true);
    }

    /// <summary>
    /// Returns the user name, or the typed name when there is no user name, followed by the typed
    /// name. For example, if the type renders as FB and the number is 12, an unnamed block gives {
    /// "FB12", "FB12" }, and one named "Main" gives { "Main", "FB12" }.
    /// </summary>
    private string[] CreateNamesToDisplay(DownloadBlockDefinition blockDefinition)
    {
      var typedName = GetTypedName(blockDefinition);
      var userName = GetUserName(blockDefinition);
      return string.IsNullOrEmpty(userName)
        ? new[] { typedName, typedName }
        : new[] { userName, typedName };
    }

    private string GetTypedName(DownloadBlockDefinition blockDefinition)
    {
      string blockType;
      string blockNumber;

      // Offline blocks take their type and number from their failsafe object; online-only blocks
      // carry both on the definition itself.
      if (blockDefinition.IsOfflineBlock)
      {
        var commonFailsafeObject = FailsafeObjectFactory.Create<ICommonBlockBase>(blockDefinition.OfflineBlock);

        blockType = commonFailsafeObject.BlockType.ToString();
        // The invariant culture keeps the number free of culture-specific formatting, so the
        // joined name is the same on every system.
        blockNumber = commonFailsafeObject.BlockNumber.ToString(System.Globalization.CultureInfo.InvariantCulture);
      }
      else
      {
        blockType = blockDefinition.OnlineBlockType.ToString();
        blockNumber = blockDefinition.OnlineBlockNumber.ToString(System.Globalization.CultureInfo.InvariantCulture);
      }

      return blockType + blockNumber;
    }

    private string GetUserName(DownloadBlockDefinition blockDefinition)
    {
      // Only offline blocks have core attributes to read a name from. Online-only blocks and
      // blocks without attributes yield an empty string, which makes CreateNamesToDisplay fall
      // back to the typed name.
      if (!blockDefinition.IsOfflineBlock)
        return string.Empty;

      var coreAttributes = blockDefinition.OfflineBlock.GetCoreAttributes(true);

      if (coreAttributes == null)
        return string.Empty;

      return coreAttributes.Name;
    }
  }
}
