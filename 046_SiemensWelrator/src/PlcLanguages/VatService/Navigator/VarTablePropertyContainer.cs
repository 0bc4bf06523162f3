/*
 * Exposes a variable table's core object to data binding through just two properties, its name and
 * its icon. The inner property container is either passed in directly or resolved from the table's
 * EntityId in the project core context. The indexer forwards only those two names, and change
 * events go straight to the inner container.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Welrator.Lang.Platform.Toolbox.DotNet;
using Siemens.Welrator.Lang.Platform.Toolbox.DotNet.ObjectModel;
using System.Collections.Generic;
using Siemens.Welrator.Lang.VAT.DOL.Navigator;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Acf.Devices.Vat;
using IVarTableInfo = Siemens.Welrator.HwConfiguration.BusinessLogic.Acf.Devices.Vat.IVarTableInfo;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

namespace Siemens.Welrator.PlcLanguages.VatService.Navigator
{
  internal class VarTablePropertyContainer : IPropertyContainer
  {
    private const string c_NameProperty = "Siemens.Automation.ObjectFrame.ICoreAttributes.Name";
    private const string c_IconProperty = "Icon";
    private IPropertyContainer PropertyContainer { get; }

    // for special purpose usage by VAT plugins
    public VarTablePropertyContainer(IVarTableInfo varTableInfo, IWorkingContext workingContext)
    {
      PropertyContainer = LoadPropertyContainer(varTableInfo, workingContext);
    }

    // for standard usage using variable table info
    internal VarTablePropertyContainer(IPropertyContainer propertyContainer)
    {
      PropertyContainer = propertyContainer;
    }

    /// <summary>
    /// Any name other than the name or icon property yields null without asking the inner
    /// container.
    /// </summary>
    public IPropertyAdapter this[string name]
    {
      get
      {
        if (name == c_NameProperty || name == c_IconProperty)
        {
          return PropertyContainer[name];
        }
        return null;
      }
    }

    public IList<string> Properties
    {
      get
      {
        // A new list is created on each access, so changing it never alters the exposed property
        // names.
        return new List<string> { c_NameProperty, c_IconProperty};
      }
    }

    /// <summary>
    /// Handlers are attached to and removed from the inner container directly, and this wrapper
    /// keeps no handler list of its own.
    /// </summary>
    public event System.EventHandler ObjectChanged
    {
      add { PropertyContainer.ObjectChanged += value; }
      remove { PropertyContainer.ObjectChanged -= value; }
    }
        
    /// <summary>
    /// Resolves the table's core object in the project context from the ObjectId bytes stored in
    /// EntityId. ObjectId.Parse and the casts assume that this object exists and serves
    /// IPropertyContainer.
    /// </summary>
    private IPropertyContainer LoadPropertyContainer(IVarTableInfo varTableInfo, IWorkingContext workingContext)
    {
      // The core persistence service is loaded by name from the working context, and only its
      // project context is used for the lookup.
      ICorePersistence corePersistence = WorkingContextExtensionFacade.Instance.LoadDlc<ICorePersistence>(workingContext, "Siemens.Automation.ObjectFrame.CorePersistence");
      ICoreContext projectCoreContext = corePersistence.ProjectContext;

      byte[] coIdString = varTableInfo.EntityId.GetData();
      ObjectId projectId = ObjectId.Parse(coIdString);
      
      ICoreObject varTableCo = projectCoreContext.LookupInstance(projectId);
      System.IServiceProvider serviceProvider = varTableCo as System.IServiceProvider;

      return serviceProvider.GetService(typeof(IPropertyContainer)) as IPropertyContainer;
    }
  }
}
