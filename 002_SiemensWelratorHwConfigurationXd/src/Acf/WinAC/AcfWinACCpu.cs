namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.WinAC
{
   using Siemens.Automation.DomainModel;
   using Siemens.Welrator.HwConfiguration.Basics.Acf;
   using Siemens.Welrator.HwConfiguration.Basics.Basics;
   using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
   using Siemens.Welrator.HwConfiguration.Basics.Meta;

   /// <summary>
   /// Provides the ACF behavior for the WinAC CPU
   /// </summary>
   [Acf("AcfWinAcCpu", 1, 0, 0, 0)]
   public class AcfWinAcCpu : AcfBase
   {
      private const int c_PreOnDeletePreDelete = 500;
      private IConfigObject m_ConfigObject;
      private IConfigObjectCollection m_CollectionCpuCp;
      private IAcfManager m_AcfManager;

      public IConfigObject ConfigObject { get { return m_ConfigObject; } }

      /// <summary>
      /// Initializes a new instance of an <see cref="AcfWinAcCpu" /> object.
      /// </summary>
      /// <param name="acfInfo">An ACF information object.</param>
      protected AcfWinAcCpu(IAcfInfo acfInfo)
         : base(acfInfo)
      {
      }

      /// <summary>Initializes the ACF</summary>
      /// <param name="mgr">the AcfManager</param>
      public override void InitAcf(IAcfManager mgr)
      {
         if (mgr != null)
         {
            base.InitAcf(mgr);

            m_AcfManager = mgr;
            m_ConfigObject = mgr.ConfigObject;

            // install delete init action
            if (!mgr.ConfigObject.HwcnBasicsFacade.IsTemporaryContext)
            {
               IBaseActions baseActions = mgr.ConfigObject.BaseActions;
               if (baseActions != null)
               {
                  baseActions.DeleteInit += new ActionInitEventHandler(OnDeleteInit);
               }
            }
         }
      }

      /// <summary>
      /// Invoked for all ACFs before any ACF of the set is removed.
      /// Useful for unregistering from static or shared event delegates used in the Init method.
      /// </summary>
      public override void PrepareRemove()
      {
         IBaseActions baseActions = m_AcfManager.BaseActions;
         if (baseActions != null)
         {
            // Unsubscribes without the temporary-context check used on subscribe; removing a
            // handler that was never added has no effect on a .NET event. m_AcfManager is only set
            // when InitAcf got a non-null manager.
            baseActions.DeleteInit -= new ActionInitEventHandler(OnDeleteInit);
         }
      }

      private void OnDeleteInit(object sender, ActionInitEventArgs e)
      {
         IActionData data = e.ActionData;
         if (!this.ConfigObject.ConfigObject.HwcnBasicsFacade.IsTemporaryContext && data != null)
         {
            int key = (int)HWObjectData.Elements;
            // The elements collection is captured when the delete starts, so the pre-delete step
            // works on the CPs linked at that moment.
            m_CollectionCpuCp = this.ConfigObject.LinkAccess.GetObjectCollection(key);
            // Register for pre delete functionality
            e.ActionManager.RegisterForStep(c_PreOnDeletePreDelete, new ActionStepCallback(OnDeletePreDelete));
         }
      }

      private void OnDeletePreDelete(int step, IActionData data)
      {
         // Each CP is deleted through its own delete action, which may change the collection being
         // enumerated.
         foreach (IConfigObject cp in m_CollectionCpuCp)
         {
            this.DeleteCp(cp.ConfigObject);
         }
      }

      private void DeleteCp(IConfigBase cp)
      {
         if (cp == null)
         {
            return;
         }

         // The CP is made deletable first; otherwise its own delete action could refuse to remove
         // it.
         AcfWinAcCpu.SetUndeletableFlag(cp, false);

         IActionManager actionManager = cp.HwcnBasicsFacade.CreateDeleteActionManager();
         if (actionManager == null)
         {
            // If no action manager or action data can be created, the CP stays in place with its
            // undeletable flag already cleared.
            return;
         }

         IActionData data = cp.HwcnBasicsFacade.CreateActionData();
         if (data == null)
         {
            return;
         }

         data.Init(cp.HwcnBasicsFacade.FeedbackService.DefaultContext);
         data.AddObject(cp.CoreObject);
         actionManager.Execute(data);
      }

      /// <summary>
      /// Sets the flag IsUndeletable at this config object.
      /// </summary>
      /// <param name="configObject">The config Object.</param>
      /// <param name="value">The value.</param>
      public static void SetUndeletableFlag(IConfigBase configObject, bool value)
      {
         // A null object is ignored and nothing is written.
         if (configObject == null)
         {
            return;
         }

         configObject.AttributeAccess.SetAnyAttribute<bool>("IsUndeletable", value);
      }
   }
}
