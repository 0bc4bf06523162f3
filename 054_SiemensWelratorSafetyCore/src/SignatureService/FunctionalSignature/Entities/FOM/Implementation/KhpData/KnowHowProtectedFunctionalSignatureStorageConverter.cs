/*
 * Translates know-how-protected functional signature data to and from its storage contract.
 * Writing copies the signature fields, the version as an int, and the dedicated reference list
 * with its checksum and elements into new storage objects. Reading is a chain of visits: Convert
 * calls Accept on the storage, and the information-storage Visit builds the data object. It then
 * has the dedicated references accept this converter with the object's list, and that Visit
 * dispatches each element to the element Visit, which adds it to the list.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.FOM.Implementation.KhpData
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using PlcLanguages.Public.BlockInterface;
  using Siemens.Automation.CommonServices.Diagnostics;
  using Siemens.Welrator.Safety.Interface;
  using Siemens.Welrator.Safety.Interface.Common;
  using Siemens.Welrator.Safety.Interface.DataContracts;
  using Siemens.Welrator.Safety.Interface.SignatureService.FunctionalSignature.Entities.FOM;
  
  public class KnowHowProtectedFunctionalSignatureStorageConverter : IStorageConverter<IKnowHowProtectedFunctionalSignatureData, FunctionalSignatureStorageBase>, IFunctionalSignatureDispatcher<bool, IKnowHowProtectedFunctionalSignatureData>,
    IFunctionalSignatureDedicatedReferencesDispatcher<IKnowHowProtectedFunctionalSignatureElementList, bool>, IFunctionalSignatureElementDispatcher<IKnowHowProtectedFunctionalSignatureElementList, bool>
  {
    public IKnowHowProtectedFunctionalSignatureData Convert(FunctionalSignatureStorageBase instance)
    {
      if (instance == null)
      {
        throw new ArgumentNullException(nameof(instance));
      }
      return instance.Accept<bool, IKnowHowProtectedFunctionalSignatureData>(this, true);
    }
    public FunctionalSignatureStorageBase Convert(IKnowHowProtectedFunctionalSignatureData instance)
    {
      if (instance == null)
      {
        throw new ArgumentNullException(nameof(instance));
      }
      // The elements are passed as a deferred Select, so they are read from the data object's list
      // when the storage enumerates them, not at this call.
      return new FunctionalSignatureInformationStorage(instance.ReferenceSystemSignatureImpactDebugString,
                                                       instance.ElementSignatureOfBlock,
                                                       instance.SystemSignatureOfBlock,
                                                       instance.ExternalReferencesSystemSignature,
                                                       (int)instance.Version,
                                                       new FunctionalSignatureDedicatedReferencesInformationStorage(instance.DedicatedReferenceList.CheckSum,
                                                                                                                    GetFunctionalSignatureElements(instance.DedicatedReferenceList.FunctionalSignatures)));
    }

    public IKnowHowProtectedFunctionalSignatureData CreateNew()
    {
      return new KnowHowProtectedFunctionalSignatureData();
    }

    /// <summary>
    /// These are explicit interface implementations, so this and the other Visit methods are
    /// reached only through the dispatcher interfaces, that is, through Accept.
    /// </summary>
    IKnowHowProtectedFunctionalSignatureData IFunctionalSignatureDispatcher<bool, IKnowHowProtectedFunctionalSignatureData>.Visit(FunctionalSignatureInformationStorage instance, bool data)
    {
      // A stored version of 0 is read as 1 and any other value is cast as stored, so 0 gives 1 and
      // 2 stays 2; the four signature fields are copied unchanged.
      IKnowHowProtectedFunctionalSignatureData returnValue = new KnowHowProtectedFunctionalSignatureData
                                                               {
                                                                 Version =
                                                                   (KnowHowProtectedFunctionalSignatureDataVersion)(instance.Version == 0 ? 1 : instance.Version),
                                                                 ElementSignatureOfBlock = instance.ElementSignatureOfBlock,
                                                                 ExternalReferencesSystemSignature = instance.ExternalReferencesSystemSignature,
                                                                 SystemSignatureOfBlock = instance.SystemSignatureOfBlock,
                                                                 ReferenceSystemSignatureImpactDebugString = instance.ReferenceSystemSignatureImpactDebugString,
                                                               };

      // Fills the list of the new data object in place, so that list must already exist once the
      // object is constructed.
      instance.DedicatedReferences.Accept(this, returnValue.DedicatedReferenceList);

      return returnValue;
    }

    bool IFunctionalSignatureDedicatedReferencesDispatcher<IKnowHowProtectedFunctionalSignatureElementList, bool>.Visit(FunctionalSignatureDedicatedReferencesInformationStorage instance, IKnowHowProtectedFunctionalSignatureElementList storage)
    {
      // The checksum is copied as stored and not recomputed from the elements.
      storage.CheckSum = instance.CheckSum;

      // Each stored element is sent back to this converter with the same list, landing in the
      // element Visit below.
      MemberUtilities.ForEach(instance.FunctionalSignatureList, t => t.Accept(this, storage));

      return true;
    }

    bool IFunctionalSignatureElementDispatcher<IKnowHowProtectedFunctionalSignatureElementList, bool>.Visit(FunctionalSignatureElementInformationStorage instance, IKnowHowProtectedFunctionalSignatureElementList storage)
    {
      // Each element is handed to the list's AddFunctionalSignature with its name, both identity
      // values and its element type.
      storage.AddFunctionalSignature(instance.Name, instance.IdentityValue, instance.SystemIdentityValue, instance.FunctionalElementType);

      return true;
    }

    private IEnumerable<FunctionalSignatureElementStorageBase> GetFunctionalSignatureElements(IEnumerable<IKnowHowProtectedFunctionalSignatureElement> functionalSignatures)
    {
      return functionalSignatures.Select(t => new FunctionalSignatureElementInformationStorage(t.Name, t.IdentityValue, t.SystemIdentityValue, t.FunctionalElementType));
    }
  }
}
