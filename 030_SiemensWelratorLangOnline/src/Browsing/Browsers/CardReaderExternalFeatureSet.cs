/*
 * Exposes the external feature set of one software controller target through the card reader
 * feature set interface. Each member looks up the feature set again through the target info
 * provider instead of caching it, so each answer comes from whatever feature set provider the
 * target has at call time.
 */
using Siemens.Welrator.Lang.Online.DomainModel;
using Siemens.Welrator.Lang.Online.RequiredServices;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using System;
using ITargetInfoProvider = Siemens.Welrator.Lang.Online.RequiredServices.ITargetInfoProvider;

namespace Siemens.Welrator.Lang.Online.Browsing.Browsers
{
   internal class CardReaderExternalFeatureSet : ICardReaderExternalFeatureSet
   {
      private readonly ISwControllerTarget m_target;
      private readonly ITargetInfoProvider m_targetInfoProvider;

      public CardReaderExternalFeatureSet(ISwControllerTarget target, ITargetInfoProvider targetInfoProvider)
      {
         if (target == null)
         {
            throw new ArgumentNullException(nameof(target));
         }
         if (targetInfoProvider == null)
         {
            throw new ArgumentNullException(nameof(targetInfoProvider));
         }
         m_target = target;
         m_targetInfoProvider = targetInfoProvider;
      }

      /// <summary>
      /// Resolved on every call; nothing here caches the provider or its feature set.
      /// </summary>
      private IExternalFeatureSet GetCurrentFeatureSet()
      {
         return m_targetInfoProvider.GetFeatureSetProvider(m_target).GetFeatureSet<IExternalFeatureSet>();
      }

      public bool IsOnlineTagTableSupported
      {
         get
         {
            return GetCurrentFeatureSet().IsOnlineTagTableSupported;
         }
      }

      public bool IsProgUnitSupported()
      {
         return GetCurrentFeatureSet().IsProgUnitSupported();
      }
   }
}
