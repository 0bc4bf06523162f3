/*
 * Unlike the sibling storages, this one reaches through the block's BlockInfo object for
 * GlobalAndCallTreeStorage, so the base class serializes into and reads from that nested blob.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface.Common.Implementation {
  internal class DataContractGlobalTreeStorage<TInterface, TClass> : DataContractStorageBase<TInterface, TClass> {
    public DataContractGlobalTreeStorage(IStorageConverter<TInterface, TClass> converter, IFBlock fBlock)
      : base(converter, fBlock) {
    }
    public override CoreXmlBlob Property {
      get { return FBlock.BlockInfo.GlobalAndCallTreeStorage; }
      set { FBlock.BlockInfo.GlobalAndCallTreeStorage = value; }
    }
  }
}
