/*
 * Detects changes to constants. It starts from the attributes that the base operand synchronizer
 * marks dirty. It then also marks StringValue and Value dirty where the new and old ident differ,
 * and returns the combined set.
 */
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
  internal class ConstantBlSynchronizer_V14 : OperandBlSynchronizer_V14
  {
    public static readonly ConstantBlSynchronizer_V14 Instance = new ConstantBlSynchronizer_V14();

    protected ConstantBlSynchronizer_V14()
    {
    }

    public override IdentAttributes DetermineIdentChanges(IIdent newIdent, IIdent oldIdent)
    {
      // Determine the changes for the base class..
      IdentAttributes identAttributes = base.DetermineIdentChanges(newIdent, oldIdent);
      // Both idents must implement IConstantInternal; otherwise these casts throw
      // InvalidCastException.
      IConstantInternal newConstant = (IConstantInternal)newIdent;
      IConstantInternal oldConstant = (IConstantInternal)oldIdent;

      if (newConstant.StringValue != oldConstant.StringValue)
        identAttributes.SetDirty(ConstantAttributes.StringValue);

      // Value is compared through Equals on the new constant's value, so the result follows that
      // type's own equality rather than the != used for StringValue.
      if (newConstant.ConstantValue.Equals(oldConstant.ConstantValue) == false)
        identAttributes.SetDirty(ConstantAttributes.Value);

      return identAttributes;
    }
  }
}
