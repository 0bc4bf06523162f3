namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Basics
{
   /// <summary>
   /// This class always contains the frame data limits for DX-Sender-Module.
   /// </summary>
   class PnDxFrameDataLimitObject : IPnDxFrameDataLimitObject
   {
      /// <summary>
      /// Maximum length of frame data.
      /// </summary>
      public int MaxFrameDataLength
      {
         get;
         private set;
      }

      /// <summary>
      /// Maximum number of sender frames.
      /// </summary>
      public int MaxSenderFrames
      {
         get;
         private set;
      }

      /// <summary>
      /// Maximum number of sender frames MRPD.
      /// </summary>
      public int MaxSenderFramesMRPD
      {
         get;
         private set;
      }

      /// <summary>
      /// Maximum length of total data.
      /// </summary>
      public int MaxTotalDataLength
      {
         get
         {
            // The product is not checked for overflow. For example, 1440 times 4 gives 5760.
            return (MaxFrameDataLength * MaxSenderFrames);
         }
      }

      /// <summary>
      /// The values are stored without range checks, and they cannot change after construction.
      /// </summary>
      public PnDxFrameDataLimitObject(int maxFrameDataLength, int maxSenderFrames, int maxSenderFramesMRPD)
      {
         MaxFrameDataLength = maxFrameDataLength;
         MaxSenderFrames = maxSenderFrames;
         MaxSenderFramesMRPD = maxSenderFramesMRPD;
      }
   }
}
