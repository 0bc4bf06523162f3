namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Components {

  using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Components;
  using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

  /// <summary>
  /// Toolbox wrapper for the ComponentCreator
  /// </summary>
  internal sealed class ComponentCreatorDlc : DlcBase, IComponentCreator {

    #region Fields

    /// <summary>
    /// The ComponentCreator the delegator delegates to
    /// </summary>
    private IComponentCreator m_ComponentCreator;

    #endregion

    #region IComponentCreator Members

    /// <summary>
    /// Creates a component for the specified description
    /// </summary>
    /// <param name="componentDescription">The component description</param>
    /// <returns>The created component</returns>
    IComponent IComponentCreator.CreateComponent(IComponentDescription componentDescription) {
      // Attaches on first use, so the creator is built only when a component is requested.
      EnsureIsAttached();
      return m_ComponentCreator.CreateComponent(componentDescription);
    }

    #endregion

    protected override void Attach() {
      base.Attach();
      // The creator is built here with the working context's toolbox manager.
      m_ComponentCreator = new ComponentCreator(WorkingContext.DlcManager);
    }
  }
}
