/*
 * Builds the block signature supplement for a failsafe object model block. BuildSupplementObject
 * accepts only an IFBlock. Through the common factory it creates two storages bound to that block,
 * one for know-how-protected signature data and one for compensation data, each with its own
 * storage converter. It hands both storages, together with the functional signature factory, to
 * the new BlockSignatureSupplement.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.FOM.Builder
{
  using System;
  using System.Collections.Generic;
  using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.FOM.Implementation;
  using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.FOM.Implementation.CompensationData;
  using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.FOM.Implementation.KhpData;
  using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
  using Siemens.Welrator.Safety.Interface;
  using Siemens.Welrator.Safety.Interface.Common;
  using Siemens.Welrator.Safety.Interface.DataContracts;
  using Siemens.Welrator.Safety.Interface.FOM;
  using Siemens.Welrator.Safety.Interface.FOM.Common;
  using Siemens.Welrator.Safety.Interface.FOM.Supplements;
  using Siemens.Welrator.Safety.Interface.SignatureService;
  
  internal class BlockSignatureSupplementBuilder : SupplementBuilderBase
  {
    private readonly IInterfaceCommonFactory m_InterfaceCommonFactory;
    private readonly IFunctionalSignatureFactory m_FunctionalSignatureFactory;

    /// <summary>
    /// Both factories are mandatory; a null argument throws ArgumentNullException naming the
    /// parameter, so the builder never holds a null dependency.
    /// </summary>
    public BlockSignatureSupplementBuilder(IInterfaceCommonFactory interfaceCommonFactory, IFunctionalSignatureFactory functionalSignatureFactory)
    {
      this.m_InterfaceCommonFactory = interfaceCommonFactory ?? throw new ArgumentNullException("interfaceCommonFactory");
      this.m_FunctionalSignatureFactory = functionalSignatureFactory ?? throw new ArgumentNullException("functionalSignatureFactory");
    }

    public override IEnumerable<Type> InterfaceTypes
    {
      get
      {
        // Reports both the public and the internal supplement interface; a new array is built on
        // each read, so callers cannot alter the builder's list.
        return new[] { typeof(IBlockSignatureSupplement), typeof(IBlockSignatureSupplementInternal) };
      }
    }

    protected override IFSupplementObject BuildSupplementObject(IFObject fobject)
    {
      IFBlock block = fobject as IFBlock;
      // Any object that is not an IFBlock, including null, ends here, because the as-cast yields
      // null in both cases.
      if (block == null)
      {
        throw new FomFailsafeObjectCreationException("BlockSignatureSupplementBuilder needs an FBlock as BaseObject!");
      }

      // New converters are created for each call, so no converter state is shared between
      // supplements.
      IStorageConverter<IKnowHowProtectedFunctionalSignatureData, FunctionalSignatureStorageBase> signatureDataConverter = new KnowHowProtectedFunctionalSignatureStorageConverter();
      IStorageConverter<IFunctionalSignatureCompensationData, FunctionalSignatureCompensationStorageBase> signatureCompensationDataConverter = new FunctionalSignatureCompensationStorageConverter();
      // Both storages are created for the same block, so the signature data and its compensation
      // data are kept with that block.
      var signatureStorage = m_InterfaceCommonFactory.CreateDataContractFunctionalSignatureStorage(signatureDataConverter, block);
      var signatureCompensationStorage = m_InterfaceCommonFactory.CreateDataContractFunctionalSignatureCompensationStorage(signatureCompensationDataConverter, block);

      return new BlockSignatureSupplement(block, signatureStorage, signatureCompensationStorage, m_FunctionalSignatureFactory);
    }
  }
}
