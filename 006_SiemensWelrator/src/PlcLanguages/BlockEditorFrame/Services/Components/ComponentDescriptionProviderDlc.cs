namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Components {
  using System.Collections.Generic;
  using System.IO;
  using Siemens.Automation.Basics;
  using Siemens.Automation.Basics.PackagingService;
  using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
  using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Utilities;
  using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

  /// <summary>
  /// Toolbox wrapper for the ComponentDescriptionProvider
  /// </summary>
  internal sealed class ComponentDescriptionProviderDlc : DlcBase, IComponentDescriptionProvider {

    #region Fields

    /// <summary>
    /// The ComponentDescriptionProvider the delegator delegates to
    /// </summary>
    private IComponentDescriptionProvider m_ComponentDescriptionProvider;

    #endregion

    #region IComponentDescriptionProvider Members
    IList<IComponentDescription> IComponentDescriptionProvider.GetComponentDescriptions(ProgrammingLanguage language, string context) {
      // Lazily attaches, so the metadata files are read at the first description request.
      EnsureIsAttached();
      return m_ComponentDescriptionProvider.GetComponentDescriptions(language, context);
    }

    #endregion

    protected override void Attach() {
      base.Attach();
      // The container is disposed right after construction, so the provider must read all streams
      // in its constructor.
      using (StreamContainer streamContainer = GetStreamContainer()) {
        m_ComponentDescriptionProvider = new ComponentDescriptionProvider(streamContainer);
      }
    }

    /// <summary>
    /// Creates a StreamContainer describing all files in the Data/IECPL/BlockEditorFrame/Components folder of the meta data
    /// </summary>
    /// <returns>Created StreamContainer</returns>
    private static StreamContainer GetStreamContainer() {
      // open the directory containing the package and gather the file streams:
      List<Stream> streams = new List<Stream>();
      // Drops the last five characters of the meta directory to reach its parent, relying on that
      // fixed suffix length.
      string metaDirectory = PlatformEnvironment.MetaDirectory.Substring(0, PlatformEnvironment.MetaDirectory.Length - 5);
      string location = string.Format("{0}Data/IECPL/BlockEditorFrame/Components", metaDirectory);
      IPackagingService packageFolder = PackagingAccess.Open(location);
      // A missing package folder yields an empty container rather than an error.
      if (packageFolder != null) {
        foreach (string s in packageFolder.GetFiles()) {
          streams.Add(packageFolder.OpenStream(s));
        }
      }
      return new StreamContainer(streams);
    }
  }
}
