/*
 * Fills a plain tree storage from a set of global accesses and call nodes. Block, standard-memory
 * and periphery accesses each go to their own converter, which appends to the matching list in the
 * target. The input/output access types are then copied pair by pair. Finally, the optional
 * parameters of every call node are flattened and converted one by one.
 */
namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using Siemens.Welrator.Safety.Interface.FOM.KnowHowProtection;
  using Siemens.Welrator.Safety.Interface.TreeBuilder;
  using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
  using Siemens.Welrator.Safety.ReleaseCompanion.TreeBuilder;

  internal class PlainGlobalAccessConverter : IPlainGlobalAccessConverter
  {
    public void ConvertToStorage(IPlainGlobalAccesses sourceGlobalAccesses, IEnumerable<IFNode> callNodes, IPlainTreeStorage targetStorage)
    {
      // All three arguments are checked before anything is written to targetStorage.
      if (sourceGlobalAccesses == null)
      {
        throw new ArgumentNullException("sourceGlobalAccesses");
      }

      if (callNodes == null)
      {
        throw new ArgumentNullException("callNodes");
      }

      if (targetStorage == null)
      {
        throw new ArgumentNullException("targetStorage");
      }

      new BlockAccessConverter().Convert(sourceGlobalAccesses.BlockAccesses, targetStorage.BlockAccesses);
      new MemoryAccessConverter().Convert(sourceGlobalAccesses.StandardMemoryAccesses, targetStorage.MemoryAccesses);
      new PeripheryAccessConverter().Convert(sourceGlobalAccesses.PeripheryAccesses, targetStorage.PeripheryAccesses);

      foreach (KeyValuePair<IFailsafeAddressStorage, IAccessTypeStorage> addresAccessTypePair in sourceGlobalAccesses.GetInputOutputAccessTypes())
      {
        targetStorage.StoredInputOutputAccesTypes.Add(addresAccessTypePair.Key, addresAccessTypePair.Value);
      }

      OptionalParameterConverter optionalParameterConverter = new OptionalParameterConverter();
      // SelectMany flattens the optional parameters of all call nodes in node order. The sequence
      // is lazy and is enumerated once by the loop below.
      IEnumerable<IOptionalParameter> optionalParameters = callNodes.SelectMany(t => t.OptionalParameters);
      foreach (IOptionalParameter optionalParameter in optionalParameters)
      {
        targetStorage.OptionalParameterStorages.Add(optionalParameterConverter.Convert(optionalParameter));
      }
    }
  }
}
