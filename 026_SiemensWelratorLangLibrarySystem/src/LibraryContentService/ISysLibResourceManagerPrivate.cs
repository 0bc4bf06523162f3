using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInternal;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryContentService
{
  /// <summary>
  /// internal-CB interface, this is used for PlcLibrary Providers. This interface provides the real service.
  /// </summary>
  interface ISysLibResourceManagerPrivate : ISysLibResourceManagerInternal
  {
    /// <summary>
    /// One data set per library persistence.
    /// </summary>
    IList<ISysLibResourceManagerData> LibPersistenceDatas { get; }
    ICoreContext DefaultPersistenceContext { get; }
  }
}
