using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.ObjectFrame;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.ProDiagSv.DOLInternal.Textlists
{
  /// <summary>
  /// Collects the texts needed at compile and download time. Texts are added to a caller-owned
  /// HashSet, so a text reported twice is stored only once. Calling it again adds to the set and
  /// does not clear it.
  /// </summary>
  public interface IProDiagFilteredPLCTextsProvider
  {
    /// <summary>
    /// Collects all filtered alarm texts that are needed in compile / download situations.
    /// </summary>
    /// <param name="targetCoreObject">The compile / download target.</param>
    /// <param name="texts">The hash set to add the texts to.</param>
    void GetAlarmTexts(ICoreObject targetCoreObject, HashSet<IBrowsable> texts);

    /// <summary>
    /// Collects all filtered ProDiag viewer texts that are needed in compile / download situations.
    /// </summary>
    /// <param name="targetCoreObject">The compile / download target.</param>
    /// <param name="texts">The hash set to enter the texts to.</param>
    void GetViewerTexts(ICoreObject targetCoreObject, HashSet<IBrowsable> texts);
  }
}
