/*
 * Registers, outside temporary contexts, a "PostGenerate" method that builds the XDB file through
 * XdbManager and a multicast "CheckConsistency" method that warns when the station name, author,
 * project name or comment are too long in ASCII bytes. Both methods act only when
 * "PcXdbFileGenerate" reads as exactly 1. A computed boolean attribute "PcXdbFileGenerateVirtual"
 * is added in every context and combines that attribute with "IsS7RtmInstalled". PrepareRemove
 * undoes both registrations with the same names, priority and callback that InitAcf used.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.Xdb
{
   using Siemens.Automation.CommonServices;
   using Siemens.Automation.ObjectFrame;
   using Siemens.Welrator.HwConfiguration.Basics.Acf;
   using Siemens.Welrator.HwConfiguration.Basics.Basics;
   using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
   using Siemens.Welrator.HwConfiguration.Basics.Meta;
   using Siemens.Welrator.HwConfiguration.Basics.SystemData;
   using Siemens.Welrator.HwConfiguration.BusinessLogic.Utilities;
   using Siemens.Welrator.HwConfiguration.Basics.Utilities;
   using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SystemData.Xdb;
   using System;
   using System.Text;

   /// <summary>
   /// XdbGeneration
   /// Generates the XDB file and checks the consistency of the related attributes
   /// </summary>
   [Acf("AcfXdbGeneration", 0x0B, 0, 0, 0)]
   public class AcfXdbGeneration : AcfBase
   {
      /// <summary>
      /// Constructor
      /// </summary>
      /// <param name="info">AcfInfo</param>
      public AcfXdbGeneration(IAcfInfo info) : base(info)
      {
      }

      /// <summary>
      /// Initialize the Acf
      /// </summary>
      /// <param name="mgr">Acf Manager</param>
      public override void InitAcf(IAcfManager mgr)
      {
         // The base call comes before the null check, so a null manager still reaches the base
         // class.
         base.InitAcf(mgr);

         if (mgr != null)
         {
            // Register method callback 
            if (!mgr.ConfigObject.HwcnBasicsFacade.IsTemporaryContext)
            {
               // PrepareRemove tests the same temporary-context flag, so it unregisters only what
               // was registered here.
               mgr.ConfigObject.BaseActions.RegisterMethod("PostGenerate", new MethodCallback(this.XDBFileGenerate));
               mgr.ConfigObject.BaseActions.RegisterMulticastMethod("CheckConsistency", 1000, new MethodCallback(this.MethodCheckConsistency));
            }

            // This sits outside the temporary-context check, so the computed attribute exists in
            // every context.
            mgr.ConfigObject.AttributeAccess.AddAnyAttribute<bool>("PcXdbFileGenerateVirtual", this.GetPcXdbFileGenerateVirtual, null);
         }
      }

      private IConfigBase ConfigObject
      {
         get
         {
            // The manager is read on each access instead of cached, so this works only after the
            // base class holds the manager.
            return this.AcfManager.ConfigObject;
         }
      }

      /// <summary>
      /// Invoked for all ACFs before any ACF of the set is removed.
      /// Useful for unregistering from static or shared event delegates used in the Init method.
      /// </summary>
      public override void PrepareRemove()
      {
         if (!this.ConfigObject.HwcnBasicsFacade.IsTemporaryContext)
         {
            this.ConfigObject.BaseActions.UnregisterMethod("PostGenerate");
            // A delegate built from the same instance and method compares equal to the one
            // registered, and priority 1000 matches InitAcf.
            this.ConfigObject.BaseActions.UnregisterMulticastMethod("CheckConsistency", 1000, new MethodCallback(this.MethodCheckConsistency));
         }

         base.PrepareRemove();
      }

      private bool GetPcXdbFileGenerateVirtual(IInternalAttributeAccess configAttributes,
         IAttributeProperties properties, AttributeAccessCode accessCode, bool defaultValue)
      {
         bool isS7InstalledExisting = this.AcfManager.ConfigObject.AttributeAccess.GetAnyAttribute<bool>("IsS7RtmInstalled", accessCode, false);
         // The && chain short-circuits: IsOkay reflects only the first read, and
         // "PcXdbFileGenerate" is read only if that succeeded and returned true. Any nonzero value
         // counts, e.g. IsS7RtmInstalled true and PcXdbFileGenerate 2 give true.
         return accessCode.IsOkay && isS7InstalledExisting && Convert.ToBoolean(ConfigObject.AttributeAccess.GetAnyAttribute<uint>("PcXdbFileGenerate", accessCode, 0));
      }

      private void XDBFileGenerate(IMethodData data)
      {
         // Only the value 1 enables generation, so 2 makes the computed attribute true but skips
         // generation here.
         if (CheckXdbConfigurationEnable(ConfigObject) == 1)
         {
            ISystemDataFeedback systemDataFeedback = null;

            // The as-cast yields null when the argument is missing the interface, and that null
            // goes on to CreateXdbManager.
            systemDataFeedback = data.Arguments["SystemDataFeedback"] as ISystemDataFeedback;
            XdbManager xdbManager = XdbManager.CreateXdbManager(ConfigObject, systemDataFeedback);
            if (xdbManager == null)
            {
               return;
            }

            // When no manager is created or generation fails, ReturnValue is left unset and no
            // success message is logged.
            if (!xdbManager.GenerateXdb())
            {
               return;
            }

            data.ReturnValue = true;

            FeedBackHelper helper = new FeedBackHelper(ConfigObject.HwcnBasicsFacade.FeedbackService.DefaultContext, "XdbFeedbackServiceId");
            helper.Log("CC_XDB_GENERATE_SUCESS", DisplayStrategy.StatusLine, null);
         }
      }

      private int CheckXdbConfigurationEnable(IConfigBase module)
      {
         AttributeAccessCode rc = new AttributeAccessCode();
         // The fresh access code is never checked, so a failed read returns the default 0 and
         // disables the feature. Convert.ToByte throws OverflowException for values above 255.
         return Convert.ToInt32(Convert.ToByte(module.AttributeAccess.GetAnyAttribute<uint>("PcXdbFileGenerate", rc, 0)));
      }

      private void MethodCheckConsistency(IMethodData methodData)
      {
         // check the consistency of Pc Xdb File Name, Xdb configuration Name, Xdb configuration Author
         ICheckConsistencyMethodData data = (ICheckConsistencyMethodData)methodData;

         if (CheckXdbConfigurationEnable(ConfigObject) == 1)
         {
            string moduleName;
            AttributeAccessCode rc = new AttributeAccessCode();
            moduleName = ConfigObject.AttributeAccess.GetAnyAttribute<string>("Name", rc, string.Empty);
            // ASCII encoding gives one byte per character, so a 26-character name exceeds the
            // limit of 25.
            if (Encoding.ASCII.GetBytes(moduleName).Length > 25)
            {
               this.SetUpFeedbackMsg(data, "XdbFeedbackServiceId", "PC_Warning_Long_StationName", null);
            }

            // Clears any failure left by the name read before the author read reuses the same
            // access code.
            rc.Reset();
            string nameAuthor = ConfigObject.AttributeAccess.GetAnyAttribute<string>("Author", rc, string.Empty);
            if (Encoding.ASCII.GetBytes(nameAuthor).Length > 64)
            {
               this.SetUpFeedbackMsg(data, "XdbFeedbackServiceId", "PC_Warning_Long_AuthorName", null);
            }

            string projectName = this.GetProjectName();
            if (Encoding.ASCII.GetBytes(projectName).Length > 24)
            {
               this.SetUpFeedbackMsg(data, "XdbFeedbackServiceId", "PC_Warning_Long_ProjectName", null);
            }

            string comment = XdbManagerVer2.GetComment(ConfigObject);
            // A null or empty comment skips the 255-byte check entirely.
            if ( !string.IsNullOrEmpty(comment) && Encoding.ASCII.GetBytes(comment).Length > 255)
            {
               this.SetUpFeedbackMsg(data, "XdbFeedbackServiceId", "PC_Warning_Long_Comment", null);
            }
         }
      }

      private string GetProjectName()
      {
         var projectCoreAttribute = global::Siemens.Welrator.HwConfiguration.Basics.Utilities.NavigationUtilities.GetProject(ConfigObject).ConfigObject.CoreObject.GetAttributeSet(typeof(Siemens.Automation.ObjectFrame.ICoreAttributes)) as Siemens.Automation.ObjectFrame.ICoreAttributes;
         // An empty name is returned when the attribute set is missing, so the 24-byte check
         // passes.
         if (projectCoreAttribute != null)
            return projectCoreAttribute.Name;

         return string.Empty;
      }

      private void SetUpFeedbackMsg(IMethodData MethodData, string FeedbackServiceId, string messageId, MessageCellParameters parameters)
      {
         if (parameters == null)
         {
            // Every call in this class passes null, so messages always carry these empty
            // parameters.
            parameters = new MessageCellParameters((ILocationNavigator)null, (object[])null);
         }

         ICheckConsistencyMethodData data = MethodData as ICheckConsistencyMethodData;
         if (data != null)
         {
            data.Log(this.AcfManager.ConfigObject, FeedbackServiceId, messageId, parameters, null);
            // Each length violation logs a message and marks the consistency check as Warning: the
            // XDB header takes the name cut to its field.
            data.SetReturnCode(data.ConfigObject, ActionReturnCode.Warning);
         }
      }
   }
}
