/*
 * Binds the shared data-contract storage logic to the block's CompileStoragePlainTreeStorage blob,
 * which the base class reads, replaces whole or clears through this Property.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface.Common.Implementation {
  internal class DataContractPlainTreeStorage<TInterface, TClass> : DataContractStorageBase<TInterface, TClass> {
    public DataContractPlainTreeStorage(IStorageConverter<TInterface, TClass> converter, IFBlock fBlock)
      : base(converter, fBlock) {
    }
    public override CoreXmlBlob Property {
      get { return FBlock.CompileStoragePlainTreeStorage; }
      set { FBlock.CompileStoragePlainTreeStorage = value; }
    }
  }
}
