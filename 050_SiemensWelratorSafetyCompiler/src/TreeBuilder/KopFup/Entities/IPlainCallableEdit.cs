/*
 * Adds recording of call and access nodes to IPlainCallable; IKopFupBlFactory builds it for an FC,
 * an instance DB or a data member.
 */
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

namespace Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Entities {
  internal interface IPlainCallableEdit : IPlainCallable {
    void AddCall(IFNode fNode);
    void AddAccess(IFNode fNode);
  }
}
