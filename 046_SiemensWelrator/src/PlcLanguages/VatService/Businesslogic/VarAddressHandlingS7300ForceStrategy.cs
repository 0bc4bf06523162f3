using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.Internal;
using Siemens.Welrator.Lang.VatService.Businesslogic;
using IdentState = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentStates;


namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic
{
  /// <summary>
  /// Contains the overrides for data exchange of the force variable for S7-300.
  /// </summary>
  internal class VarAddressHandlingS7300ForceStrategy : VarAddressHandlingDefaultStrategy
  {
    internal VarAddressHandlingS7300ForceStrategy(VarAddress address)
      : base(address)
    {
    }

    /// <summary>
    /// For force tag/address appends :p if the operand is valid and in S7-300 and S7-400 CPU the force job does NOT support peripheral access.
    /// This prevents using switch statements separately for get and set property.
    /// </summary>
    /// <param name="str">The force tag/address.</param>
    /// <param name="operand">The operand.</param>
    /// <returns>Force tag/address with appended :p or not.</returns>
    internal static string AppendSuffixForPeripheryAccess(string str, ISimaticStorage operand)
    {
      if (!string.IsNullOrEmpty(str) && operand is ISimpleAccess)
      {
        ISimpleAccess simpleAccess = (ISimpleAccess)operand;
        if (simpleAccess.SimAccModifier != SimpleAccessModifier.Peripheral)
        {
          if (simpleAccess.Range == OperandRange.Input || simpleAccess.Range == OperandRange.Output)
          {
            if (simpleAccess.IsValid())
            {
              // Uppercase ":P" here, while the setters strip a lowercase ":p" from strings they
              // have lowered first.
              str += ":P";
            }
          }
        }
      }
      return str;
    }

    #region Overrides of AData

    /// <summary>
    /// Gets or sets the address of the address variable. Address length is limited to the value of the AddressWidth property.
    /// </summary>
    public override string Address
    {
      get
      {
        // When offline and online differ for a line already in the force job, the suffix follows
        // the referenced line's operand instead of re-deriving it from this line's operand.
        if (this.VarAddress.VatDevice.OfflineOnlineMismatch && this.VarAddress.IsForced && this.VarAddress.Line.ForceValue.IsInJob && (this.VarAddress.Line.ReferencedLine != null))
        {
          string str = base.Address;
          // Direct cast: this branch assumes the referenced line's operand is a simple access;
          // like Symbol and OldSymbol, it also checks ReferencedLine for null.
          ISimpleAccess access = (ISimpleAccess)this.VarAddress.Line.ReferencedLine.Address.Operand;
          if (access.SimAccModifier == SimpleAccessModifier.Peripheral)
          {
            str += ":P";
          }
          return str;
        }
        else
        {
          return AppendSuffixForPeripheryAccess(base.Address, this.VarAddress.Operand);
        }
      }
    }

    /// <summary>
    /// Gets/Sets the Symbol of the address variable.
    /// </summary>
    public override string Symbol
    {
      get
      {
        if (this.VarAddress.VatDevice.OfflineOnlineMismatch && this.VarAddress.IsForced && this.VarAddress.Line.ForceValue.IsInJob && (this.VarAddress.Line.ReferencedLine != null))
        {
          string str = base.Symbol;
          // An empty symbol never gets the suffix, so an unnamed line does not show ":P" alone.
          if (!string.IsNullOrEmpty(str))
          {
            ISimpleAccess access = (ISimpleAccess)this.VarAddress.Line.ReferencedLine.Address.Operand;
            if (access.SimAccModifier == SimpleAccessModifier.Peripheral)
            {
              str += ":P";
            }
          }
          return str;
        }
        else
        {
          return AppendSuffixForPeripheryAccess(base.Symbol, this.VarAddress.Operand);
        }
      }
    }

    /// <summary>
    /// Force job ensures no e.g. peripheral access, therefore always the peripheral access suffix is removed on read channel.
    /// Therefore here we need mimic the suffix appending to meet the force job tag/address.
    /// </summary>
    public override string OldSymbol
    {
      get
      {
        // With no old data there is nothing to compare with, so the old symbol is always empty.
        if (this.VarAddress.Line.OldData != null)
        {
          if (this.VarAddress.VatDevice.OfflineOnlineMismatch && this.VarAddress.IsForced && this.VarAddress.Line.ForceValue.IsInJob && (this.VarAddress.Line.ReferencedLine != null))
          {
            string str = base.OldSymbol;
            if (!string.IsNullOrEmpty(str))
            {
              // This branch reads the peripheral modifier from the old debug-data operand, not
              // from the referenced line as Symbol does.
              ISimpleAccess access = (ISimpleAccess)this.VarAddress.Line.OldData.DebugDataAddress.Operand;
              if (access.SimAccModifier == SimpleAccessModifier.Peripheral)
              {
                str += ":P";
              }
            }
            return str;
          }
          else
          {
            return AppendSuffixForPeripheryAccess(base.OldSymbol, this.VarAddress.Operand);
          }
        }
        return string.Empty;
      }
    }

    public override SimpleAccessModifier SimpleAccessModifier
    {
      get
      {
        if (this.VarAddress.Operand is ISimpleAccess)
        {
          ISimpleAccess simpleAccess = (ISimpleAccess)this.VarAddress.Operand;
          if (simpleAccess.SimAccModifier != SimpleAccessModifier.Peripheral)
          {
            if (simpleAccess.Range == OperandRange.Input || simpleAccess.Range == OperandRange.Output)
            {
              return SimpleAccessModifier.Peripheral;
            }
          }
        }
        return base.SimpleAccessModifier;
      }
    }

    /// <summary>
    /// Sets the address variable and get ISimpleACcess base address.
    /// </summary>
    /// <remarks>
    /// Instead of simply removing the :p suffix in Beijing the user was always frustrated:
    /// He enters a valid symbol string, clicks elsewhere and the address is replaced with a similar but incomplete one.
    /// This confuses the user. So instead of removing the :P access we store it in the force operand.
    /// </remarks>
    /// <param name="str">The new address string.</param>
    public override void SetAddressString(string str)
    {
      // Null is rejected, but an empty string goes on and clears the line, because the no-change
      // check below skips empty input.
      if (str == null)
      {
        throw new ArgumentNullException("str");
      }

      // ensure always lower case.
      string strNew = str.ToLower(System.Globalization.CultureInfo.InvariantCulture);
      // The comparison ignores case, so "I0.0" and "i0.0" count as no change and the line keeps
      // its values.
      string strOld = this.VarAddress.Line.DisplayAddressString.ToLower(System.Globalization.CultureInfo.InvariantCulture);
      string strSymbol = (this.Symbol == null) ? string.Empty : this.Symbol.ToLower(System.Globalization.CultureInfo.InvariantCulture);

      // Check current value with old value (FB-Instance may contain :P-Accesses)
      if (!string.IsNullOrEmpty(strNew))
      {
        // Typing back the shown address or the symbol, which may already carry ":P", must not
        // rebuild the line or reset the force values.
        if (strNew.Equals(strOld) || strNew.Equals(strSymbol))
        {
          return;
        }
      }

      // Sub lines of the old operand are deleted and disposed before the ident changes, so none
      // survive pointing at the discarded operand.
      if (this.VarAddress.Line.VarLineCollection != null)
      {
        this.VarAddress.Line.VarLineCollection.DeleteAll();
        this.VarAddress.Line.VarLineCollection.Dispose();
        this.VarAddress.Line.VarLineCollection = null;
      }

      // This line and all connected ones will be discarded (all they will no longer be shown in the table)

      this.VarAddress.Line.RemoveVarLineReferences();

      // Different address, so reset the values

      HandleValueOnAddressChange mgr = new HandleValueOnAddressChange(this.VarAddress.Line);

      // always uncheck values for all sub variables at once, therefore here we pass true too.
      // See HandleValueOnAddressChange constructor for details.
      mgr.UnCheckValuesBeforeChange(true);

      // Deletes property IIdent from IIdentAccess
      this.VarAddress.DeleteIdent();

      // Creates new IIdent once.
      IIdent newIdent = this.VarAddress.Line.Table.IdentAccess.CreateIdent(str, this.VarAddress.XRefLocation);

      if (newIdent != null && newIdent is ISimpleAccess)
      {
        // Operands missing only their process image are still unwrapped, so a peripheral entry for
        // them resolves to its base address too.
        if (!VatValidator.IsSyntaxErrorOperand(str, newIdent) || ((newIdent.IdentState & IdentState.Paa_Missing) > 0))
        {
          ISimpleAccess newIdentSimpleAccess = (ISimpleAccess)newIdent;
          // Extract content from ident.
          if (newIdentSimpleAccess.SimAccModifier == SimpleAccessModifier.Peripheral)
          {
            // content string that is lower case. The Lookup functions must be case insensitive.
            if (!string.IsNullOrEmpty(newIdentSimpleAccess.Display()))
            {
              str = newIdentSimpleAccess.Display().ToLower(System.Globalization.CultureInfo.InvariantCulture);
            }
            else if (!string.IsNullOrEmpty(newIdentSimpleAccess.AbsDispString))
            {
              str = newIdentSimpleAccess.AbsDispString.ToLower(System.Globalization.CultureInfo.InvariantCulture);
            }
            else
            {
              str = str.ToLower(System.Globalization.CultureInfo.InvariantCulture);
            }

            // remove :P
            int pPos = str.LastIndexOf(":p");
            if (pPos >= 0)
            {
              str = str.Remove(pPos, 2);
            }

            // The first lookup made a cross reference for the peripheral ident; it is dropped so
            // only the base ident stays referenced here.
            CrossRefLocation? xRefLocation = this.VarAddress.XRefLocation;
            if (xRefLocation != null)
            {
              // delete cross reference, since it is created implicitly.
              this.VarAddress.Line.Table.IdentAccess.DeleteReference(newIdent.RefId, xRefLocation);
            }
            // find the correct ident without :P-Access.
            newIdent = this.VarAddress.Line.Table.IdentAccess.CreateIdent(str, xRefLocation);
          }
        }
      }

      // The stored string is the stripped base address, while Address and Symbol add ":P" back
      // when read.
      this.VarAddress.SetOperandIdentInternal(newIdent, str, string.Empty);

      // Checks must come after SetOperandIdentInternal so they see the new operand; the uncheck
      // above ran while the old one was still set.
      mgr.CheckValuesAfterChange();

      this.VarAddress.Line.EnsureLastEmptyRow();
    }

    /// <summary>
    /// Sets the tag variable and get ISimpleACcess base address.
    /// </summary>
    /// <remarks>
    /// Instead of simply removing the :p suffix in Beijing the user was always frustrated:
    /// He enters a valid symbol string, clicks elsewhere and the address is replaced with a similar but incomplete one.
    /// This confuses the user. So instead of removing the :P access we store it in the force operand.
    /// </remarks>
    /// <param name="str">The new tag string.</param>
    public override void SetTagString(string str)
    {
      if (str == null)
      {
        throw new ArgumentNullException("str");
      }

      // ensure always lower case.
      string strNew = str.ToLower(System.Globalization.CultureInfo.InvariantCulture);
      string strOld =  this.VarAddress.Line.DisplayTagString.ToLower(System.Globalization.CultureInfo.InvariantCulture);
      string strSymbol = (this.Symbol == null) ? string.Empty : this.Symbol.ToLower(System.Globalization.CultureInfo.InvariantCulture);

      // Check current value with old value (FB-Instance may contain :P-Accesses)
      if (!string.IsNullOrEmpty(strNew))
      {
        // Same no-change rule as SetAddressString, matched against the shown tag instead of the
        // address.
        if (strNew.Equals(strOld) || strNew.Equals(strSymbol))
        {
          return;
        }
      }

      if (this.VarAddress.Line.VarLineCollection != null)
      {
        this.VarAddress.Line.VarLineCollection.DeleteAll();
        this.VarAddress.Line.VarLineCollection.Dispose();
        this.VarAddress.Line.VarLineCollection = null;
      }

      // This line and all connected ones will be discarded (all they will no longer be shown in the table)

      this.VarAddress.Line.RemoveVarLineReferences();

      // Different address, so reset the values

      HandleValueOnAddressChange mgr = new HandleValueOnAddressChange(this.VarAddress.Line);

      // always uncheck values for all sub variables at once, therefore here we pass true too.
      // See HandleValueOnAddressChange constructor for details.
      mgr.UnCheckValuesBeforeChange(true);

      // Deletes property IIdent from IIdentAccess
      this.VarAddress.DeleteIdent();

      // Creates new IIdent once.
      IIdent newIdent = this.VarAddress.Line.Table.IdentAccess.CreateIdent(str, this.VarAddress.XRefLocation);

      if (newIdent != null && newIdent is ISimpleAccess)
      {
        if (!VatValidator.IsSyntaxErrorOperand(str, newIdent) || ((newIdent.IdentState & IdentState.Paa_Missing) > 0))
        {
          ISimpleAccess newIdentSimpleAccess = (ISimpleAccess)newIdent;
          // Extract content from ident.
          if (newIdentSimpleAccess.SimAccModifier == SimpleAccessModifier.Peripheral)
          {
            // content string that is lower case. The Lookup functions must be case insensitive.
            if (!string.IsNullOrEmpty(newIdentSimpleAccess.Display()))
            {
              str = newIdentSimpleAccess.Display().ToLower(System.Globalization.CultureInfo.InvariantCulture);
            }
            else if (!string.IsNullOrEmpty(newIdentSimpleAccess.AbsDispString))
            {
              str = newIdentSimpleAccess.AbsDispString.ToLower(System.Globalization.CultureInfo.InvariantCulture);
            }
            else
            {
              str = str.ToLower(System.Globalization.CultureInfo.InvariantCulture);
            }

            // remove :P
            int pPos = str.LastIndexOf(":p");
            if (pPos >= 0)
            {
              str = str.Remove(pPos, 2);
            }

            CrossRefLocation? xRefLocation = this.VarAddress.XRefLocation;
            if (xRefLocation != null)
            {
              // delete cross reference, since it is created implicitly.
              this.VarAddress.Line.Table.IdentAccess.DeleteReference(newIdent.RefId, xRefLocation);
            }
            // find the correct ident without :P-Access.
            newIdent = this.VarAddress.Line.Table.IdentAccess.CreateIdent(str, xRefLocation);
          }
        }
      }

      // Same flow as SetAddressString, but the result goes into the tag slot and the address slot
      // stays empty.
      this.VarAddress.SetOperandIdentInternal(newIdent, string.Empty, str);

      mgr.CheckValuesAfterChange();

      this.VarAddress.Line.EnsureLastEmptyRow();
    }

    /// <summary>              
    /// Gives a possibility to use a match found in block specific operand map.
    /// </summary>
    /// <param name="ident">Valid IIdent.</param>
    public override void SetIdentWithoutParsing(IIdent ident)
    {
      // Reference equality: passing the current operand again keeps values and sub lines as they
      // are.
      if (this.VarAddress.Operand == ident)
      {
        // Avoid recheck
        return;
      }

      if (this.VarAddress.Line.VarLineCollection != null)
      {
        this.VarAddress.Line.VarLineCollection.DeleteAll();
        this.VarAddress.Line.VarLineCollection.Dispose();
        this.VarAddress.Line.VarLineCollection = null;
      }

      // Different address, so reset the values
      HandleValueOnAddressChange mgr = new HandleValueOnAddressChange(this.VarAddress.Line);
      // always uncheck values for all sub variables at once, therefore here we pass true too.
      // See HandleValueOnAddressChange constructor for details.
      mgr.UnCheckValuesBeforeChange(true);
      this.VarAddress.DeleteIdent();

      if (ident != null)
      {
        CrossRefLocation? xRefLocation = this.VarAddress.XRefLocation;
        // The location is added only when missing, so a repeated call does not register the same
        // place twice.
        if (xRefLocation != null && !ident.Locations.Contains((CrossRefLocation)xRefLocation))
        {
          ident.AddLocation((CrossRefLocation)xRefLocation);
        }

        if (ident is ISimpleAccess)
        {
          ISimpleAccess identSimpleAccess = (ISimpleAccess)ident;

          // content string that is lower case. The Lookup functions must be case insensitive.
          string strnew;
          if (!string.IsNullOrEmpty(identSimpleAccess.Display()))
          {
            strnew = identSimpleAccess.Display().ToLower(System.Globalization.CultureInfo.InvariantCulture);
          }
          else
          {
            // Unlike the setters, there is no third fallback; AbsDispString is lowered directly
            // here.
            strnew = identSimpleAccess.AbsDispString.ToLower(System.Globalization.CultureInfo.InvariantCulture);
          }
          if (!VatValidator.IsSyntaxErrorOperand(strnew, identSimpleAccess) || ((ident.IdentState & IdentState.Paa_Missing) > 0))
          {
            if (identSimpleAccess.SimAccModifier == SimpleAccessModifier.Peripheral)
            {
              int pPos = strnew.LastIndexOf(":p");
              if (pPos >= 0)
              {
                strnew = strnew.Remove(pPos, 2);
              }

              // The reference of the peripheral ident at this location is dropped so only the base
              // ident stays referenced here.
              if (xRefLocation != null)
              {
                // delete cross reference, since it is created implicitly.
                this.VarAddress.Line.Table.IdentAccess.DeleteReference(ident.RefId, xRefLocation);
              }
              // find the correct ident without :P-Access.
              // strnew which is lowercase is enough so that the lookup is performed.
              ident = this.VarAddress.Line.Table.IdentAccess.CreateIdent(strnew, xRefLocation);
            }
          }
        }
      }

      // Both strings are empty because the ident comes from a lookup, not from typed text.
      this.VarAddress.SetOperandIdentInternal(ident, string.Empty, string.Empty);

      mgr.CheckValuesAfterChange();

      this.VarAddress.Line.EnsureLastEmptyRow();
    }
    #endregion
  }
}
