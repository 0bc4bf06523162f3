namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Starter
{
  using System;
  using Automation.Basics;
  using Automation.FrameApplication.Undo;
  using Automation.ObjectFrame;

  /// <summary>
  /// ViewUndoSupport implementation that uses the context name provider given at construction to provide an undo context name
  /// </summary>
  internal class ViewUndoSupport : IViewUndoSupport
  {
    private readonly IEditorContextNameProvider m_ContextNameProvider;
    private readonly ICoreObject m_CoreObject;

    /// <summary>
    /// Initializes a new instance of the <see cref="ViewUndoSupport"/> class.
    /// </summary>
    /// <param name="coreObject">The <see cref="ICoreObject"/> to get the name from</param>
    /// <param name="contextNameProvider">The <see cref="IEditorContextNameProvider"/> the name will be taken from.</param>
    public ViewUndoSupport(IEditorContextNameProvider contextNameProvider, ICoreObject coreObject)
    {
      // Both values are required up front so that GetContextName can never hit a null.
      if (contextNameProvider == null)
      {
        throw new ArgumentNullException("contextNameProvider");
      }

      if (coreObject == null)
      {
        throw new ArgumentNullException("coreObject");
      }

      this.m_ContextNameProvider = contextNameProvider;
      this.m_CoreObject = coreObject;
    }

    /// <summary>
    /// Gets the context name
    /// </summary>
    /// <returns>The context name (see <see cref="MultiLanguageString"/>)</returns>
    public MultiLanguageString GetContextName()
    {
      // The name is built anew on each call, so a rename of the object shows in later undo steps.
      return this.m_ContextNameProvider.CreateEditorContextName(m_CoreObject);
    }
  }
}
