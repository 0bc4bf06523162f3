/*
 * Groups the views that can describe one ident: instruction, call, label, constant, local, global,
 * indirect access, reference, user type, system type and expression data. It also exposes the
 * factory for these views. Indirect access and reference data point back to this interface, so
 * descriptions can nest.
 */
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory;

namespace Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData
{
  public interface IIdentDataEOM
  {
    IFactoryForIdentDataEOM Factory { get; }
    IInstructionDataEOM Instruction { get; }
    ICallDataEOM Call { get; }
    ILabelDataEOM Label { get; }
    IConstantDataEOM Constant { get; }
    ILocalDataEOM LocalVariable { get; }
    IGlobalDataEOM GlobalVariable { get; }
    IIndirectAccessDataEOM IndirectAccess { get; }
    IReferenceDataEOM Reference { get; }
    IUserTypeDataEOM UserType { get; }
    ISystemTypeDataEOM SystemType { get; }
    IExpressionDataEOM Expression { get; }
  }
}
