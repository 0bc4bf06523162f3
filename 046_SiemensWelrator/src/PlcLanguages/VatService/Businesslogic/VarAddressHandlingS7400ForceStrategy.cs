using System;
using System.Linq;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.Internal;
using Siemens.Welrator.Lang.VatService.Businesslogic;

namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic
{
  /// <summary>
  /// Contains the overrides for data exchange of the force variable for S7-400.
  /// </summary>
  internal class VarAddressHandlingS7400ForceStrategy : VarAddressHandlingDefaultStrategy
  {
    internal VarAddressHandlingS7400ForceStrategy(VarAddress address)
      : base(address)
    {
    }

    #region Overrides of AData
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
      if (str == null)
      {
        throw new ArgumentNullException("str");
      }

      // ensure always lower case.
      string strNew = str.ToLower(System.Globalization.CultureInfo.InvariantCulture);
      string strOld = this.VarAddress.Line.DisplayAddressString.ToLower(System.Globalization.CultureInfo.InvariantCulture);
      string strSymbol = (this.Symbol == null) ? string.Empty : this.Symbol.ToLower(System.Globalization.CultureInfo.InvariantCulture);

      // Check current value with old value (FB-Instance may contain :P-Accesses)
      if (!string.IsNullOrEmpty(strNew))
      {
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
        // While the table is showing force values, the typed operand is kept exactly as parsed and
        // no ":P" form is built.
        if (TableIsExecutingShowForceValues)
        {
          // don't do anything because force is executed
        }
        else
        {
          // if the new address is a valid periphery address, it is recreated as periphery access with ":P".
          newIdent = RecreateAsPeripheryAccessIfNeeded(newIdent, ref str);
        }
      }

      // In S7-400 str may now end in ":p", the opposite of S7-300, which strips the suffix before
      // storing.
      this.VarAddress.SetOperandIdentInternal(newIdent, str, string.Empty);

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

      // if the new tag is a valid periphery address, it is recreated as periphery access with ":P".
      if (!TableIsExecutingShowForceValues && newIdent != null && newIdent is ISimpleAccess)
      {
        newIdent = RecreateAsPeripheryAccessIfNeeded(newIdent, ref str);
      }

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

      // Unlike the S7-300 variant, this clears line references before replacing the ident.
      this.VarAddress.Line.RemoveVarLineReferences();

      // Different address, so reset the values
      HandleValueOnAddressChange mgr = new HandleValueOnAddressChange(this.VarAddress.Line);
      // always uncheck values for all sub variables at once, therefore here we pass true too.
      // See HandleValueOnAddressChange constructor for details.
      mgr.UnCheckValuesBeforeChange(true);
      this.VarAddress.DeleteIdent();

      if (ident != null)
      {
        CrossRefLocation? xRefLocation = this.VarAddress.XRefLocation;
        if (xRefLocation != null && !ident.Locations.Contains((CrossRefLocation)xRefLocation))
        {
          ident.AddLocation((CrossRefLocation)xRefLocation);
        }

        if (!TableIsExecutingShowForceValues && ident is ISimpleAccess)
        {
          // if the ident is a valid periphery address, it is recreated as periphery access with ":P".
          string notUsed = string.Empty;
          // Runs after the location was added, so the new ":P" ident is created at the same
          // cross-reference location.
          ident = RecreateAsPeripheryAccessIfNeeded(ident, ref notUsed);
        }
      }

      this.VarAddress.SetOperandIdentInternal(ident, string.Empty, string.Empty);

      mgr.CheckValuesAfterChange();

      this.VarAddress.Line.EnsureLastEmptyRow();
    }
    #endregion

    /// <summary>
    /// Checks if the user created address is a valid periphery address and, if so,
    /// recreates the ident as periphery access with ":P".
    /// </summary>
    /// <remarks>
    /// Instead of simply removing the :p suffix in Beijing the user was always frustrated:
    /// He enters a valid symbol string, clicks elsewhere and the address is replaced with a similar but incomplete one.
    /// This confuses the user. So instead of removing the :P access we store it in the force operand.
    /// </remarks>
    /// <param name="ident">New detected unknown operand.</param>
    /// <param name="str">New address/tag string.</param>
    /// <returns>The ident for the address with ":P", or the given ident.</returns>
    public override IIdent RecreateAsPeripheryAccessIfNeeded(IIdent ident, ref string str)
    {
      if (ident == null)
      {
        throw new ArgumentNullException("ident");
      }

      if (str == null)
      {
        throw new ArgumentNullException("str");
      }

      // Only simple accesses have a range, width and modifier that can be checked for peripheral
      // support.
      if (!(ident is ISimpleAccess))
      {
        throw new ArgumentException("The Argument 'ident' must be a simple access to force periphery access.");
      }

      ISimpleAccess identSimpleAccess = (ISimpleAccess)ident;
      if (PeripheryAccessSupported(identSimpleAccess))
      {
        // content string that is lower case. The Lookup functions must be case insensitive.
        if (!string.IsNullOrEmpty(identSimpleAccess.Display()))
        {
          // Prefer the ident's own display form so the rebuilt ":p" string keeps its usual
          // spelling, for example "ib0" becomes "ib0:p".
          str = identSimpleAccess.Display().ToLower(System.Globalization.CultureInfo.InvariantCulture);
        }
        else if (!string.IsNullOrEmpty(identSimpleAccess.AbsDispString))
        {
          str = identSimpleAccess.AbsDispString.ToLower(System.Globalization.CultureInfo.InvariantCulture);
        }
        else
        {
          str = str.ToLower(System.Globalization.CultureInfo.InvariantCulture);
        }

        // append :P
        str += ":p";

        CrossRefLocation? xRefLocation = this.VarAddress.XRefLocation;
        // Drop the reference of the ident without ":P" so only the peripheral ident stays
        // registered at this location.
        if (xRefLocation != null)
        {
          // delete cross reference, since it is created implicitly.
          this.VarAddress.Line.Table.IdentAccess.DeleteReference(ident.RefId, xRefLocation);
        }
        // find the ident with :P-Access.
        ident = this.VarAddress.Line.Table.IdentAccess.CreateIdent(str, xRefLocation);
      }

      return ident;
    }

    /// <summary>
    /// Returns true for simple accesses with valid IIdent where no variable access is performed.
    /// </summary>
    /// <param name="simpleAccess">The simple access used by the address line.</param>
    /// <returns>True if the address is valid with no variable value modifier.</returns>
    internal static bool PeripheryAccessSupported(ISimpleAccess simpleAccess)
    {
      if (simpleAccess == null)
      {
        throw new ArgumentNullException("simpleAccess");
      }

      // Always return immediately, in order to avoid huge if-statement.

      // No peripheral access:
      if (simpleAccess.Range != OperandRange.Input && simpleAccess.Range != OperandRange.Output)
      {
        // Only inputs and outputs have a peripheral form; memory, timers and similar ranges never
        // do.
        return false;
      }
      
      // Invalid operands must not be forceable.
      if (!((IIdent)simpleAccess).IsValid())
      {
        return false;
      }

      // Does not support variable access.
      if (simpleAccess.Width == OperandWidth.Variable)
      {
        // Variable-width accesses have no fixed size to read from the peripheral area.
        return false;
      }

      // Also check the type is supported.
      if (!VatValidator.IsOperandTypeSupported(simpleAccess.Type.TypeClass))
      {
        return false;
      }

      // Only bit, byte, word, dword and lword sizes are supported.
      switch (simpleAccess.BitSize)
      {
        // Widths other than 1, 8, 16, 32 or 64 bits, such as strings or arrays, end in the default
        // and are rejected.
        case 1: // bool/bit
        case 8: // byte/char
        case 16: // int/word/
        case 32: // dint/dword/real
        case 64: // lint/lword/lreal/dt/time
          {
            // Only accesses without modifier support periphery access using :P suffix.
            if (simpleAccess.SimAccModifier != SimpleAccessModifier.None)
            {
              return false;
            }
            break;
          }
        default:
          {
            return false;
          }
      }

      // periphery access is supported.
      return true;
    }
  }
}
