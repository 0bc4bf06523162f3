/*
 * Builds two read-only lookup tables, one for classic and one for plus controllers, that map a
 * TypeClass to the list of TypeClasses grouped with it for the weak data type check. Each table is
 * first filled in a local PEDictionary and then wrapped in a ReadOnlyDictionary, which is assigned
 * to a static member of this partial class. Every array starts with its own key, followed by the
 * other type classes listed for it.
 */
#region Usings
using System.Collections.ObjectModel;

using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

#endregion

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck
{
  internal static partial class SyntaxCheckConstants
  {
    #region Private Methods

    /// <summary>
    /// Fills the weak data type check tables for classic and plus controllers.
    /// </summary>
    private static void InitWeakTypeCheckV12()
    {
      // Each array lists the key first, so a lookup for a type always includes that type itself.
      var classicDic = new PEDictionary<TypeClass, TypeClass[]>();
      classicDic.Add(TypeClass.Dint, new[] { TypeClass.Dint, TypeClass.Int, TypeClass.Udint });
      classicDic.Add(TypeClass.Bool, new[] { TypeClass.Bool, TypeClass.Byte });
      classicDic.Add(TypeClass.Int, new[] { TypeClass.Int, TypeClass.Dint, TypeClass.Udint, TypeClass.Uint });
      classicDic.Add(TypeClass.Byte, new[] { TypeClass.Byte, TypeClass.Bool, TypeClass.Word, TypeClass.Sint });
      classicDic.Add(TypeClass.Real, new[] { TypeClass.Real, TypeClass.Lreal });
      classicDic.Add(TypeClass.Udint, new[] { TypeClass.Udint, TypeClass.Dint, TypeClass.Int });
      classicDic.Add(TypeClass.Word, new[] { TypeClass.Word, TypeClass.Byte });
      classicDic.Add(TypeClass.Sint, new[] { TypeClass.Sint, TypeClass.Byte });
      classicDic.Add(TypeClass.Uint, new[] { TypeClass.Uint, TypeClass.Int });
      classicDic.Add(TypeClass.Lreal, new[] { TypeClass.Lreal, TypeClass.Real });
      // The wrapper is built from the local dictionary, and only the wrapper is stored.
      WeakDataTypeCheckClassicV12 = new ReadOnlyDictionary<TypeClass, TypeClass[]>(classicDic);

      // The plus table has every key of the classic table, and each of those rows contains all of
      // the classic row's entries and sometimes more: Int adds S5Time and Date, and Real adds
      // Float and AnyReal.
      var plusDic = new PEDictionary<TypeClass, TypeClass[]>();
      plusDic.Add(TypeClass.Lword, new[] { TypeClass.Lword, TypeClass.Lint });
      plusDic.Add(TypeClass.S5Time, new[] { TypeClass.S5Time, TypeClass.Int });
      plusDic.Add(TypeClass.Ltime, new[] { TypeClass.Ltime, TypeClass.Lint, TypeClass.Ltod });
      plusDic.Add(TypeClass.Dint, new[] { TypeClass.Dint, TypeClass.Int, TypeClass.Udint });
      plusDic.Add(TypeClass.Bool, new[] { TypeClass.Bool, TypeClass.Byte });
      plusDic.Add(TypeClass.Float, new[] { TypeClass.Float, TypeClass.Real });
      plusDic.Add(TypeClass.Ulint, new[] { TypeClass.Ulint, TypeClass.Lint });
      plusDic.Add(TypeClass.Date, new[] { TypeClass.Date, TypeClass.Int });
      plusDic.Add(TypeClass.Usint, new[] { TypeClass.Usint, TypeClass.Byte, TypeClass.Sint, TypeClass.Char });
      plusDic.Add(TypeClass.AnyReal, new[] { TypeClass.AnyReal, TypeClass.Real, TypeClass.Lreal });
      // Lint lists Lword, Ltime, Ulint, Ltod and Ldate, but not Ldt, even though the Ldt row lists
      // Lint.
      plusDic.Add(TypeClass.Lint, new[] { TypeClass.Lint, TypeClass.Lword, TypeClass.Ltime, TypeClass.Ulint, TypeClass.Ltod, TypeClass.Ldate });
      plusDic.Add(TypeClass.Int, new[] { TypeClass.Int, TypeClass.S5Time, TypeClass.Dint, TypeClass.Date, TypeClass.Udint, TypeClass.Uint });
      plusDic.Add(TypeClass.Byte, new[] { TypeClass.Byte, TypeClass.Bool, TypeClass.Usint, TypeClass.Word, TypeClass.Sint, TypeClass.Char });
      plusDic.Add(TypeClass.Real, new[] { TypeClass.Real, TypeClass.Float, TypeClass.AnyReal, TypeClass.Lreal });
      plusDic.Add(TypeClass.Ltod, new[] { TypeClass.Ltod, TypeClass.Ltime, TypeClass.Lint });
      plusDic.Add(TypeClass.Udint, new[] { TypeClass.Udint, TypeClass.Dint, TypeClass.Int });
      plusDic.Add(TypeClass.Word, new[] { TypeClass.Word, TypeClass.Byte });
      plusDic.Add(TypeClass.Ldate, new[] { TypeClass.Ldate, TypeClass.Lint });
      plusDic.Add(TypeClass.Sint, new[] { TypeClass.Sint, TypeClass.Usint, TypeClass.Byte });
      plusDic.Add(TypeClass.Ldt, new[] { TypeClass.Ldt, TypeClass.Ltime, TypeClass.Ulint, TypeClass.Lint });
      // The rows are not always mirrored: Uint lists Dint here, but the Dint row does not list
      // Uint. A check from the other side can therefore give a different answer.
      plusDic.Add(TypeClass.Uint, new[] { TypeClass.Uint, TypeClass.Dint, TypeClass.Date, TypeClass.Int });
      plusDic.Add(TypeClass.Char, new[] { TypeClass.Char, TypeClass.Usint, TypeClass.Byte });
      plusDic.Add(TypeClass.Lreal, new[] { TypeClass.Lreal, TypeClass.AnyReal, TypeClass.Real });
      // Lreal's row includes AnyReal, and AnyReal's row includes Lreal, so these two are grouped
      // in both directions.
      WeakDataTypeCheckPlusV12 = new ReadOnlyDictionary<TypeClass, TypeClass[]>(plusDic);
    }

    #endregion Private Methods
  }
}
