using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Constants;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Export
{
   internal static class ProfinetNodeHelper
   {
      /// <summary>
      /// Gets the attributes of interest from the node
      /// The nodeAttributes dictionary returned is used to check if update BA is required
      /// </summary>
      /// <param name="subModule">Core object that holds the node</param>
      /// <returns>nodeAttributes dictionary</returns>

      internal static IDictionary<string, object> GetNodeAttributes(IConfigBase subModule)
      {
         //Get the node config object for a submodule
         var nodeConfigObject = NavigationUtilities.GetNode(subModule.ConfigObject, (int)NodeType.Ie);
         IDictionary<string, object> nodeAttributes = new Dictionary<string, object>();
         if (nodeConfigObject == null)
         {
            return nodeAttributes;
         }
         IEnumerable<AttributeDetails> nodeAttributeNames = AttributeHolder.GetPnNodeAttributes();
         foreach (var attributeDetail in nodeAttributeNames)
         {
            object nodeSourceAttributeObject;
            if (IpiUtilities.TryGetAttributeValue(nodeConfigObject, attributeDetail.SourceAttributeName, out nodeSourceAttributeObject))
            {
               nodeAttributes.Add(attributeDetail.SourceAttributeName, nodeSourceAttributeObject);
            }
         }

         //Add the node name to the nodeAttributes dictionary as it is used to find the submodule
         nodeAttributes.Add("NodeName", AttributeUtilities.GetName(nodeConfigObject));
         return nodeAttributes;
      }

      /// <summary>
      /// Sets the node attributes data to the core object
      /// </summary>
      /// <param name="profinetSubmodule">Core object the node attributes needs to be set</param>
      /// <param name="profinetSubmoduledata">Node attributes of the profinet submodule</param>
      internal static void SetNodeAttributes(IConfigObject profinetSubmodule, IDictionary<string, object> profinetSubmoduledata, bool updateBusAddress)
      {
         //Get the node config object
         var targetNodeConfigObject = NavigationUtilities.GetNode(profinetSubmodule.ConfigObject, (int)NodeType.Ie);
         if (targetNodeConfigObject == null)
         {
            return;
         }

         //Get all the attributes of interest from the node data
         AttributeAccessCode attrCode = new AttributeAccessCode();
         foreach (var attributeDetail in
            AttributeHolder.GetPnNodeAttributes().Where(attribute => profinetSubmoduledata.ContainsKey(attribute.SourceAttributeName)))
         {
            //If the attribute is already present then set it or else create this attribute
            targetNodeConfigObject.AttributeAccess.GetGenericAttribute(attributeDetail.SourceAttributeName, attrCode.GetNew(), string.Empty);
            if (attrCode.IsOkay)
            {
               if (updateBusAddress && attributeDetail.IsUpdateBusAddresses)
               {
                  targetNodeConfigObject.AttributeAccess.SetGenericAttribute(attributeDetail.TargetAttributeName, profinetSubmoduledata[attributeDetail.SourceAttributeName]);
               }
               else if (!attributeDetail.IsUpdateBusAddresses)
               {
                  targetNodeConfigObject.AttributeAccess.SetGenericAttribute(attributeDetail.TargetAttributeName, profinetSubmoduledata[attributeDetail.SourceAttributeName]);
               }
            }
            else
            {
               IpiUtilities.AddAttribute(profinetSubmoduledata, attributeDetail, targetNodeConfigObject);
            }
         }

         //Set the node name
         object nodeNameObj;
         if (profinetSubmoduledata.TryGetValue("NodeName", out nodeNameObj))
         {
            targetNodeConfigObject.AttributeAccess.SetAnyAttribute("Name", nodeNameObj.ToString());
         }
         // Always turns off automatic generation, so the node name set above is not replaced.
         targetNodeConfigObject.AttributeAccess.SetAnyAttribute("PnPnNoSAutoGenerate", false);
      }
   }
}
