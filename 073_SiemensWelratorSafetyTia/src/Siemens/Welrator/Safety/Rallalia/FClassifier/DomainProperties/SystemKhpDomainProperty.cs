using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.FailSafe;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.Rallalia.FClassifier.InternalClassifier;
using IInternalClassifier = global::Siemens.Welrator.Safety.Tia.FClassifier.InternalClassifier.IInternalClassifier;

namespace Siemens.Welrator.Safety.Rallalia.FClassifier.DomainProperties
{
   /// <summary>
   /// <see cref="DomainPropertyBase{T}"/> implementation that returns "SystemKhp" for IXRORIO blocks.
   /// This is used to implement "SystemKnowhowProtection" on the protected level.
   /// </summary>
   internal class SystemKhpDomainProperty 
      : DomainPropertyBase<ICoreObject>
   {
       private readonly IInternalClassifier m_InternalClassifier;
       private readonly IFailsafeBlockIdentityStorage m_BlockIdentityStorage;
       private readonly IFailsafeDevSetting m_FailsafeDevSetting;

       public SystemKhpDomainProperty(IInternalClassifier internalClassifier, IFailsafeBlockIdentityStorage blockIdentityStorage, IFailsafeDevSetting failsafeDevSetting)
       {
          if(internalClassifier == null)
             throw new ArgumentNullException(nameof(internalClassifier));
          if (blockIdentityStorage == null)
             throw new ArgumentNullException(nameof(blockIdentityStorage));
          if (failsafeDevSetting == null)
             throw new ArgumentNullException(nameof(failsafeDevSetting));
           m_InternalClassifier = internalClassifier;
           m_BlockIdentityStorage = blockIdentityStorage;
           m_FailsafeDevSetting = failsafeDevSetting;
       }

       /// <inheritdoc/>
       public override ClassifierResult HasProperty(ICoreObject subject)
      {
            // A null subject throws here, before any classifier is consulted.
            if (subject == null)
                throw new ArgumentNullException(nameof(subject));

            // Turning on the developer setting switches system protection off for every block.
            if (m_InternalClassifier.IsInDomain(subject) == ClassifierResult.IsInDomain && 
                !m_FailsafeDevSetting.IsDeveloperSettingActive(DevelopmentSettings.SafetyUseFIlibryBlockInIxsaLorSecurityView))
            {
                // Online and synchronisation objects are always protected, without the origin
                // lookup.
                if(subject.Context.EnvironmentType == EnvironmentType.Online ||
                   subject.Context.EnvironmentType == EnvironmentType.Synchronisation)
                    return ClassifierResult.IsInDomain;

                // SystemKhp is set for blocks of origin system and for blocks not of origin user
                // Thus we get the block origin by using the block identity and evaluate block origin from the block identity extension attribute
                var desiredClassification = GetPropertyForSystemType(subject) || !IsUserType(subject);
                return desiredClassification ? ClassifierResult.IsInDomain : ClassifierResult.IsNotInDomain;
            }
         return ClassifierResult.IsNotInDomain;
      }

      protected override object GetValueCore(ICoreObject subject)
      {
         throw new NotSupportedException();
      }

       private bool GetPropertyForSystemType(ICoreObject blockObj)
       {
           FBlockIdentity identity;
           return this.TryGetIdentity(blockObj, out identity)
                  && (identity.Origin == BlockOrigin.System);
       }

       private bool IsUserType(ICoreObject blockObj)
       {
           FBlockIdentity identity;
           return this.TryGetIdentity(blockObj, out identity)
                  && (identity.Origin == BlockOrigin.User);
       }

       private bool TryGetIdentity(ICoreObject coreObject, out FBlockIdentity fBlockIdentity)
       {
           // The out value starts fully Undefined, so callers never read an unset identity when
           // this returns false.
           fBlockIdentity = new FBlockIdentity(BlockMainRole.Undefined,
               BlockOrigin.Undefined,
               BlockGroup.Undefined,
               BlockName.Undefined);

           try
           {
               // Any exception from the classifier is turned into InvalidOperationException, and
               // the original exception is dropped.
               if (m_InternalClassifier.IsInDomain(coreObject) != ClassifierResult.IsInDomain)
                   return false;
           }
           catch
           {
               throw new InvalidOperationException("The given CoreObject does not represent a Block.");
           }

           // The identity is read from storage only after the classifier has accepted the object
           // as a block.
           fBlockIdentity = m_BlockIdentityStorage.GetIdentity(coreObject);

           return true;
       }
   }
}
