/*
 * Points the shared data-contract storage at the block's CompileStorageCompilerBlockVersion blob;
 * every load, store, remove and Has check in the base class goes through this Property pair and
 * reads or replaces the blob whole.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface.Common.Implementation {
  internal class DataContractCompilerBlockVersionStorage<TInterface, TClass> : DataContractStorageBase<TInterface, TClass> {
    public DataContractCompilerBlockVersionStorage(IStorageConverter<TInterface, TClass> converter, IFBlock fBlock)
      : base(converter, fBlock) {
    }
    public override CoreXmlBlob Property {
      get { return FBlock.CompileStorageCompilerBlockVersion; }
      set { FBlock.CompileStorageCompilerBlockVersion = value; }
    }
  }
}
