/*
 * Directs the shared data-contract storage to the block's CompileStorageFunctionalSignatureStorage
 * blob; all base-class loads, stores and removals go through this Property pair and replace the
 * blob whole.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface.Common.Implementation {
  internal class DataContractFunctionalSignatureStorage<TInterface, TClass> : DataContractStorageBase<TInterface, TClass> {
    public DataContractFunctionalSignatureStorage(IStorageConverter<TInterface, TClass> converter, IFBlock fBlock)
      : base(converter, fBlock) {
    }
    public override CoreXmlBlob Property {
      get { return FBlock.CompileStorageFunctionalSignatureStorage; }
      set { FBlock.CompileStorageFunctionalSignatureStorage = value; }
    }
  }
}
