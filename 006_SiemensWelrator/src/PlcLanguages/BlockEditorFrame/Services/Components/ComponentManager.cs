namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Components {

  using System;
  using System.Collections.Generic;
  using System.Linq;
  using Siemens.Automation.Basics;
  using Siemens.Automation.UI.Controls.WindowlessFramework;
  using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
  using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Components;
  using Siemens.Welrator.PlcLanguages.PLInterface;

  /// <summary>
  /// Delivers and manages all Components for a BlockEditorFrame
  /// </summary>
  public sealed class ComponentManager : IDisposable, IIdentification {

    #region Fields

    /// <summary>
    /// Object to find descriptions of components
    /// </summary>
    private readonly IComponentDescriptionProvider m_ComponentDescriptionProvider;

    /// <summary>
    /// Object to create components
    /// </summary>
    private readonly IComponentCreator m_ComponentCreator;

    /// <summary>
    /// Object to contain the created components by name
    /// </summary>
    private readonly ILanguageServiceContainer m_LanguageServiceContainer;

    /// <summary>
    /// Caches the descriptions and the components
    /// </summary>
    private List<DescriptionAndComponent> m_DescriptionsAndComponents =
        new List<DescriptionAndComponent>(20);

    /// <summary>
    /// Propagated property of BlockEditorFrame
    /// </summary>
    private object m_ContextIdentifier;

    /// <summary>
    /// Propagated property of BlockEditorFrame
    /// </summary>
    private object m_ComponentIdentifier;

    /// <summary>
    /// Propagated property of BlockEditorFrame
    /// </summary>
    private object m_DataTag;

    /// <summary>
    /// Propagated property of BlockEditorFrame
    /// </summary>
    private MultiLanguageString m_ComponentLocation;

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="ComponentManager"/> class.
    /// </summary>
    /// <param name="componentDescriptionProvider">an already initialized <see cref="IComponentDescriptionProvider"/> object</param>
    /// <param name="componentCreator">an already initialized <see cref="IComponentCreator"/> object</param>
    /// <param name="languageServiceContainer">an already initialized <see cref="ILanguageServiceContainer"/> object</param>
    public ComponentManager(
      IComponentDescriptionProvider componentDescriptionProvider,
      IComponentCreator componentCreator,
      ILanguageServiceContainer languageServiceContainer) {

      m_ComponentDescriptionProvider = componentDescriptionProvider;
      m_ComponentCreator = componentCreator;
      m_LanguageServiceContainer = languageServiceContainer;
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Initialized the component manager with the language and context
    /// </summary>
    /// <param name="compileUnitLanguage">current language of the compile unit</param>
    /// <param name="compileUnitContext">current context of the compile unit</param>
    public void Initialize(ProgrammingLanguage compileUnitLanguage, string compileUnitContext) {
      // Appends rather than replaces, so calling this twice without a language change would list
      // every description twice and make the name lookups below throw on Single.
      IEnumerable<IComponentDescription> componentDescriptions =
         m_ComponentDescriptionProvider.GetComponentDescriptions(compileUnitLanguage, compileUnitContext);

      foreach (IComponentDescription componentDescription in componentDescriptions) {
        m_DescriptionsAndComponents.Add(
            new DescriptionAndComponent { Description = componentDescription});
      }
    }

    #region IIdentification Members

    /// <summary>
    /// Gets or sets the identifier of the currently displayed block context
    /// </summary>
    public object ContextIdentifier {
      get { return m_ContextIdentifier; }
      set { m_ContextIdentifier = value; }
    }

    /// <summary>
    /// Gets or sets the identifier of the currently displayed block or library component
    /// </summary>
    public object ComponentIdentifier {
      get { return m_ComponentIdentifier; }
      set { m_ComponentIdentifier = value; }
    }

    /// <summary>
    /// Gets or sets the identifier of the control
    /// </summary>
    public object ControlIdentifier {
      get {
        return null;
      }
      set {
        throw new NotSupportedException();
      }
    }

    /// <summary>
    /// Gets or sets a tag object to retrieve data
    /// </summary>
    public object DataTag {
      get { return m_DataTag; }
      set { m_DataTag = value; }
    }

    /// <summary>
    /// Gets or sets the location information
    /// </summary>
    public MultiLanguageString ComponentLocation {
      get {
        return m_ComponentLocation;
      }
      set {
        m_ComponentLocation = value;
        IEnumerable<IIdentification> identifications =
            GetCreatedComponents().OfType<IIdentification>();
        foreach (IIdentification identification in identifications) {
          identification.ComponentLocation = m_ComponentLocation;
        }
      }
    }

    #endregion

    /// <summary>
    /// Creates all components that require pre-creation
    /// </summary>
    /// <param name="startupLevel">the rating of the pre-creation stage.</param>
    /// <returns>All created components</returns>
    public IEnumerable<IComponent> CreateStartupComponents(PreCreation startupLevel) {
      List<IComponent> createdComponents = new List<IComponent>();

      // Entries that already hold a component are skipped, so a later startup level never
      // recreates what an earlier level or an on-demand call built.
      foreach (DescriptionAndComponent descriptionAndComponent in m_DescriptionsAndComponents) {
        IComponentDescription componentDescription = descriptionAndComponent.Description;

        if (descriptionAndComponent.Component == null && componentDescription.PreCreation == startupLevel) {
          // Create component
          IComponent component = m_ComponentCreator.CreateComponent(componentDescription);

          if (component != null) {
            descriptionAndComponent.Component = component;

            // Initialize component
            IIdentification identification =
                (component is IUIControl ? ((IUIControl)component).Instance : component) as IIdentification;

            if (identification != null) {
              identification.ComponentIdentifier = m_ComponentIdentifier;
              identification.ContextIdentifier = m_ContextIdentifier;
              // The control identifier handed on is the component itself, which is why this
              // manager's own ControlIdentifier only returns null.
              identification.ControlIdentifier = component;
              identification.ComponentLocation = m_ComponentLocation;
              identification.DataTag = m_DataTag;
            }

            IUIControl windowlessControl = component as IUIControl;
            if (windowlessControl != null) {
              windowlessControl.Name = componentDescription.Name;
              // The handler drops the service under this name when the control is disposed
              // elsewhere, so the name must be set first.
              windowlessControl.Disposed += HandleControlDisposed;
            }
            createdComponents.Add(component);
            m_LanguageServiceContainer.AddService(componentDescription.Name, component);
          }
        }
      }

      // Services have to be set before ServicesInitialized is called on any component.
      foreach (IComponent component in createdComponents) {
        ((IUseLanguageServices)component).LanguageServiceProvider = m_LanguageServiceContainer;
      }

      // Every component of this batch is already registered and has its provider before the first
      // ServicesInitialized runs, so a component may look up any sibling created in the same pass.
      foreach (IComponent component in createdComponents) {
        ((IUseLanguageServices)component).ServicesInitialized();
      }

      return createdComponents;
    }

    /// <summary>
    /// Creates all components that are not yet created
    /// </summary>
    /// <returns>All created components</returns>
    public IEnumerable<IComponent> CreateAllComponents() {
      // Unlike the startup path, this skips descriptions marked for delayed creation and ignores
      // the pre-creation level.
      IEnumerable<IComponent> createdComponents = CreateMissingComponents();

      // Services have to be set before ServicesInitialized is called on any component.
      foreach (IComponent component in createdComponents) {
        ((IUseLanguageServices)component).LanguageServiceProvider = m_LanguageServiceContainer;
      }

      foreach (IComponent component in createdComponents) {
        ((IUseLanguageServices)component).ServicesInitialized();
      }

      return createdComponents;
    }

    /// <summary>
    /// Creates a component from its name delivered by <see cref="IComponentDescription"/>
    /// </summary>
    /// <param name="componentName">name of the component</param>
    /// <returns>created <see cref="IComponent"/></returns>
    public IComponent CreateComponent(string componentName) {
      // Single throws when no description, or more than one, has this name.
      IComponentDescription componentDescription = GetComponentDescriptionByName(componentName);

      // Returns the cached component if one exists; null means it has not been created yet.
      IComponent createdComponent = GetComponentByDescription(componentDescription);
      if (createdComponent != null) {
        return createdComponent;
      }

      // Create component
      createdComponent = m_ComponentCreator.CreateComponent(componentDescription);
      // A creator that yields null leaves the entry empty, so a later call tries again.
      if (createdComponent == null) {
        return null;
      }

      // Set created component in components list
      foreach (DescriptionAndComponent descriptionAndComponent in m_DescriptionsAndComponents) {
        if (descriptionAndComponent.Description == componentDescription) {
          descriptionAndComponent.Component = createdComponent;
        }
      }

      // Registered before identification and setup, unlike the batch paths; any lookup by name
      // already finds the component at this point.
      m_LanguageServiceContainer.AddService(componentDescription.Name, createdComponent);

      // Initialize component
      IIdentification identification =
          (createdComponent is IUIControl ? ((IUIControl)createdComponent).Instance : createdComponent) as IIdentification;

      if (identification != null) {
        identification.ComponentIdentifier = m_ComponentIdentifier;
        identification.ContextIdentifier = m_ContextIdentifier;
        identification.ControlIdentifier = createdComponent;
        identification.ComponentLocation = m_ComponentLocation;
        identification.DataTag = m_DataTag;
      }

      IUIControl newWindowlessControl = createdComponent as IUIControl;
      if (newWindowlessControl != null) {
        newWindowlessControl.Name = componentDescription.Name;
        newWindowlessControl.Disposed += HandleControlDisposed;
      }

      // Services have to be set before ServicesInitialized is called on any component.
      ((IUseLanguageServices)createdComponent).LanguageServiceProvider = m_LanguageServiceContainer;
      ((IUseLanguageServices)createdComponent).ServicesInitialized();

      return createdComponent;
    }

    /// <summary>
    /// Returns all created components in creation order
    /// </summary>
    /// <returns>
    /// All created components in creation order
    /// </returns>
    public IEnumerable<IComponent> GetCreatedComponents() {
      // Lazily evaluated, so the result follows later changes to the list until it is enumerated.
      IEnumerable<IComponent> createdComponents =
          m_DescriptionsAndComponents.
          Where(
            (DescriptionAndComponent descriptionAndComponent) =>
            descriptionAndComponent.Component != null).
          Select(
            (DescriptionAndComponent descriptionAndComponent) =>
            descriptionAndComponent.Component);

      return createdComponents;
    }

    /// <summary>
    /// Returns all components, also those not yet created.
    /// </summary>
    /// <returns>All <see cref="IComponent"/> in the order of the component descriptions</returns>
    public IEnumerable<IComponent> GetAllComponents() {
      // Delayed-creation entries stay empty here and are created one by one in the loop below.
      CreateAllComponents();

      List<IComponent> allComponents = new List<IComponent>();
      foreach (DescriptionAndComponent descriptionAndComponent in m_DescriptionsAndComponents) {
        if (descriptionAndComponent.Component == null) {
          CreateComponent(descriptionAndComponent.Description.Name);
        }
        // May still add null when the creator returns nothing for a description.
        allComponents.Add(descriptionAndComponent.Component);
      }

      return allComponents;
    }

    /// <summary>
    /// Gets the index of a component
    /// </summary>
    /// <param name="component">the <see cref="IComponent"/></param>
    /// <returns>the zero-relative index of the component</returns>
    public int GetIndexOfComponent(IComponent component) {
      int index = 0;
      // Walks the entries by description order, including ones not created yet, so an index counts
      // every described slot, not only created components.
      foreach (IComponent componentItem in GetComponentsInOrder()) {
        if (componentItem == component) {
          return index;
        }
        index++;
      }

      // -1 when the component is not in the list.
      return -1;
    }

    /// <summary>
    /// Gets the index of a control
    /// </summary>
    /// <param name="control">the <see cref="IUIControl"/></param>
    /// <returns>the zero-relative index of the control</returns>
    public int GetIndexOfControl(IUIControl control) {
      int index = 0;
      foreach (IComponent component in GetComponentsInOrder()) {
        if (component == control) {
          return index;
        }
        // Only UI controls advance the count, giving the position among controls alone; for
        // example with order [service, control A, control B], control B has index 1.
        if (component is IUIControl) {
          index++;
        }
      }
      return -1;
    }

    /// <summary>
    /// Gets the name of the specified component
    /// </summary>
    /// <param name="component">the <see cref="IComponent"/></param>
    /// <returns>The name of the component</returns>
    public string GetNameOfComponent(IComponent component) {
      if (component == null) {
        throw new ArgumentNullException("component");
      }

      IEnumerable<string> names =
          m_DescriptionsAndComponents.
          Where(
            (DescriptionAndComponent descriptionAndComponent) =>
            descriptionAndComponent.Component == component).
          Select(
            (DescriptionAndComponent descriptionAndComponent) =>
            descriptionAndComponent.Description.Name);

      // Single throws when the component is not managed here.
      return names.Single();
    }

    /// <summary>
    /// Gets the component with the specified name
    /// </summary>
    /// <param name="name">the name of the component</param>
    /// <returns>The <see cref="IComponent"/> with the specified name</returns>
    public IComponent GetComponentByName(string name) {
      if (name == null) {
        throw new ArgumentNullException("name");
      }

      IEnumerable<IComponent> components =
          m_DescriptionsAndComponents.
          Where(
            (DescriptionAndComponent descriptionAndComponent) =>
            descriptionAndComponent.Description.Name == name).
          Select(
            (DescriptionAndComponent descriptionAndComponent) =>
            descriptionAndComponent.Component);

      // Returns null for a described but uncreated component; throws when the name is unknown.
      return components.Single();
    }

    /// <summary>
    /// Changes the component list
    /// </summary>
    /// <param name="compileUnitLanguage">the language of the current compile unit</param>
    /// <param name="compileUnitContext">the context of the current compile unit</param>
    /// <param name="createCompletely">change the component list and create all components except completely asynchronous</param>
    /// <returns>the new component list, if any</returns>
    public IEnumerable<IComponent> ChangeComponents(
        ProgrammingLanguage compileUnitLanguage,
        string compileUnitContext,
        bool createCompletely) {

      IList<IComponentDescription> componentDescriptions =
          m_ComponentDescriptionProvider.GetComponentDescriptions(compileUnitLanguage, compileUnitContext);
      // An empty description set keeps the current components untouched and reports null to the
      // caller.
      if (componentDescriptions.Count == 0) {
        return null;
      }

      List<DescriptionAndComponent> newDescriptionAndComponent =
          new List<DescriptionAndComponent>(componentDescriptions.Count);
      foreach (IComponentDescription componentDescription in componentDescriptions) {
        newDescriptionAndComponent.Add(
          new DescriptionAndComponent { Description = componentDescription });
      }

      // Remove components that are used no more
      RemoveUnusableComponents(componentDescriptions, createCompletely);

      // Transfer all created components from old to new component list
      TransferReusableComponents(newDescriptionAndComponent);

      // Change descriptions and components
      IEnumerable<DescriptionAndComponent> newDescriptionsAndComponents =
          new List<DescriptionAndComponent>(m_DescriptionsAndComponents);
      m_DescriptionsAndComponents = newDescriptionAndComponent;

      // Creation runs against the new list, so transferred components are skipped and only empty
      // slots are filled.
      IEnumerable<IComponent> newlyCreatedComponents =
          createCompletely
          ? CreateMissingComponents()
          : CreateStartupComponents(PreCreation.PreCreateSynced);

      // Fills the provider only where it is still unset, so reused components keep the one they
      // already have.
      foreach (IComponent component in GetCreatedComponents()) {
        if (((IUseLanguageServices)component).LanguageServiceProvider == null) {
          ((IUseLanguageServices)component).LanguageServiceProvider = m_LanguageServiceContainer;
        }
      }

      // Reused components are notified before the new ones, so the new components start with all
      // surviving services ready.
      foreach (IComponent component in
          newDescriptionsAndComponents.Select((DescriptionAndComponent dac) => dac.Component)) {
        ((IOptimizedUseLanguageServices)component).ReuseServicesInitialized();
      }

      // The startup path has already initialized its components.
      if (createCompletely) {
        foreach (IComponent component in newlyCreatedComponents) {
          ((IUseLanguageServices)component).ServicesInitialized();
        }
      }

      return newlyCreatedComponents;
    }

    #region IDisposable Members

    /// <summary>
    /// Disposes all created components.
    /// </summary>
    public void Dispose() {
      // Enumerates the live list while disposing; each component's Disposed handler changes only
      // the service container, not this list.
      foreach (IDisposable disposableComponent in GetCreatedComponents().OfType<IDisposable>()) {
        disposableComponent.Dispose();
        // A disposed element is also detached from its parent element, so the visual tree holds no
        // disposed children.
        RemoveUIElementFromParent(disposableComponent as UIElement);
      }
    }

    /// <summary>
    /// Removes the specified UIElement from its parent
    /// </summary>
    /// <param name="uiElement">The UIElement to be removed</param>
    private void RemoveUIElementFromParent(UIElement uiElement) {
      UIElement parentChild = uiElement?.Parent;
      parentChild?.ChildUIElements.Remove(uiElement);
    }

    #endregion

    #endregion

    #region Private methods

    /// <summary>
    /// Transfers all reusable components to the new description and component collection
    /// </summary>
    /// <param name="descriptionsAndComponents">The description and component list</param>
    private void TransferReusableComponents(
        IEnumerable<DescriptionAndComponent> descriptionsAndComponents) {
      foreach (DescriptionAndComponent descriptionAndComponent in m_DescriptionsAndComponents) {
        foreach (DescriptionAndComponent newDescriptionAndComponent in descriptionsAndComponents) {
          // Matching uses Equals on descriptions, so an equal description from the new load
          // inherits the old component.
          if (object.Equals(descriptionAndComponent.Description, newDescriptionAndComponent.Description)) {
            newDescriptionAndComponent.Component = descriptionAndComponent.Component;
            break;
          }
        }
      }
    }

    /// <summary>
    /// Removes components that are used no more
    /// </summary>
    /// <param name="componentDescriptions">The new component descriptions</param>
    /// <param name="createCompletely">change the component list and create all components except completely asynchronous</param>
    private void RemoveUnusableComponents(
        IEnumerable<IComponentDescription> componentDescriptions,
        bool createCompletely) {
      // Iterates over a copy because entries are removed from the live list inside the loop.
      List<DescriptionAndComponent> descriptionsAndComponents =
          new List<DescriptionAndComponent>(m_DescriptionsAndComponents);

      foreach (DescriptionAndComponent descriptionAndComponent in descriptionsAndComponents) {
        IComponentDescription componentDescription = descriptionAndComponent.Description;

        bool useComponent = false;

        foreach (IComponentDescription componentDescriptionCompare in componentDescriptions) {
          // An entry without a component is never kept; it is simply dropped and recreated empty
          // from the new descriptions.
          if (componentDescription.Equals(componentDescriptionCompare) && descriptionAndComponent.Component != null) {
            // Without full creation, components whose new description is asynchronous are
            // discarded rather than reused.
            useComponent = createCompletely || componentDescriptionCompare.PreCreation != PreCreation.PreCreateAsync;
            break;
          }
        }

        if (!useComponent) {
          IUIControl windowlessControl = descriptionAndComponent.Component as IUIControl;
          if (windowlessControl != null && windowlessControl.ParentUIControl != null) {
            // Focus moves to the parent before the control is removed, so focus is not left on a
            // detached control.
            if (windowlessControl.Focused) {
              windowlessControl.ParentUIControl.Focus();
            }
            windowlessControl.ParentUIControl.RemoveUIControl(windowlessControl);
          }
          if (descriptionAndComponent.Component is IDisposable disposableComponent) {
            disposableComponent.Dispose();
          }
          // Removed by name again even if the Disposed handler already did so on disposal.
          m_LanguageServiceContainer.RemoveService(componentDescription.Name);
          m_DescriptionsAndComponents.Remove(descriptionAndComponent);
        }
      }
    }

    /// <summary>
    /// Gets the component description with the specified name
    /// </summary>
    /// <param name="name">the name of the component description</param>
    /// <returns>The description with the specified name</returns>
    private IComponentDescription GetComponentDescriptionByName(string name) {
      IEnumerable<IComponentDescription> descriptions =
          m_DescriptionsAndComponents.
          Where(
            (DescriptionAndComponent descriptionAndComponent) =>
            descriptionAndComponent.Description.Name == name).
          Select(
            (DescriptionAndComponent descriptionAndComponent) =>
            descriptionAndComponent.Description);

      // Single throws when the name is unknown or appears in more than one description.
      return descriptions.Single();
    }

    /// <summary>
    /// Gets the component with the specified description
    /// </summary>
    /// <param name="componentDescription">the component description</param>
    /// <returns>The component or null if not found</returns>
    private IComponent GetComponentByDescription(IComponentDescription componentDescription) {
      if (componentDescription == null) {
        throw new ArgumentNullException("componentDescription");
      }

      IEnumerable<IComponent> components =
          m_DescriptionsAndComponents.
          Where(
            (DescriptionAndComponent descriptionAndComponent) =>
            descriptionAndComponent.Description == componentDescription).
          Select(
            (DescriptionAndComponent descriptionAndComponent) =>
            descriptionAndComponent.Component);

      return components.Single();
    }

    /// <summary>
    /// Creates all missing components
    /// </summary>
    /// <returns>The newly created components</returns>
    private IEnumerable<IComponent> CreateMissingComponents() {
      // Create all potential components.
      List<IComponent> createdComponents = new List<IComponent>();
      foreach (DescriptionAndComponent descriptionAndComponent in m_DescriptionsAndComponents) {
        IComponentDescription componentDescription = descriptionAndComponent.Description;
        IComponent component = descriptionAndComponent.Component;
        // Delayed-creation descriptions are left for an explicit CreateComponent call.
        if (component == null && !componentDescription.DelayedCreation) {
          // Create component
          component = m_ComponentCreator.CreateComponent(componentDescription);
          if (component != null) {
            descriptionAndComponent.Component = component;

            // Initialize component
            IIdentification identification =
                (component is IUIControl ? ((IUIControl)component).Instance : component) as IIdentification;
            if (identification != null) {
              identification.ComponentIdentifier = m_ComponentIdentifier;
              identification.ContextIdentifier = m_ContextIdentifier;
              identification.ControlIdentifier = component;
              identification.ComponentLocation = m_ComponentLocation;
              identification.DataTag = m_DataTag;
            }

            IUIControl windowlessControl = component as IUIControl;
            if (windowlessControl != null) {
              windowlessControl.Name = componentDescription.Name;
              windowlessControl.Disposed += HandleControlDisposed;
            }
            createdComponents.Add(component);
            m_LanguageServiceContainer.AddService(componentDescription.Name, component);
          }
        }
      }

      // Returned without provider or initialization; callers must wire up the services.
      return createdComponents;
    }

    /// <summary>
    /// Handles the event when a control is disposed
    /// </summary>
    /// <param name="sender">The IUIControl object</param>
    /// <param name="e">The handed EventArgs</param>
    private void HandleControlDisposed(object sender, EventArgs e) {
      IUIControl disposedControl = (IUIControl)sender;
      // Unsubscribes first, so a control that is disposed again does not remove a service by the
      // same name twice.
      disposedControl.Disposed -= HandleControlDisposed;
      m_LanguageServiceContainer.RemoveService(disposedControl.Name);
    }

    /// <summary>
    /// Returns all components in order of creation
    /// </summary>
    /// <returns>An <see cref="IEnumerable{T}"/> of components in order of creation</returns>
    private IEnumerable<IComponent> GetComponentsInOrder() {
      return
        m_DescriptionsAndComponents.
        OrderBy((DescriptionAndComponent dac) => dac.Description.Order).
        Select((DescriptionAndComponent dac) => dac.Component);
    }

    #endregion

    #region Private types

    /// <summary>
    /// Wrapper for one component
    /// </summary>
    private sealed class DescriptionAndComponent {
      public IComponentDescription Description { get; set; }

      public IComponent Component { get; set; }
    }

    #endregion
  }
}
