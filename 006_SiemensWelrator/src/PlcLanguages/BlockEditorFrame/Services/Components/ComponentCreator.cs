/*
 * Turns a component description into a live component. The public interface method rejects a null
 * description, and the private dispatcher then picks the service or control path from the
 * description's type. Each path loads the named factory through the DLC manager and casts it to
 * the matching factory interface before asking it for the component. An unknown type, a null load
 * result or a factory of the wrong kind ends in InvalidOperationException. The manager given to
 * the constructor is the only state, and every call shares it.
 */
using Siemens.Automation.Basics;
using System;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Components
{
  public sealed class ComponentCreator : IComponentCreator
  {
    /// <summary>
    /// Required: the constructor throws ArgumentNullException without it, so the create paths never
    /// need to check it.
    /// </summary>
    private readonly IDlcManager m_DlcManager;

    public ComponentCreator(IDlcManager dlcManager)
    {
      if (dlcManager == null)
        throw new ArgumentNullException(nameof (dlcManager));
      this.m_DlcManager = dlcManager;
    }

    BlockEditorFrame.Components.IComponent IComponentCreator.CreateComponent(IComponentDescription componentDescription)
    {
      if (componentDescription == null)
        throw new ArgumentNullException(nameof (componentDescription));
      return this.CreateComponent(componentDescription);
    }

    private BlockEditorFrame.Components.IComponent CreateComponent(IComponentDescription componentDescription)
    {
      switch (componentDescription.Type)
      {
        case ComponentType.Service:
          return this.CreateServiceComponent(componentDescription);
        case ComponentType.Control:
          return this.CreateControlComponent(componentDescription);
        // Reached by any value other than Service and Control, including numbers cast to
        // ComponentType, so the exception message shows the raw value.
        default:
          string message = string.Format("The component type {0} is unknown.", (object) componentDescription.Type);
          throw new InvalidOperationException(message);
      }
    }

    private BlockEditorFrame.Components.IComponent CreateControlComponent(IComponentDescription componentDescription)
    {
      // The as cast yields null both when Load returns null and when the loaded object implements
      // only the service factory interface, so the single check below covers both cases.
      BlockEditorFrame.Components.IComponentFactory<BlockEditorFrame.Components.IControlComponent> componentFactory = this.m_DlcManager.Load(componentDescription.Factory, false) as BlockEditorFrame.Components.IComponentFactory<BlockEditorFrame.Components.IControlComponent>;
      if (componentFactory == null)
      {
        string message = string.Format("The factory {0} for the component {1} cannot be loaded or does not implement IComponentFactory<IControlComponent>", (object) componentDescription.Factory, (object) componentDescription.Name);
        throw new InvalidOperationException(message);
      }
      return componentFactory.CreateComponent();
    }

    private BlockEditorFrame.Components.IComponent CreateServiceComponent(IComponentDescription componentDescription)
    {
      // Mirrors the control path. A factory that implements only
      // IComponentFactory<IControlComponent> fails the cast here and is reported with the
      // description's Name and Factory.
      BlockEditorFrame.Components.IComponentFactory<BlockEditorFrame.Components.IServiceComponent> componentFactory = this.m_DlcManager.Load(componentDescription.Factory, false) as BlockEditorFrame.Components.IComponentFactory<BlockEditorFrame.Components.IServiceComponent>;
      if (componentFactory == null)
      {
        string message = string.Format("The factory {0} for the component {1} cannot be loaded or does not implement IComponentFactory<IServiceComponent>", (object) componentDescription.Factory, (object) componentDescription.Name);
        throw new InvalidOperationException(message);
      }
      return componentFactory.CreateComponent();
    }
  }
}
