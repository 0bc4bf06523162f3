/*
 * Splits a coupler device into two head/device-item groups for the PN headmodule base class.
 * CollectDeviceItems walks from the device to its single linked element and then to that element's
 * two linked head modules. It builds one PairHeadsDeviceItems per head and fills it with the
 * objects that GetAssociatedObjectsFromHead gathers below that head. Any other structure yields an
 * empty list, and the base slot-model consistency check is replaced by an empty override.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Utilities.WelratorActionFilters;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice
{
   [Acf("AcfHeadmodulePnPnCoupler", 10, 5)]
   public class AcfHeadmodulePnPnCoupler : AcfPnHeadmoduleBase
   {
      public AcfHeadmodulePnPnCoupler(IAcfInfo acfInfo)
         : base(acfInfo)
      {
      }

      /// <summary>
      /// Every rejected shape (null device, element count other than one, head count other than
      /// two) returns a fresh empty list rather than null, so callers only ever iterate.
      /// </summary>
      protected override List<PairHeadsDeviceItems> CollectDeviceItems(IConfigBase device)
      {
         if (null == device)
         {
            return new List<PairHeadsDeviceItems>();
         }
         var slaves = ((IConfigObject)device).LinkAccess.GetLinkedObjects((int)DeviceData.Elements);
         if (1 != slaves.Count)
         {
            return new List<PairHeadsDeviceItems>();
         }
         var headmodules = ((IConfigObject)slaves[0]).LinkAccess.GetLinkedObjects((int)DeviceItemData.Elements);
         // A coupler with, say, three heads fails this test and gets no pairs at all; none of its
         // heads is processed.
         if (2 != headmodules.Count)
         {
            return new List<PairHeadsDeviceItems>();
         }
         // Pair membership follows link order: the head at index 0 forms the first pair and the
         // head at index 1 the second.
         var ifHead = new PairHeadsDeviceItems(device.HwcnBasicsFacade);
         ifHead.Heads.Add(headmodules[0]);
         ifHead.DeviceItems.AddRange(GetAssociatedObjectsFromHead(headmodules[0]));
         var p2Head = new PairHeadsDeviceItems(device.HwcnBasicsFacade);
         p2Head.Heads.Add(headmodules[1]);
         p2Head.DeviceItems.AddRange(GetAssociatedObjectsFromHead(headmodules[1]));
         return new List<PairHeadsDeviceItems>
            {
               ifHead,
               p2Head
            };
      }

      private List<IConfigBase> GetAssociatedObjectsFromHead(IConfigObject head)
      {
         var devItms = new List<IConfigBase>();
         // Flattens two levels: each device item, then its direct submodules, then the submodules
         // of its virtual I-devices; nothing deeper is visited and duplicates are not removed.
         foreach (IConfigBase devItm in head.LinkAccess.GetLinkedObjects((int)DeviceItemData.Elements))
         {
            devItms.Add(devItm);
            var submodules = ((IConfigObject)devItm).LinkAccess.GetLinkedObjects((int)DeviceItemData.Elements);
            devItms.AddRange(submodules.Cast<IConfigBase>());
            // Support for VirtualISubmodules: the submodules of the virtual I-devices
            // must be added to the collection for further processing.
            var virtualIDevices = NavigationUtilities.GetVirtualIDevices((IConfigObject)devItm);
            foreach (IConfigObject virtualIDevice in virtualIDevices)
            {
               devItms.AddRange(NavigationUtilities.GetVirtualSubmodules(virtualIDevice).Cast<IConfigBase>());
            }
         }
         return devItms;
      }

      protected override void ConsistencyCheck_CheckAgainstSlotModel(ICheckConsistencyMethodData checkData)
      {
         // for Pn/Pn Coupler no consistency check required
      }
   }
}
