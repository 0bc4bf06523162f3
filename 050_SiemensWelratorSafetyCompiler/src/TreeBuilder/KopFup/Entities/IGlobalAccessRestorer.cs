/*
 * Generic over the stored item type; IKopFupBlFactory builds block, memory and periphery variants,
 * and each is handed an IDataMemberStorageResolver in Restore.
 */
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Entities {
  internal interface IGlobalAccessRestorer<TData> {
    void Restore(IPlainSourceBlockContent plainSourceBlockContent, IList<TData> blockAccessStorages, IPlainGlobalAccessesVisitorData restoredData, IDataMemberStorageResolver resolver);
  }
}
