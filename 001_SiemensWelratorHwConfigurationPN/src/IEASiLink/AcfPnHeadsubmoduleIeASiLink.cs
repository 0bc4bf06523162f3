namespace Siemens.Welrator.HwConfiguration.PNFunctions.IEASiLink
{
   using Siemens.Welrator.HwConfiguration.Basics.Acf;
   using Siemens.Welrator.HwConfiguration.Basics.Basics;
   using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
   using Siemens.Welrator.HwConfiguration.Basics.Meta;
   using Siemens.Welrator.HwConfiguration.Basics.Utilities;

   /// <summary>
   /// <para>Adapter class for the instantiation of the meta type 'AcfPnHeadsubmoduleIeASiLink'</para>
   /// </summary>
   [AcfAttribute(nameof(AcfPnHeadsubmoduleIeASiLink), 10, 5, 0, 0)]
   public class AcfPnHeadsubmoduleIeASiLink : AcfSingletonBase, IFinalizeImportOrMigration
   {
      /// <summary>
      /// <para>Constructor</para>
      /// <para>Initializes an instance of the <see cref="AcfPnHeadsubmoduleIeASiLink"/> class</para>
      /// </summary>
      /// <param name="acfInfo">ACF info object</param>
      public AcfPnHeadsubmoduleIeASiLink(IAcfInfo acfInfo) : base(acfInfo)
      {
      }

      /// <summary>
      /// <para>Initialization of auxiliary modules which are necessary for the acf functionality</para>
      /// <para>This method is calle immediately after an acf instance was created during initialization, copying, import, instantiation etc.</para>
      /// </summary>
      /// <param name="mgr">ACF manager from which the given acf was derived.</param>
      public override void InitAcf(IAcfManager mgr)
      {
         // A null manager returns before base initialization, so nothing is set up and no handler
         // is subscribed.
         if(mgr == null)
         {
            return;
         }
         base.InitAcf(mgr);
         // Objects in a temporary context never subscribe to FinalizeInit, so import or migration
         // finalization never runs for them. PrepareRemove checks the same condition so that
         // removing the handler matches adding it.
         if(mgr.AcfManager.ConfigObject.HwcnBasicsFacade.IsTemporaryContext)
         {
            return;
         }

         if(mgr.BaseActions != null)
         {
            // This subscription stays active until PrepareRemove removes it. Without that removal
            // the handler would keep this instance reachable from the base actions.
            mgr.BaseActions.FinalizeInit += FinalizeInit;
         }

      }

      /// <summary>
      /// <para>Evaluates all conditions necessary to remove associated objects, etc.</para>
      /// <para>This method is called, when ACF is released (acf.Preparemanager(The_ACF_Manager)).</para>
      /// </summary>
      /// <param name="mgr">The_acf_installed manager</param>
      public override void PrepareRemove(IAcfManager mgr)
      {
         if(mgr == null)
         {
            return;
         }
         base.PrepareRemove(mgr);
         // This uses the same temporary-context condition as InitAcf, so the handler is only
         // removed where it could have been added.
         if(mgr.AcfManager.ConfigObject.HwcnBasicsFacade.IsTemporaryContext)
         {
            return;
         }

         IBaseActions baseActions = mgr.ConfigObject.BaseActions;
         if(baseActions!=null)
         {
            // Removing a handler that was never added has no effect on the event, so this line
            // needs no extra guard.
            baseActions.FinalizeInit -= FinalizeInit;

         }
      }

      /// <summary>
      /// <para>FinalizeMethod is called when all classes in the object tree are initialized.</para>
      /// <para>This method is calle when configured object is instantiated into SMART</para>
      /// </summary>
      private void FinalizeInit(object? sender, ActionInitEventArgs eventArgs)
      {
         IActionData actionData = eventArgs.ActionData;
         // When there is no action data, finalization is skipped and the object is left as
         // initialized.
         if(actionData is { })
         {
            // This hands the action data and this instance to the shared import and migration
            // finalization.
            MigrationUtilities.FinalizeImportOrMigration(actionData, this);

         }
      }

      /// <summary>
      /// <para>Gets the configuration or type object which shall be modified after reading a certain attribute</para>
      /// </summary>
      /// <param name="configObject">The configuration object which holds the specified attribute</param>
      /// <param name="attributeName">The name of the attribute</param>
      /// <returns>The object to modify, which may be the given configuration object or some sub configuration object or some related type object</returns>
      public IConfigObject GetObjectToSetUploadImportAttribute(IConfigBase configObject, string? attributeName)
      {
         // The match is exact and case-sensitive. Only these four attribute names are redirected,
         // and the attribute stays on the object that read it.
         if(attributeName == "Interference_Frequency_Suppression"
            || attributeName == "Bus_Length"
            || attributeName == "Slot_Reference_Junction"
            || attributeName == "Input_Reference_Junction")
         {
            // Note: this doesn't have to be an IEASiLink head sub module,
            // e.g. in the project approach attributes are set to the CPU
            return (IConfigObject)configObject;
         }
         // Null means no object is chosen for the attribute; this also covers a null attribute
         // name.
         return null;
      }

      /// <summary>
      /// <para>Checks a certain attribute has a special value and sets another value than the read attribute value in this case</para>
      /// </summary>
      /// <param name="configObject">The object which may a certain attribute has read</param>
      /// <param name="attributeName">The name of the attribute</param>
      /// <param name="attributeValue">The attribute value</param>
      /// <returns>True, if the value has been adjusted</returns>
      public bool CheckAndSetSpecialUploadImportAttribute(IConfigBase configObject, string? attributeName, object? attributeValue)
      {
         // No attribute value is ever adjusted here. Every name and value is reported as not
         // handled.
         return false;
      }

      /// <summary>
      /// <para>Further finalizations which cannot be handled within the DBS framework. This has been derived from DBS gamma and is fixed therein.</para>
      /// <para>This method is called after import/upload of the H object</para>
      /// <para>Note, that in case of loading a flattened station, this specialized call back is not called,
      /// while the general call back part of AcfPnHeadsubmoduleBase is called in both cases.</para>
      /// <para>This method is called when the acf object is created and at import of H and PCT files.</para>
      /// <para>This method prepares the coreObject for reading data from old H/PCT files when they are imported into SMART.</para>
      /// <para>When this function is called the entire object and function hierarchy is built.</para>
      /// </summary>
      /// <param name="configObject">The acf context object to check for special requirements</param>
      public void FurtherNecessaryFinalizations(IConfigBase configObject)
      {
         // empty
      }
   }
}
