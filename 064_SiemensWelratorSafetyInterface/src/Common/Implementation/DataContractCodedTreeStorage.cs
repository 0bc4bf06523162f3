/*
 * Binds the shared data-contract storage logic to the block's CompileStorageCodedTreeStorage blob,
 * so Load, Store, Remove and Has in the base class read or replace that one property.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface.Common.Implementation {
  internal class DataContractCodedTreeStorage<TInterface, TClass> : DataContractStorageBase<TInterface, TClass> {
    public DataContractCodedTreeStorage(IStorageConverter<TInterface, TClass> converter, IFBlock fBlock)
      : base(converter, fBlock) {
    }
    public override CoreXmlBlob Property {
      get { return FBlock.CompileStorageCodedTreeStorage; }
      set { FBlock.CompileStorageCodedTreeStorage = value; }
    }
  }
}
