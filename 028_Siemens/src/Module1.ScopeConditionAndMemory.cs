internal partial class Module1 {
  /// <summary>
  /// Converts a PlusScope to the UmPlusScope with the same numeric value by casting the number
  /// across. Values 0 to 8 and 10 to 18 each have a case, so for example (PlusScope)12 returns
  /// (UmPlusScope)12. Value 9 and any value outside 0 to 18 end in the exception below, so
  /// (PlusScope)9 and (PlusScope)19 both throw MC7plusException rather than returning a default.
  /// </summary>
  internal static Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusScope ToUmScope(Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusScope scope)
  {
    switch (scope)
    {
      case (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusScope)0:
      return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusScope)0;
      case (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusScope)1:
      return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusScope)1;
      case (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusScope)2:
      return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusScope)2;
      case (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusScope)3:
      return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusScope)3;
      case (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusScope)4:
      return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusScope)4;
      case (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusScope)5:
      return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusScope)5;
      case (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusScope)6:
      return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusScope)6;
      case (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusScope)7:
      return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusScope)7;
      case (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusScope)8:
      return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusScope)8;
      case (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusScope)9:
      // Value 9 is the only number in the range without a return: break leaves the switch and
      // control reaches the throw, just as an unlisted value does.
      break;
      case (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusScope)10:
      return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusScope)10;
      case (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusScope)11:
      return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusScope)11;
      case (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusScope)12:
      return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusScope)12;
      case (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusScope)13:
      return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusScope)13;
      case (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusScope)14:
      return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusScope)14;
      case (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusScope)15:
      return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusScope)15;
      case (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusScope)16:
      return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusScope)16;
      case (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusScope)17:
      return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusScope)17;
      case (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusScope)18:
      return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusScope)18;
    }
    // Reached only when no case returned: for value 9, or for any number cast into the enum that
    // has no case here, such as 19 or -1.
    throw new Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus.MC7plusException("Enum value not handled");
  }

  /// <summary>
  /// Maps each PlusLocation numeric value from 0 to 7 to the UmPlusLocation.type with the same
  /// number, so (PlusLocation)3 gives type 3. Any other number, including one cast into the enum
  /// from an int, is rejected by the throw after the switch instead of being passed on as an
  /// unchecked value.
  /// </summary>
  internal static Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusLocation.type ToUmLocationType(Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusLocation location)
  {
    switch (location)
    {
      case (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusLocation)0:
      return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusLocation.type)0;
      case (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusLocation)1:
      return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusLocation.type)1;
      case (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusLocation)2:
      return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusLocation.type)2;
      case (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusLocation)3:
      return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusLocation.type)3;
      case (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusLocation)4:
      return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusLocation.type)4;
      case (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusLocation)5:
      return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusLocation.type)5;
      case (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusLocation)6:
      return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusLocation.type)6;
      case (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusLocation)7:
      return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusLocation.type)7;
    }
    // Only values above 7 or below 0 get here, because every number from 0 to 7 returns inside the
    // switch.
    throw new Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus.MC7plusException("Enum value not handled");
  }


  /// <summary>
  /// Converts an UmPlusCondition to the PlusCondition with the same number, covering every value
  /// from 0 to 32, for example (UmPlusCondition)20 to (PlusCondition)20. It is the inverse of
  /// ToUmCondition, which covers the same 33 values. Converting one way and then back therefore
  /// returns the starting value for any number in 0 to 32.
  /// </summary>
  internal static Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusCondition ToPlusCondition(Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusCondition condition)
  {
    switch (condition)
    {
      case (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusCondition)0:
      return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusCondition)0;
      case (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusCondition)1:
      return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusCondition)1;
      case (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusCondition)2:
      return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusCondition)2;
      case (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusCondition)3:
      return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusCondition)3;
      case (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusCondition)4:
      return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusCondition)4;
      case (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusCondition)5:
      return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusCondition)5;
      case (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusCondition)6:
      return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusCondition)6;
      case (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusCondition)7:
      return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusCondition)7;
      case (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusCondition)8:
      return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusCondition)8;
      case (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusCondition)9:
      return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusCondition)9;
      case (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusCondition)10:
      return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusCondition)10;
      case (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusCondition)11:
      return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusCondition)11;
      case (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusCondition)12:
      return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusCondition)12;
      case (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusCondition)13:
      return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusCondition)13;
      case (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusCondition)14:
      return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusCondition)14;
      case (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusCondition)15:
      return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusCondition)15;
      case (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusCondition)16:
      return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusCondition)16;
      case (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusCondition)17:
      return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusCondition)17;
      case (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusCondition)18:
      return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusCondition)18;
      case (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusCondition)19:
      return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusCondition)19;
      case (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusCondition)20:
      return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusCondition)20;
      case (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusCondition)21:
      return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusCondition)21;
      case (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusCondition)22:
      return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusCondition)22;
      case (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusCondition)23:
      return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusCondition)23;
      case (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusCondition)24:
      return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusCondition)24;
      case (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusCondition)25:
      return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusCondition)25;
      case (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusCondition)26:
      return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusCondition)26;
      case (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusCondition)27:
      return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusCondition)27;
      case (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusCondition)28:
      return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusCondition)28;
      case (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusCondition)29:
      return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusCondition)29;
      case (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusCondition)30:
      return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusCondition)30;
      case (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusCondition)31:
      return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusCondition)31;
      case (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusCondition)32:
      return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusCondition)32;
    }
    // A value of 33 or more, or a negative one, has no case and raises MC7plusException here
    // rather than producing a value the other enum may not define.
    throw new Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus.MC7plusException("Enum value not handled");
  }

  /// <summary>
  /// Converts a PlusCondition to the UmPlusCondition with the same number, for each value from 0 to
  /// 32. Because ToPlusCondition handles exactly the same numbers, the two methods form a matching
  /// pair. A value added to one enum needs a case in both methods, or the round trip throws for it.
  /// </summary>
  internal static Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusCondition ToUmCondition(Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusCondition condition)
  {
    switch (condition)
    {
      case (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusCondition)0:
      return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusCondition)0;
      case (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusCondition)1:
      return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusCondition)1;
      case (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusCondition)2:
      return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusCondition)2;
      case (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusCondition)3:
      return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusCondition)3;
      case (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusCondition)4:
      return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusCondition)4;
      case (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusCondition)5:
      return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusCondition)5;
      case (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusCondition)6:
      return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusCondition)6;
      case (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusCondition)7:
      return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusCondition)7;
      case (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusCondition)8:
      return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusCondition)8;
      case (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusCondition)9:
      return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusCondition)9;
      case (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusCondition)10:
      return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusCondition)10;
      case (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusCondition)11:
      return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusCondition)11;
      case (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusCondition)12:
      return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusCondition)12;
      case (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusCondition)13:
      return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusCondition)13;
      case (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusCondition)14:
      return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusCondition)14;
      case (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusCondition)15:
      return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusCondition)15;
      case (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusCondition)16:
      return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusCondition)16;
      case (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusCondition)17:
      return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusCondition)17;
      case (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusCondition)18:
      return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusCondition)18;
      case (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusCondition)19:
      return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusCondition)19;
      case (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusCondition)20:
      return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusCondition)20;
      case (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusCondition)21:
      return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusCondition)21;
      case (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusCondition)22:
      return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusCondition)22;
      case (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusCondition)23:
      return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusCondition)23;
      case (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusCondition)24:
      return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusCondition)24;
      case (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusCondition)25:
      return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusCondition)25;
      case (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusCondition)26:
      return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusCondition)26;
      case (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusCondition)27:
      return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusCondition)27;
      case (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusCondition)28:
      return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusCondition)28;
      case (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusCondition)29:
      return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusCondition)29;
      case (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusCondition)30:
      return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusCondition)30;
      case (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusCondition)31:
      return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusCondition)31;
      case (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusCondition)32:
      return (Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.UmPlusCondition)32;
    }
    // Any number outside 0 to 32 ends here, so a caller gets an exception instead of a silent
    // cast.
    throw new Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus.MC7plusException("Enum value not handled");
  }

  /// <summary>
  /// Passes crc to atc first, in every case, and only then tests bit 0 of flags. Flags 1 or 3 also
  /// hand the pointer to delete, while flags 0 or 2 leave the memory in place; the other bits are
  /// never tested. The same pointer is returned whichever branch runs, so the caller has to know
  /// from its own flags whether the storage was handed to delete.
  /// </summary>
  internal static unsafe void* DisposeCrc32(CRC32* crc, uint flags)
  {
    atc(crc);
    if ((flags & 1U) != 0U)
    {
      delete((void*)crc);
    }
    return (void*)crc;
  }

  /// <summary>
  /// Placement form of new: size and tag are ignored and _Where is returned unchanged, so the
  /// object is built in storage the caller already owns. Nothing is allocated, and the caller must
  /// supply storage of at least size bytes. The tag's type is what makes this overload differ from
  /// the others in this class.
  /// </summary>
  internal static unsafe void* @new(ulong size, void* _Where, z.__clr_placement_new_t tag)
  {
    return _Where;
  }

  /// <summary>
  /// Returns long.MaxValue, 2^63 - 1, the largest difference two pointers can have as a signed
  /// 64-bit value.
  /// </summary>
  internal static long MaxPtrDiff()
  {
    return 9223372036854775807;
  }

  internal static unsafe void ReleaseContainerBase(std._Container_base0* container, std._Fake_allocator* allocator)
  {
  }


  /// <summary>
  /// Reinterprets the encoder's address as a MemoryView pointer and passes it to ajj, the same call
  /// ReleaseBuffer makes. The encoder's storage is therefore released through the MemoryView path;
  /// the cast changes only the pointer type, not the address.
  /// </summary>
  internal static unsafe void DestroyEncoder(DataAddressEncoderUm* encoder)
  {
    ajj((MemoryView*)encoder);
  }

  /// <summary>
  /// Copies the first 8 bytes at view, read as one long, into the first 8 bytes at result, then
  /// returns result. The call can be nested in a larger expression. Both pointers must refer to at
  /// least 8 readable or writable bytes.
  /// </summary>
  internal static unsafe PointerHolder* CopyPointerValue(MemoryView* view, PointerHolder* result)
  {
    *(long*)result = *(long*)view;
    return result;
  }

  /// <summary>
  /// All of the work is delegated to ajo with the same four arguments. The result pointer is then
  /// returned so the caller can use the filled holder directly.
  /// </summary>
  internal static unsafe PointerHolder* ConstructFromValue(MemoryView* view, PointerHolder* result, OffsetValue _Where, byte* _Val)
  {
    ajo(view, result, _Where, _Val);
    return result;
  }

  /// <summary>
  /// The view is handed to ajj unchanged; DestroyEncoder reaches the same call after casting its
  /// encoder.
  /// </summary>
  internal static unsafe void ReleaseBuffer(MemoryView* view)
  {
    ajj(view);
  }

  /// <summary>
  /// Writes pointer into the first pointer-sized slot of holder and returns holder. The container
  /// argument is never read, so any value, including null, gives the same result.
  /// </summary>
  internal static unsafe PointerHolder* AssignPointer(PointerHolder* holder, byte* pointer, std._Container_base0* container)
  {
    *(byte**)holder = pointer;
    return holder;
  }

  /// <summary>
  /// Only the pointer type changes: the returned Allocator pointer has the same address as view,
  /// and no memory is read or written.
  /// </summary>
  internal static unsafe Allocator* AsDxPointer(MemoryView* view)
  {
    return (Allocator*)view;
  }

  /// <summary>
  /// Reinterprets the adapter's address as an Allocator pointer without reading it; AsDxFromAdapter
  /// does exactly the same.
  /// </summary>
  internal static unsafe Allocator* AsDxPointerFromDy(AllocatorAdapter* adapter)
  {
    return (Allocator*)adapter;
  }

  /// <summary>
  /// Identity: returns _Val unchanged, so the caller keeps the same alias pointer it passed in.
  /// </summary>
  internal static unsafe PointerAlias* ForwardPointerAlias(PointerAlias* _Val)
  {
    return _Val;
  }

  internal static unsafe void DestroyRange(byte* _First, byte* _Last, Allocator* _Al)
  {
  }

  internal static unsafe void DestroyDeallocator(Deallocator* deallocator)
  {
  }

  /// <summary>
  /// Stores _Ptr into the first pointer-sized slot of result and returns result. The view is not
  /// read, so this behaves like AssignPointer apart from its extra argument.
  /// </summary>
  internal static unsafe PointerHolder* AssignFromPointer(MemoryView* view, PointerHolder* result, byte* _Ptr)
  {
    *(byte**)result = _Ptr;
    return result;
  }

  internal static unsafe void ReserveRange(MemoryView* view, byte* first, byte* last)
  {
  }

  internal static unsafe Allocator* ReturnAllocator(Allocator* allocator)
  {
    return allocator;
  }

  /// <summary>
  /// Identity forward of a byte pointer, like ForwardValue, ForwardPtr, ForwardArg and
  /// ForwardArgPlain below; each returns its argument untouched.
  /// </summary>
  internal static unsafe byte* ForwardArgument(byte* _Arg)
  {
    return _Arg;
  }

  internal static unsafe byte* ForwardValue(byte* _Val)
  {
    return _Val;
  }

  internal static unsafe byte* ForwardPtr(byte* _Ptr)
  {
    return _Ptr;
  }

  internal static unsafe byte* ForwardArg(byte* _Arg)
  {
    return _Arg;
  }

  /// <summary>
  /// Copies one byte from value to _Ptr. The allocator is never read, so a null allocator works as
  /// long as both byte pointers are valid.
  /// </summary>
  internal static unsafe void StoreByte(Allocator* allocator, byte* _Ptr, byte* value)
  {
    *_Ptr = *value;
  }

  /// <summary>
  /// Delegates the copy of the range from _First to _Last into _Dest to akq and returns whatever
  /// pointer akq returns.
  /// </summary>
  internal static unsafe byte* CopyBytes(byte* _First, byte* _Last, byte* _Dest)
  {
    return akq(_First, _Last, _Dest);
  }

  internal static unsafe void DestroyElement(Allocator* allocator, byte* _Ptr)
  {
  }

  /// <summary>
  /// Returns long.MaxValue as an unsigned value, not ulong.MaxValue. The result is the same for
  /// every view, so the view argument has no effect.
  /// </summary>
  internal static unsafe ulong MaxAllocationSize(MemoryView* view)
  {
    return 9223372036854775807;
  }


  /// <summary>
  /// Same reinterpretation as AsDxPointer: the view's address is returned typed as an Allocator
  /// pointer.
  /// </summary>
  internal static unsafe Allocator* AsDxFromMemoryView(MemoryView* view)
  {
    return (Allocator*)view;
  }

  /// <summary>
  /// Returns ulong.MaxValue, 2^64 - 1, for any allocator, including null, because the argument is
  /// not read.
  /// </summary>
  internal static unsafe ulong MaxUnsignedValue(Allocator* allocator)
  {
    return 18446744073709551615;
  }

  internal static unsafe Allocator* AsDxFromAdapter(AllocatorAdapter* adapter)
  {
    return (Allocator*)adapter;
  }

  /// <summary>
  /// Same single-byte copy as StoreByte, with the allocator likewise ignored.
  /// </summary>
  internal static unsafe void StoreByteCopy(Allocator* allocator, byte* _Ptr, byte* value)
  {
    *_Ptr = *value;
  }

  /// <summary>
  /// Copies the byte at value into _Obj; both pointers must be valid for one byte.
  /// </summary>
  internal static unsafe void AssignByteValue(byte* _Obj, byte* value)
  {
    *_Obj = *value;
  }

  internal static unsafe byte* ForwardArgPlain(byte* _Arg)
  {
    return _Arg;
  }

  /// <summary>
  /// Dereferences _Val once and returns the pointer stored there; _Val itself must not be null.
  /// </summary>
  internal static unsafe byte* ReadPointer(byte** _Val)
  {
    return *_Val;
  }

  /// <summary>
  /// Reads the 8 bytes at _Count as a long and casts them to ulong. This keeps the same bits, so a
  /// stored 10 becomes a request for 10 bytes. The count is then passed on to AllocateBlock, so a
  /// count of 0 yields null.
  /// </summary>
  internal static unsafe byte* AllocateFromCount(Allocator* _Al, ulong* _Count)
  {
    return AllocateBlock(_Al, (ulong)(*(long*)_Count));
  }

  /// <summary>
  /// First calls ala on the range, then computes the return value by pointer arithmetic as _Dest +
  /// (_Last - _First), not from anything ala returns. For example, _First at 100, _Last at 116 and
  /// _Dest at 200 give 216, the position just past the 16 bytes copied. The allocator argument is
  /// never used.
  /// </summary>
  internal static unsafe byte* CopyRangeAdvance(byte* _First, byte* _Last, byte* _Dest, Allocator* _Al)
  {
    ala(_First, _Last, _Dest);
    return (byte*)((nint)(void*)_Last - (nint)(void*)_First + (nint)_Dest);
  }

  /// <summary>
  /// Returns the byte pointer stored at _It, one level of indirection removed.
  /// </summary>
  internal static unsafe byte* DerefIterator(byte** _It)
  {
    return *_It;
  }

  /// <summary>
  /// Both values are read as 64-bit integers and compared as unsigned, so a stored value with the
  /// top bit set counts as larger than any value without it. The method returns one of the two
  /// pointers, not a copy of the value. Ties go to _Left because the test is &gt;=. For example,
  /// left 5 and right 5 gives _Left, while left 7 and right 3 gives _Right.
  /// </summary>
  internal static unsafe ulong* PickSmaller(ulong* _Left, ulong* _Right)
  {
    ulong* smaller;
    if ((ulong)(*(long*)_Right) >= (ulong)(*(long*)_Left))
    {
      smaller = _Left;
    }
    else
    {
      smaller = _Right;
    }
    return smaller;
  }

  internal static unsafe void ResetValueHolder(ValueHolder* holder)
  {
  }

  internal static unsafe byte* AllocateBlock(Allocator* allocator, ulong _Count)
  {
    void* block;
    if (_Count == 0)
    {
      block = null;
    }
    else if (_Count >= 4096)
    {
      block = ahs(_Count);
    }
    else
    {
      block = @new(_Count);
    }
    return (byte*)block;
  }

  /// <summary>
  /// Identity: the count passes through unchanged.
  /// </summary>
  internal static ulong ForwardCount(ulong _Count)
  {
    return _Count;
  }

  internal static unsafe void* PlaceAtAd(ulong size, void* _Where, ad.__clr_placement_new_t tag)
  {
    return _Where;
  }

  /// <summary>
  /// Reads the first 4 bytes of the detector as an int and returns that value.
  /// </summary>
  internal static unsafe int GetLanguageLevel(UmLanguageLevelDetector* detector)
  {
    return *(int*)detector;
  }

  /// <summary>
  /// Writes 0 into the same 4 bytes that GetLanguageLevel reads, so a later GetLanguageLevel on
  /// this detector returns 0. Returns the detector pointer so calls can be chained.
  /// </summary>
  internal static unsafe UmLanguageLevelDetector* ResetLanguageLevel(UmLanguageLevelDetector* detector)
  {
    *(int*)detector = 0;
    return detector;
  }

  internal static unsafe void* @new(ulong size, void* _Where, c.__clr_placement_new_t tag)
  {
    return _Where;
  }

  /// <summary>
  /// Returns target without reading source, so target's contents stay as they were. Code that needs
  /// source's data in target gets nothing from this call.
  /// </summary>
  [System.Runtime.CompilerServices.SpecialName]
  internal static unsafe FdHandle* AssignFdHandle(FdHandle* target, FdHandle* source)
  {
    return target;
  }

  /// <summary>
  /// Same shape as AssignFdHandle: source is not read and the target pointer is returned unchanged.
  /// </summary>
  [System.Runtime.CompilerServices.SpecialName]
  internal static unsafe FeHandle* AssignFeHandle(FeHandle* target, FeHandle* source)
  {
    return target;
  }

  /// <summary>
  /// Placement overload selected by its tag type; size and tag are ignored and _Where is returned
  /// as given.
  /// </summary>
  internal static unsafe void* @new(ulong size, void* _Where, h.__clr_placement_new_t tag)
  {
    return _Where;
  }
}
