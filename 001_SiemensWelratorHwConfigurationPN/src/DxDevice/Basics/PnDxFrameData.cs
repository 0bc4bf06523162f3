using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Attributes;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Basics
{
   /// <summary>
   /// This class always contains the frame data of the selected module.
   /// </summary>
   class PnDxFrameData: IPnDxFrameData
   {
      public int FrameCount
      {
         get;
         set;
      }

      public int MRPDFrameCount
      {
         get;
         set;
      }

      public int LastFrameData
      {
         get;
         set;
      }

      public int TotalFrameData
      {
         get;
         set;
      }

      public PnDxFrameData()
      {
         // FrameCount starts at 1 and the other counters start at 0.
         FrameCount = 1;//Default is one if there is an assigned device
         MRPDFrameCount = 0;
         LastFrameData = 0;
         TotalFrameData = 0;
      }
   }
}
