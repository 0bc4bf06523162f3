/*
 * Detects changes to constants by taking the dirty attributes from the base operand synchronizer
 * and adding StringValue and Value when they differ between the new and old constant.
 */
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
  internal class ConstantBlSynchronizer_V15 : OperandBlSynchronizer_V15
  {
    public static readonly ConstantBlSynchronizer_V15 Instance = new ConstantBlSynchronizer_V15();

    protected ConstantBlSynchronizer_V15()
    {
    }

    public override IdentAttributes DetermineIdentChanges(IIdent newIdent, IIdent oldIdent)
    {
      // Determine the changes for the base class..
      IdentAttributes identAttributes = base.DetermineIdentChanges(newIdent, oldIdent);
      // The casts throw InvalidCastException if either ident does not implement IConstantInternal.
      IConstantInternal newConstant = (IConstantInternal)newIdent;
      IConstantInternal oldConstant = (IConstantInternal)oldIdent;

      if (newConstant.StringValue != oldConstant.StringValue)
        identAttributes.SetDirty(ConstantAttributes.StringValue);

      // Equals is called on the new constant's value, so the comparison uses that type's equality
      // override.
      if (newConstant.ConstantValue.Equals(oldConstant.ConstantValue) == false)
        identAttributes.SetDirty(ConstantAttributes.Value);

      return identAttributes;
    }
  }
}
