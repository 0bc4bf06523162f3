/*
 * Supplies browsing children for three relations through ServiceLoader subclasses. For a library
 * type version, the content relation yields the core object of the first project instance while
 * the version is in work, and the version's main visible part otherwise. For a controller, the
 * checksum relation runs a "GetSoftwareChecksum" method through a checksum action service loaded
 * by DLC id. Only when that call leaves a non-null return value does it yield one
 * PlcChecksumProvider. That provider keeps the controller core object, forwards property-container
 * and common-object-id service requests to it, and answers any type it implements itself.
 */
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.CommonObjectIdService.Provider;
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.Lang.BlockLogic.Openness
{
   internal class LibraryTypeVersionBrowsingExtension : ServiceLoader
   {
      protected override string RelationName
      {
         get
         {
            return "LibraryTypeVersionContentObject";
         }
      }

      /// <summary>
      /// Expects a parent that supplies IVersionObject and that can be cast to ICoreObject when the
      /// version is not in work.
      /// </summary>
      protected override IBrowsableCollection OnGetChildren(IBrowsable parent, string relationName, BrowsableCollectionBehavior collectionBehavior)
      {
          // The collection is created with BrowsableCollectionBehavior.None, so the
          // collectionBehavior argument is not applied here, unlike in PlcChecksumProviderLoader.
          BrowsableCollection result = new BrowsableCollection(BrowsableCollectionBehavior.None);
          // The AccessService result is used without a null check, so the parent must supply
          // IVersionObject.
          IVersionObject versionObject = parent.AccessService<IVersionObject>();
          // While the version is in work, the first project instance is shown; FirstOrDefault
          // yields null when there is none, and then nothing is shown.
          if (versionObject.IsInWork())
          {
              var firstInstance = versionObject.GetInstancesInProject().FirstOrDefault();
              if (firstInstance != null)
              {
                  ICoreObject instanceCore = firstInstance.CoreObject;
                  result.Add(instanceCore);
              }
          }
          else
          {
              // For a version not in work, the parent is cast directly to ICoreObject and the
              // helper picks its main visible part, which is added as the single child.
              ICoreObject contentPart = IecplLibraryTypeHelper.GetMainVisiblePartOfVersionCoreObject((ICoreObject)parent);
              result.Add(contentPart);
              
          }
          // Holds one entry, or none when an in-work version has no project instance.
          return result;
      }
   }

   /// <summary>
   /// The extension attributes forPLCChecksum provider.
   /// </summary>
   internal class PlcChecksumProvider : ServiceBase
   {
      /// <summary>
      /// Controller core object to which IPropertyContainer and ICommonObjectIdSupport requests are
      /// forwarded; it is set once in the constructor.
      /// </summary>
      private ICoreObject m_ControllerTarget;
      internal PlcChecksumProvider(IBrowsable parent, ICoreObject controllerTarget, IWorkingContext workingContext)
         : base(parent, workingContext)
      {
         m_ControllerTarget = controllerTarget;
      }

      protected override string NameOfNameAttribute
      {
         get
         {
            return "Siemens.Automation.ObjectFrame.ICoreAttributes.Name";
         }
      }

      protected override string ParentRelationName
      {
         get
         {
            return "Parent";
         }
      }

      public override string ResolverDlcId
      {
         get { return "Siemens.Simatic.Lang.Blocklogic.Openness.PlcChecksumProviderLoader"; }
      }

      public override string TypeName
      {
         get { return "Siemens.Simatic.Lang.BlockLogic.Openness.PlcChecksumProvider"; }
      }

      /// <summary>
      /// Provide requested services to the caller.
      /// </summary>
      /// <param name="serviceType">
      /// The type of service.
      /// </param>
      protected override object OnGetService(System.Type serviceType)
      {
         object result = null;
         // IsInstanceOfType matches any class or interface this object implements, so requests for
         // the provider's own types are answered with itself before any forwarding.
         if (serviceType.IsInstanceOfType(this))
         {
            return this;
         }
         else
         {

            if (serviceType == typeof(IPropertyContainer))
            {
               // PlcChecksumProvider has no properties to be set, but it is expected to return a non-null result for this type.
               result = m_ControllerTarget.GetCoreService(typeof(IPropertyContainer));
            }
            else if (serviceType == typeof(ICommonObjectIdSupport))
            {
               // It is necessary to return here the same service-delegate whether called directly or indirectly.
               result = m_ControllerTarget.GetCoreService(typeof(ICommonObjectIdSupport));
            }
         }
         // Any other service type yields null.
         return result;
      }
   }

   /// <summary>
   /// Loads the PlcChecksumProvider
   /// </summary>
   internal class PlcChecksumProviderLoader : ServiceLoader
   {

      protected override string RelationName
      {
         get { return "PlcChecksumProvider"; }
      }

      /// <summary>
      /// The parent must supply ICoreObject, and its core object must provide
      /// IWorkingContextProvider; the working context's DlcManager then loads both the hardware
      /// configuration facade and the checksum action service.
      /// </summary>
      protected override IBrowsableCollection OnGetChildren(IBrowsable parent, string relationName, BrowsableCollectionBehavior collectionBehavior)
      {
         ICoreObject coreObject =  parent.AccessService<ICoreObject>();
         IWorkingContext workingContext =((IWorkingContextProvider)coreObject.GetCoreService(typeof(IWorkingContextProvider))).WorkingContext;

         Siemens.Welrator.HwConfiguration.Basics.Basics.IHwcnBasicsFacade facade = workingContext.DlcManager.LoadByDlcId<Siemens.Welrator.HwConfiguration.Basics.Basics.IHwcnBasicsFacade>(Siemens.Welrator.PlcLanguages.Utilities.DlcIds.Hwcn.HwcnBasicsFacade);
         Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.IConfigActionService checksumActionService = workingContext.DlcManager.Load("Siemens.Simatic.HwConfiguration.XddBusinessLogic.Acf.Checksum.ChecksumService") as Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.IConfigActionService;
         // The facade maps the controller core object to its configuration object, which is then
         // cast to IConfigObject for DoMethod.
         Siemens.Welrator.HwConfiguration.Basics.Basics.IConfigBase controllerConfigObject = facade.GetConfigObject(coreObject);
         // methodData carries the method name into the call and its outcome back out through
         // ReturnValue.
         Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.IMethodData methodData = facade.CreateMethodData();
         methodData.Name = "GetSoftwareChecksum";
         // DoMethod is given the configuration object, the action name, methodData and the value
         // 1000; ReturnValue is read directly after it returns.
         checksumActionService.DoMethod((Siemens.Welrator.HwConfiguration.Basics.Basics.IConfigObject)controllerConfigObject, "S7Controller_Checksum", methodData, 1000);
         // Only presence matters: any non-null ReturnValue produces the child, and its value is
         // neither inspected nor passed on.
         if (methodData.ReturnValue != null)
         {
            // coreObject becomes the provider's controller target, the object its forwarded
            // services come from.
            IBrowsable checkSumProvider = new PlcChecksumProvider(parent, coreObject, workingContext);
            return new BrowsableCollection(new IBrowsable[] {checkSumProvider}, collectionBehavior);
         }
         // Without a return value, an empty collection with the caller's behavior is returned
         // rather than null.
         return new BrowsableCollection(new IBrowsable[0], collectionBehavior);
      }
   }
}
