/*
 * Exposes the editor starter definitions as a DLC. When attached, it opens every file in the
 * packaged EditorStarter folder under the platform root and parses them all into an
 * EditorStarterMetaProvider. Both queries are then forwarded to that instance. Attach must run
 * before any query, because the provider field is set only there.
 */
using System.Linq;
using Siemens.Automation.Basics;
using System.Collections.Generic;
using System.IO;
using Siemens.Automation.Basics.PackagingService;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Starter
{
  internal class EditorStarterMetaProviderDlc : DlcBase, IEditorStarterMetaProvider
  {
    private IEditorStarterMetaProvider m_EditorStarterMetaProvider;

    #region DlcBase members - Overridden methods

    protected override void Attach()
    {
      base.Attach();

      // The container can be disposed right after construction because the provider parses every
      // stream in its constructor and keeps only the resulting definitions.
      using (StreamContainer xmlStreamContainer = GetXmlStreamContainer())
      {
        m_EditorStarterMetaProvider = new EditorStarterMetaProvider(xmlStreamContainer);
      }
    }

    #endregion

    #region IEditorStarterMetaProvider members

    IEnumerable<IEditorStarterMeta> IEditorStarterMetaProvider.GetMatchingEditorStarterMetas(Lang.Types.DOLExternal.TypeSystem.BlockClass blockType, Lang.BlockHandling.DOLExternal.ProgrammingLanguage blockLanguage)
    {
      return m_EditorStarterMetaProvider.GetMatchingEditorStarterMetas(blockType, blockLanguage);
    }

    IEnumerable<IEditorStarterMeta> IEditorStarterMetaProvider.GetEditorStarterMetas()
    {
      return m_EditorStarterMetaProvider.GetEditorStarterMetas();
    }

    #endregion
    static StreamContainer GetXmlStreamContainer()
    {
      List<Stream> streams = new List<Stream>();
      using (IPackagingService packagingService = PackagingAccess.Open(PlatformEnvironment.RootDirectory + @"\Data\IECPL\BlockEditorFrame\EditorStarter"))
      {
        string[] files = packagingService.GetFiles();
        // AddRange runs the query at once, so every stream is opened while the packaging service
        // is still open.
        streams.AddRange(from file in files select packagingService.OpenStream(file));
      }

      return new StreamContainer(streams);
    }
  }
}
