/*
 * Supplies the property view controller that shows two read-only H-parameter values for a subnet,
 * the switchover time and the error detection time. Instances are cached per subnet id in a static
 * dictionary and reused while their config object is still live. When the view is initialized, the
 * H-parameter section is moved in the XML property tree so it sits under the subnet container
 * section. PropertyAdapterForHParameters computes both values from the modules linked to the
 * subnet, so a change to the subnet's node links refreshes them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.HwcnPropertyView;
using Siemens.Welrator.HwConfiguration.Model;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.HParameters
{
   [SuppressMessage("Microsoft.StyleCop.CSharp.MaintainabilityRules", "SA1401:FieldsMustBePrivate", Justification = "Used for readability")]
   public class HParametersPvc : PropertyViewControllerBase, IPvcExtension
   {
      private const string s_DialogId = "PN_Net_Dialog_HParameters";

      private const string s_PnSwitchoverTimeTextBoxTag = "PnSwitchoverTimeTextBox";
      private const string s_PnErrorDetectionTimeTextBoxTag = "PnErrorDetectionTimeTextBox";
      private const string s_TreeNodeSubnetConainer = "sec_SubnetContainer";
      private const string s_TreeNodeHParameterHeader = "sec_HParameterHeader";
      private const string s_PNSwitchOverTime = "PNIOChangeOverTime";
      private const string s_PNErrorDetectionTime = "PNIOErrorDetectionTime";

      /// <summary>
      /// Shared by all callers and keyed by subnet object id. An entry stays until GetInstance
      /// finds it stale and replaces it.
      /// </summary>
      private static readonly IDictionary<ObjectId, HParametersPvc> m_PvcInstances = new Dictionary<ObjectId, HParametersPvc>();
      private HParametersPvc(IConfigBase subnet)
         : base(subnet)
      {
         DialogId = s_DialogId;
      }

      public static HParametersPvc GetInstance(ICoreObject subnet)
      {
         if (subnet == null)
         {
            throw new ArgumentNullException(nameof(subnet));
         }

         if (m_PvcInstances.ContainsKey(subnet.Id))
         {
            var instance = m_PvcInstances[subnet.Id];

            // A cached controller whose config object is gone, or whose operational mode is None,
            // is removed and replaced with a new one. Otherwise the cached controller is returned,
            // so repeated calls for the same subnet share one controller.
            if (instance.ConfigObject == null || instance.ConfigObject.OperationalMode == OperationalModes.None)
            {
               m_PvcInstances.Remove(subnet.Id);
            }
            else
            {
               return m_PvcInstances[subnet.Id];
            }
         }

         m_PvcInstances.Add(subnet.Id, new HParametersPvc(subnet.GetConfigObject()));

         return m_PvcInstances[subnet.Id];
      }

      void IPvcExtension.Initialize(IEditActionData editData)
      {
         Initialize(editData);

         // The tree root is the first child of the first child of the parameter UI. A null
         // anywhere on that path skips the move without error.
         var propertyContainer = (((editData as IEditActionData)?.PropertyContainer) as ConfigPropertyContainer)?.ParameterUI?.FirstChild?.FirstChild;

         if (propertyContainer != null)
         {
            MoveUnderSubnetNode(propertyContainer);
         }
      }

      protected override void CreatePropertyAdapters(ConfigPropertyContainer propertyContainer)
      {
         // A null container is replaced with a new one so the adapters are still created and
         // registered under their tags, although the replacement is not handed back to the caller.
         propertyContainer = propertyContainer ?? new ConfigPropertyContainer();

         base.CreatePropertyAdapters(propertyContainer);
         
         var propertyAdapter = new PropertyAdapterForHParameters(s_PNSwitchOverTime, s_PnSwitchoverTimeTextBoxTag, this, ConfigObject.CoreObject).PropertyAdapter;
         // Registering the adapter under its tag lets OnLinkChanged find it and refresh it later.
         this[s_PnSwitchoverTimeTextBoxTag] = propertyAdapter;
         propertyContainer.Add(propertyAdapter);

         propertyAdapter = new PropertyAdapterForHParameters(s_PNErrorDetectionTime, s_PnErrorDetectionTimeTextBoxTag, this, ConfigObject.CoreObject).PropertyAdapter;
         this[s_PnErrorDetectionTimeTextBoxTag] = propertyAdapter;
         propertyContainer.Add(propertyAdapter);
      }

      protected override void OnLinkChanged(IRelationInfo rel, bool created, ConfigObjectEventArgs args)
      {
         if (rel == null)
         {
            return;
         }

         // Only changes to the subnet-node relation matter, because both shown values are maxima
         // over the modules reached through those links.
         if (rel.Id == SubnetData.SubnetNodes)
         {
            this[s_PnSwitchoverTimeTextBoxTag]?.Refresh();
            this[s_PnErrorDetectionTimeTextBoxTag]?.Refresh();
         }
      }

      private void MoveUnderSubnetNode(XmlNode treeHierarchyNode)
      {
         XmlNode nodeToMove = null;
         XmlNode newLocation = null;

         // One pass finds the first header node and the first container node. Once both are known,
         // the header is detached and appended under the container, and the loop stops at once
         // because the child list has just changed. If either node is missing, the tree is left as
         // it was.
         foreach (XmlNode innerNode in treeHierarchyNode)
         {
            if (nodeToMove == null && innerNode.Attributes["nodeID"].Value.Equals(s_TreeNodeHParameterHeader))
            {
               nodeToMove = innerNode;
            }

            if (newLocation == null && innerNode.Attributes["nodeID"].Value.Equals(s_TreeNodeSubnetConainer))
            {
               newLocation = innerNode;
            }

            if (nodeToMove != null && newLocation != null)
            {
               treeHierarchyNode.RemoveChild(nodeToMove);
               newLocation.AppendChild(nodeToMove);
               break;
            }
         }
      }
   }
}
