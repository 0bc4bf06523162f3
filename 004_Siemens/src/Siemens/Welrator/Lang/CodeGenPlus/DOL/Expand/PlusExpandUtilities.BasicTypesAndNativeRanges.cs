/*
 * Builds two lookup tables keyed by TypeClass, filled once by a static constructor before any
 * static member of PlusExpandUtilities is first used. One table gives each listed TypeClass a
 * Location value. The other folds a TypeClass onto a basic TypeClass, and each of those targets is
 * itself a key that maps to itself. Both are internal static fields, so every instance and any
 * code with internal access reads the same data. Every key of the basic-type table also appears in
 * the Location table, but not the reverse, so readers of the basic-type table must handle missing
 * keys.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.CodeGenPlus.DOL.MC7Plus;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.Shared;
using Siemens.Welrator.Lang.CodeGenPlus.Diagnostics;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.PlusExpandService;
using TypeClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass;

namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand;

public partial class PlusExpandUtilities : IPlusExpandUtilities
{
	/// <summary>
	/// Maps a TypeClass to its listed Location, and many keys may share one Location. Unlisted
	/// keys, for example 13 and 15, are absent: an indexer read throws KeyNotFoundException and
	/// TryGetValue returns false.
	/// </summary>
	internal static Dictionary<TypeClass, Location> s_NativeRangeForTypeFC;

	/// <summary>
	/// Folds a TypeClass onto a basic TypeClass: 3 maps to 2, 7 and 8 map to 6, and 14 and 48 map
	/// to 51. The targets are 0, 1, 2, 4, 6, 20, 22, 38, 51 and 67, and each maps to itself, so
	/// looking up a result again returns the same value.
	/// </summary>
	internal static Dictionary<TypeClass, TypeClass> s_BasicTypes;

	/// <summary>
	/// The runtime runs this once, in a thread-safe way, before the first static access, so readers
	/// never see a half-filled table. If any Add throws, the type fails to initialize, and every
	/// later use of its statics throws TypeInitializationException.
	/// </summary>
	static PlusExpandUtilities()
	{
		s_BasicTypes = new Dictionary<TypeClass, TypeClass>();
		s_NativeRangeForTypeFC = new Dictionary<TypeClass, Location>();

		// Dictionary.Add throws ArgumentException on a repeated key, so each TypeClass may appear
		// only once in this list. A new entry must use a key that is not already present, or the
		// whole type fails to initialize.
		s_NativeRangeForTypeFC.Add((TypeClass)0, (Location)0);
		s_NativeRangeForTypeFC.Add((TypeClass)1, (Location)2);
		s_NativeRangeForTypeFC.Add((TypeClass)2, (Location)3);
		s_NativeRangeForTypeFC.Add((TypeClass)3, (Location)3);
		s_NativeRangeForTypeFC.Add((TypeClass)4, (Location)4);
		s_NativeRangeForTypeFC.Add((TypeClass)5, (Location)4);
		s_NativeRangeForTypeFC.Add((TypeClass)6, (Location)5);
		s_NativeRangeForTypeFC.Add((TypeClass)7, (Location)5);
		s_NativeRangeForTypeFC.Add((TypeClass)8, (Location)7);
		s_NativeRangeForTypeFC.Add((TypeClass)9, (Location)4);
		s_NativeRangeForTypeFC.Add((TypeClass)10, (Location)5);
		s_NativeRangeForTypeFC.Add((TypeClass)11, (Location)5);
		s_NativeRangeForTypeFC.Add((TypeClass)12, (Location)4);
		s_NativeRangeForTypeFC.Add((TypeClass)14, (Location)1);
		s_NativeRangeForTypeFC.Add((TypeClass)16, (Location)1);
		s_NativeRangeForTypeFC.Add((TypeClass)17, (Location)1);
		s_NativeRangeForTypeFC.Add((TypeClass)18, (Location)0);
		s_NativeRangeForTypeFC.Add((TypeClass)19, (Location)1);
		s_NativeRangeForTypeFC.Add((TypeClass)20, (Location)1);
		s_NativeRangeForTypeFC.Add((TypeClass)21, (Location)1);
		s_NativeRangeForTypeFC.Add((TypeClass)22, (Location)1);
		s_NativeRangeForTypeFC.Add((TypeClass)23, (Location)4);
		s_NativeRangeForTypeFC.Add((TypeClass)24, (Location)4);
		s_NativeRangeForTypeFC.Add((TypeClass)25, (Location)4);
		s_NativeRangeForTypeFC.Add((TypeClass)26, (Location)4);
		s_NativeRangeForTypeFC.Add((TypeClass)27, (Location)1);
		// Keys need not be in numeric order: 79 sits between 27 and 28 here, and lookups depend
		// only on the key.
		s_NativeRangeForTypeFC.Add((TypeClass)79, (Location)1);
		s_NativeRangeForTypeFC.Add((TypeClass)28, (Location)4);
		s_NativeRangeForTypeFC.Add((TypeClass)29, (Location)4);
		s_NativeRangeForTypeFC.Add((TypeClass)30, (Location)1);
		s_NativeRangeForTypeFC.Add((TypeClass)70, (Location)1);
		s_NativeRangeForTypeFC.Add((TypeClass)71, (Location)1);
		s_NativeRangeForTypeFC.Add((TypeClass)68, (Location)1);
		s_NativeRangeForTypeFC.Add((TypeClass)69, (Location)1);
		s_NativeRangeForTypeFC.Add((TypeClass)31, (Location)1);
		s_NativeRangeForTypeFC.Add((TypeClass)72, (Location)1);
		s_NativeRangeForTypeFC.Add((TypeClass)74, (Location)1);
		s_NativeRangeForTypeFC.Add((TypeClass)75, (Location)1);
		s_NativeRangeForTypeFC.Add((TypeClass)78, (Location)1);
		s_NativeRangeForTypeFC.Add((TypeClass)73, (Location)1);
		s_NativeRangeForTypeFC.Add((TypeClass)36, (Location)0);
		s_NativeRangeForTypeFC.Add((TypeClass)37, (Location)1);
		s_NativeRangeForTypeFC.Add((TypeClass)45, (Location)1);
		s_NativeRangeForTypeFC.Add((TypeClass)39, (Location)1);
		s_NativeRangeForTypeFC.Add((TypeClass)46, (Location)1);
		s_NativeRangeForTypeFC.Add((TypeClass)32, (Location)4);
		s_NativeRangeForTypeFC.Add((TypeClass)33, (Location)4);
		// Values such as 255 and 253 are ordinary keys here, since a cast to an enum accepts any
		// value of its underlying type.
		s_NativeRangeForTypeFC.Add((TypeClass)255, (Location)0);
		s_NativeRangeForTypeFC.Add((TypeClass)253, (Location)0);
		s_NativeRangeForTypeFC.Add((TypeClass)55, (Location)3);
		s_NativeRangeForTypeFC.Add((TypeClass)52, (Location)3);
		s_NativeRangeForTypeFC.Add((TypeClass)53, (Location)4);
		s_NativeRangeForTypeFC.Add((TypeClass)54, (Location)5);
		s_NativeRangeForTypeFC.Add((TypeClass)51, (Location)6);
		s_NativeRangeForTypeFC.Add((TypeClass)50, (Location)6);
		s_NativeRangeForTypeFC.Add((TypeClass)49, (Location)6);
		s_NativeRangeForTypeFC.Add((TypeClass)56, (Location)3);
		s_NativeRangeForTypeFC.Add((TypeClass)57, (Location)4);
		s_NativeRangeForTypeFC.Add((TypeClass)58, (Location)5);
		s_NativeRangeForTypeFC.Add((TypeClass)59, (Location)6);
		s_NativeRangeForTypeFC.Add((TypeClass)48, (Location)7);
		s_NativeRangeForTypeFC.Add((TypeClass)38, (Location)5);
		s_NativeRangeForTypeFC.Add((TypeClass)60, (Location)5);
		s_NativeRangeForTypeFC.Add((TypeClass)64, (Location)6);
		s_NativeRangeForTypeFC.Add((TypeClass)65, (Location)6);
		s_NativeRangeForTypeFC.Add((TypeClass)67, (Location)1);
		s_NativeRangeForTypeFC.Add((TypeClass)34, (Location)0);
		s_NativeRangeForTypeFC.Add((TypeClass)35, (Location)0);
		s_NativeRangeForTypeFC.Add((TypeClass)62, (Location)1);
		s_NativeRangeForTypeFC.Add((TypeClass)96, (Location)1);
		s_NativeRangeForTypeFC.Add((TypeClass)97, (Location)1);
		// Keys 176 through 183 all have Location 5 and all fold to TypeClass 6 in s_BasicTypes.
		// TypeClass 6 also has Location 5, so for this group a type and its basic type agree.
		s_NativeRangeForTypeFC.Add((TypeClass)176, (Location)5);
		s_NativeRangeForTypeFC.Add((TypeClass)177, (Location)5);
		s_NativeRangeForTypeFC.Add((TypeClass)182, (Location)5);
		s_NativeRangeForTypeFC.Add((TypeClass)181, (Location)5);
		s_NativeRangeForTypeFC.Add((TypeClass)178, (Location)5);
		s_NativeRangeForTypeFC.Add((TypeClass)179, (Location)5);
		s_NativeRangeForTypeFC.Add((TypeClass)180, (Location)5);
		s_NativeRangeForTypeFC.Add((TypeClass)183, (Location)5);
		s_NativeRangeForTypeFC.Add((TypeClass)63, (Location)1);
		s_NativeRangeForTypeFC.Add((TypeClass)66, (Location)6);
		s_NativeRangeForTypeFC.Add((TypeClass)61, (Location)4);
		s_NativeRangeForTypeFC.Add((TypeClass)98, (Location)1);
		s_NativeRangeForTypeFC.Add((TypeClass)99, (Location)1);
		s_NativeRangeForTypeFC.Add((TypeClass)100, (Location)1);
		s_NativeRangeForTypeFC.Add((TypeClass)101, (Location)1);
		s_NativeRangeForTypeFC.Add((TypeClass)102, (Location)1);
		s_NativeRangeForTypeFC.Add((TypeClass)103, (Location)1);
		s_NativeRangeForTypeFC.Add((TypeClass)104, (Location)1);
		s_NativeRangeForTypeFC.Add((TypeClass)105, (Location)1);

		// A type's Location and its basic type's Location can differ. For example, 8 has Location
		// 7 but folds to 6, whose Location is 5, and 14 has Location 1 but folds to 51, whose
		// Location is 6. Code needing a Location must look up the right one of the two keys.
		s_BasicTypes.Add((TypeClass)0, (TypeClass)0);
		s_BasicTypes.Add((TypeClass)1, (TypeClass)1);
		s_BasicTypes.Add((TypeClass)2, (TypeClass)2);
		s_BasicTypes.Add((TypeClass)3, (TypeClass)2);
		s_BasicTypes.Add((TypeClass)4, (TypeClass)4);
		s_BasicTypes.Add((TypeClass)5, (TypeClass)4);
		s_BasicTypes.Add((TypeClass)6, (TypeClass)6);
		s_BasicTypes.Add((TypeClass)7, (TypeClass)6);
		s_BasicTypes.Add((TypeClass)8, (TypeClass)6);
		s_BasicTypes.Add((TypeClass)9, (TypeClass)4);
		s_BasicTypes.Add((TypeClass)10, (TypeClass)6);
		s_BasicTypes.Add((TypeClass)11, (TypeClass)6);
		s_BasicTypes.Add((TypeClass)12, (TypeClass)4);
		s_BasicTypes.Add((TypeClass)14, (TypeClass)51);
		// Keys such as 16 to 19, 30, 31 and 62 have a Location above but no entry here, so
		// s_BasicTypes[key] throws KeyNotFoundException for them.
		s_BasicTypes.Add((TypeClass)20, (TypeClass)20);
		s_BasicTypes.Add((TypeClass)21, (TypeClass)4);
		s_BasicTypes.Add((TypeClass)22, (TypeClass)22);
		// 96 folds onto 22, a key other than its own, while 20, 22, 38 and 67 each fold to
		// themselves.
		s_BasicTypes.Add((TypeClass)96, (TypeClass)22);
		s_BasicTypes.Add((TypeClass)23, (TypeClass)4);
		s_BasicTypes.Add((TypeClass)24, (TypeClass)4);
		s_BasicTypes.Add((TypeClass)25, (TypeClass)4);
		s_BasicTypes.Add((TypeClass)26, (TypeClass)4);
		s_BasicTypes.Add((TypeClass)27, (TypeClass)4);
		s_BasicTypes.Add((TypeClass)28, (TypeClass)4);
		s_BasicTypes.Add((TypeClass)29, (TypeClass)4);
		s_BasicTypes.Add((TypeClass)36, (TypeClass)4);
		s_BasicTypes.Add((TypeClass)37, (TypeClass)4);
		s_BasicTypes.Add((TypeClass)45, (TypeClass)4);
		s_BasicTypes.Add((TypeClass)32, (TypeClass)4);
		s_BasicTypes.Add((TypeClass)33, (TypeClass)4);
		s_BasicTypes.Add((TypeClass)64, (TypeClass)51);
		s_BasicTypes.Add((TypeClass)66, (TypeClass)51);
		s_BasicTypes.Add((TypeClass)67, (TypeClass)67);
		s_BasicTypes.Add((TypeClass)65, (TypeClass)51);
		s_BasicTypes.Add((TypeClass)48, (TypeClass)51);
		s_BasicTypes.Add((TypeClass)49, (TypeClass)51);
		s_BasicTypes.Add((TypeClass)50, (TypeClass)51);
		s_BasicTypes.Add((TypeClass)51, (TypeClass)51);
		s_BasicTypes.Add((TypeClass)55, (TypeClass)2);
		s_BasicTypes.Add((TypeClass)52, (TypeClass)2);
		s_BasicTypes.Add((TypeClass)53, (TypeClass)4);
		s_BasicTypes.Add((TypeClass)54, (TypeClass)6);
		s_BasicTypes.Add((TypeClass)61, (TypeClass)4);
		s_BasicTypes.Add((TypeClass)56, (TypeClass)2);
		s_BasicTypes.Add((TypeClass)57, (TypeClass)4);
		s_BasicTypes.Add((TypeClass)58, (TypeClass)6);
		// 59 folds to 51, while its neighbours 56, 57 and 58 fold to 2, 4 and 6. Their Locations
		// above rise from 3 to 6 in the same order.
		s_BasicTypes.Add((TypeClass)59, (TypeClass)51);
		s_BasicTypes.Add((TypeClass)38, (TypeClass)38);
		s_BasicTypes.Add((TypeClass)60, (TypeClass)6);
		s_BasicTypes.Add((TypeClass)34, (TypeClass)4);
		s_BasicTypes.Add((TypeClass)35, (TypeClass)4);
		s_BasicTypes.Add((TypeClass)176, (TypeClass)6);
		s_BasicTypes.Add((TypeClass)177, (TypeClass)6);
		s_BasicTypes.Add((TypeClass)182, (TypeClass)6);
		s_BasicTypes.Add((TypeClass)181, (TypeClass)6);
		s_BasicTypes.Add((TypeClass)178, (TypeClass)6);
		s_BasicTypes.Add((TypeClass)179, (TypeClass)6);
		s_BasicTypes.Add((TypeClass)180, (TypeClass)6);
		s_BasicTypes.Add((TypeClass)183, (TypeClass)6);
	}
}
