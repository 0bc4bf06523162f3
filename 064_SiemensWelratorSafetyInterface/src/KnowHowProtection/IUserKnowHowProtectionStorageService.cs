/*
 * Stores and removes know-how protection information for plain source blocks and coded system
 * blocks, either per block kind or for a plain and coded pair together. The plain path has a store
 * step that takes the plain trees and a finish step that takes an IPlainCodedConsistencyCache. The
 * coded store step takes the same cache type, which CreatePlainCodedConsistencyCache produces.
 * That cache type is IDisposable, so whoever creates one owns its disposal.
 * IBlockChangeListener.Service is typed as this interface, so listener and service refer to each
 * other.
 */
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.DOLExternal.MultilingualTextService;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.SignatureService;
using Siemens.Welrator.Safety.Interface.SignatureService.FunctionalSignature.Entities.FOM;
using Siemens.Welrator.Safety.Interface.Trees;
using Siemens.Welrator.Safety.Interface.Trees.Plain;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Interface.KnowHowProtection
{
  internal interface IUserKnowHowProtectionStorageService
  {
    IBlockChangeListener BlockChangeListener { get; }
    /// <summary>
    /// The combined store takes the plain trees but no consistency cache, unlike the separate plain
    /// finish and coded store methods.
    /// </summary>
    void StoreAndFinishKnowHowProtectionInformationPlainAndCoded(IFPlainSourceBlock plainSourceBlock, IFCodedSystemBlock codedSystemBlock, ITreeEnumeration plainTrees);
    void RemoveKnowHowProtectionInformationPlainAndCoded(IFPlainSourceBlock plainSourceBlock);
    void RemoveKnowHowProtectionLookuptableFromPlain(IFPlainSourceBlock plainSourceBlock);

    void StoreKnowHowProtectionInformationOfCoded(IFCodedSystemBlock codedSystemBlock, IPlainCodedConsistencyCache plainCodedConsistencyCache);
    void RemoveKnowHowProtectionInformationOfCoded(IFCodedSystemBlock codedSystemBlock);

    void StoreKnowHowProtectionInformationOfPlain(IFPlainSourceBlock plainSourceBlock, ITreeEnumeration plainTrees);
    void FinishStoreKnowHowProtectionInformationOfPlain(IFPlainSourceBlock plainSourceBlock, IPlainCodedConsistencyCache plainCodedConsistencyCache);
    void RemoveKnowHowProtectionInformationOfPlain(IFPlainSourceBlock plainSourceBlock);


    /// <summary>
    /// Store KHP data for all plains (regarding non compensated signatures FC/FB/FDB)
    /// </summary>
    /// <param name="plainSourceBlocks">FC/FB/FDBs</param>
    /// <param name="trees"></param>
    void StoreKnowHowProtectionInformationOfPlains(IEnumerable<IFPlainSourceBlock> plainSourceBlocks, ITreeEnumeration trees);

    IPlainCodedConsistencyCache CreatePlainCodedConsistencyCache();
  }
}
