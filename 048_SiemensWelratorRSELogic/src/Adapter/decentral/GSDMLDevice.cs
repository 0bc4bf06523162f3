/*
 * IO device that takes its additional text list id and name from the component of its first child
 * node. It falls back to the base implementation when there is no ComponentInfo, no child list or
 * an empty child list.
 */
using System;

using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.Rse.Interfaces.Adapter;
using Siemens.Welrator.Rse.Interfaces.StlStructures;

using Siemens.Welrator.Rse.Logic.Adapter;
using Siemens.Welrator.RSE.Interfaces.Adapter;

namespace Siemens.Welrator.RSE.Logic.Adapter.decentral
{
    public class GSDMLDevice : IoDevice
    {
        #region "Constructors"

        public GSDMLDevice(AdapterType adapterType, IStation station, Siemens.Welrator.Rse.Interfaces.Logic.Hardware.INodeBaseInfo nodeBaseInfo, IServiceProvider serviceProvider)
            : base(adapterType, station, nodeBaseInfo, serviceProvider)
        {
        }
        #endregion

        public override int GetAdditonalTextListId()
        {
            int retVal;
            if ((null != ComponentInfo) && (null != ComponentInfo.Children) && 0 < ComponentInfo.Children.Count)
            {
                // Only the first child is consulted, and its AssociatedComponent must already be
                // set for the call to succeed.
                retVal = ComponentInfo.Children[0].AssociatedComponent.GetAdditonalTextListId();
            }
            else
            {
                // Used when ComponentInfo or its child list is missing or empty.
                retVal = base.GetAdditonalTextListId();
            };
            return retVal;
        }

        public override string GetAdditonalTextListName()
        {
            string retVal;
            if ((null != ComponentInfo) && (null != ComponentInfo.Children) && (0 < ComponentInfo.Children.Count))
            {
                // Uses the same first-child rule as GetAdditonalTextListId, so the name and the id
                // come from the same component.
                retVal = ComponentInfo.Children[0].AssociatedComponent.GetAdditonalTextListName();
            }
            else
            {
                // Used when ComponentInfo or its child list is missing or empty.
                retVal = base.GetAdditonalTextListName();
            };
            return retVal;
        }

    }
}
