using Siemens.Automation.CommonServices;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.SplTagService
{
  /// <summary>
  /// Interface for getting informations about onlineTagTable
  /// </summary>
  public interface IOnlineTagTableBL
  {
    /// <summary>
    /// Read property for how many tags are existing
    /// </summary>
    int? OnlineTagsCount { get; }

    /// <summary>
    /// Read property for a list of all tags
    /// </summary>
    HashSet<string> TagAndConstantNames { get; }

    /// <summary>
    /// Marks the tag table as default tag table (read, write)
    /// </summary>
    bool IsDefaultTagTable { get; set; }

    #region PUBLIC METHODS (2)

    /// <summary>
    /// Checks wheater or not the update is supported.
    /// </summary>
    /// <param name="reason">if update is not supported this param contains the reason.</param>
    /// <returns>true an update is supported</returns>
    bool IsSupported(out IMessageCell reason);

        /// <summary>
        /// Updates the tags.
        /// </summary>
        /// <param name="newTagAndConstantInformation">The new tag and constant information.</param>
        void UpdateTags(HashSet<string> newTagAndConstantInformation);
        #endregion PUBLIC METHODS
    }
}
