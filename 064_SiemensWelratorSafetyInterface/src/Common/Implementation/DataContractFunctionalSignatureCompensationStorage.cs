/*
 * Directs the shared data-contract storage to the block's
 * CompileStorageFunctionalSignatureCompensationStorage blob; the base class serializes into,
 * deserializes from and clears it only through this Property getter and setter, always replacing
 * the whole blob.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface.Common.Implementation {
  internal class DataContractFunctionalSignatureCompensationStorage<TInterface, TClass> : DataContractStorageBase<TInterface, TClass> {
    public DataContractFunctionalSignatureCompensationStorage(IStorageConverter<TInterface, TClass> converter, IFBlock fBlock)
      : base(converter, fBlock) {
    }
    public override CoreXmlBlob Property {
      get { return FBlock.CompileStorageFunctionalSignatureCompensationStorage; }
      set { FBlock.CompileStorageFunctionalSignatureCompensationStorage = value; }
    }
  }
}
