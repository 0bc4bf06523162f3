/*
 * Editable set of callables: calls can be added for an FC, an instance DB or a multi-instance data
 * member, but accesses only for a data member or an instance DB, and each add returns an
 * IPlainCallable. Clear and Resolve take no arguments.
 */
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

namespace Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Entities {
  internal interface IPlainCallablesEdit : IPlainCallables {
    IPlainCallable AddCall(IFFunction fc, IFNode callNode);
    IPlainCallable AddCall(IFInstanceDataBlock idb, IFNode callNode);
    IPlainCallable AddCall(IFDataMember multiiInstanceDataMember, IFNode callNode);
    IPlainCallable AddAccess(IFDataMember multiiInstanceDataMember, IFNode accessNode);

    IPlainCallable AddAccess(IFInstanceDataBlock idb, IFNode accessNode);
    
    void Clear();

    void Resolve();
  }
}
