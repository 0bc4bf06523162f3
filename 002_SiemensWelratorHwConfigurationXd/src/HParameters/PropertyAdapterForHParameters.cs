/*
 * Builds a read-only, integer-typed property adapter for a subnet. Its value is the largest value
 * of one named attribute across the distinct modules reached through the subnet's node links,
 * keeping only modules whose subtype has System400 set. GetHandler computes the value again on
 * every read of the adapter.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;


namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.HParameters
{
   /// <summary>
   /// This class is used to create the PropertyAdapter for HParameters property value.
   /// </summary>
   public class PropertyAdapterForHParameters
   {
      public PropertyAdapterForHParameters(string attributeName, string tagName, object pvc, ICoreObject subnet)
      {
         // Both fields are set before CreatePropertyAdapter runs, because the adapter is built on
         // m_Subnet and its getter reads both fields.
         m_AttributeName = attributeName ?? throw new ArgumentNullException(nameof(attributeName));

         m_Subnet = subnet ?? throw new ArgumentNullException(nameof(subnet));

         PropertyAdapter = CreatePropertyAdapter(pvc, tagName);
      }

      public PropertyAdapterBase PropertyAdapter { get; }

      private object GetHandler(PropertyAdapterBase adapter)
      {
         // Example: modules holding 200, 500 and 0 give 500. No matching modules, missing
         // attributes (read as 0) or only negative values all give 0.
         var headmodules = Find400HeadmodulesOfSubnet(m_Subnet);

         long maxSwitchOverTime = 0;
         long currentSwitchOverTime = 0;
         foreach (var headModule in headmodules)
         {
            currentSwitchOverTime = headModule.GetConfigObject().AttributeAccess.GetAnyAttribute(m_AttributeName, new AttributeAccessCode(), 0L);

            if (currentSwitchOverTime > maxSwitchOverTime)
            {
               maxSwitchOverTime = currentSwitchOverTime;
            }
         }

         return maxSwitchOverTime;
      }

      private PropertyAdapterBase CreatePropertyAdapter(object pvc, string tagName)
      {
         if (pvc == null)
         {
            throw new ArgumentNullException(nameof(pvc));
         }

         if (string.IsNullOrEmpty(tagName))
         {
            throw new ArgumentNullException(nameof(tagName));
         }

         // No setter or validation is attached, so the value can only be read.
         PropertyAdapterBase adapter = new ThinPropertyAdapter(m_Subnet.GetConfigObject(), m_Subnet)
         {
            ReadOnly = true,
            Browsable = true,
            PropertyOwner = pvc,
            PropertyName = tagName,
            PropertyType = typeof(int),
            TypeConverter = TypeDescriptor.GetConverter(typeof(int)),
            GetHandler = GetHandler,
            SetHandler = null,
            PropertyValidationValidateValue = null,
            PropertyValidationIsValid = null,
            UnitTextValueProvider = null
         };

         return adapter;
      }

      private System.Collections.Generic.IEnumerable<ICoreObject> Find400HeadmodulesOfSubnet(ICoreObject subnet)
      {
         // Each subnet node's grandparent is taken as its module. Distinct keeps a module linked
         // through several nodes from being counted more than once.
         return subnet.GetLinkedObjects(SubnetData.SubnetNodes)
            .Cast<ICoreObject>()
            .Select(n => n.GetParent().GetParent())
            .Where(n => Subtype.Get(n).System400)
            .Distinct();
      }

      /// <summary>
      /// Attribute read from each module, such as the switchover time name or the error detection
      /// time name passed in by the controller.
      /// </summary>
      private readonly string m_AttributeName;
      private readonly ICoreObject m_Subnet;
   }
}
