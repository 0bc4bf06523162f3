/*
 * Wraps a block core object as a group-structure element. Its online identifier is looked up
 * through the given RID service on every read of OnlineId, so it is never cached and always
 * reflects what the service returns at that moment.
 */
using System;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Load.DACPrivate.GroupStructure;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.Online.RidService;


namespace Siemens.Welrator.Lang.Load.DAC.GroupStructure
{
   internal class Block : IElement
   {
      private readonly ICoreObject m_Block;

      private readonly IRidService m_RidService;

      public OnlineID OnlineId
      {
         get { return m_RidService.GetBlockRid(m_Block); }
      }


      public Block(ICoreObject block, IRidService ridService)
      {
         m_Block = block ?? throw new ArgumentNullException(nameof(block));
         m_RidService = ridService ?? throw new ArgumentNullException(nameof(ridService));
      }
   }
}
