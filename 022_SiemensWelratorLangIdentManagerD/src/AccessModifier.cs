using System;

using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident
{
	/// <summary>
	/// Access modifiers. Bit modifiers start at x0, followed by byte (b), word (w) and double word (d) modifiers.
	/// </summary>
	[PublicUse]
	public enum AccessModifier : short
	{
		/// <summary>
		/// Unspecified.
		/// </summary>
		undef = 0,

		/// <summary>Bit modifier 0.</summary>
		x0 = 256,
		/// <summary>Bit modifier 1.</summary>
		x1 = 257,
		/// <summary>Bit modifier 2.</summary>
		x2 = 258,
		/// <summary>Bit modifier 3.</summary>
		x3 = 259,
		/// <summary>Bit modifier 4.</summary>
		x4 = 260,
		/// <summary>Bit modifier 5.</summary>
		x5 = 261,
		/// <summary>Bit modifier 6.</summary>
		x6 = 262,
		/// <summary>Bit modifier 7.</summary>
		x7 = 263,
		/// <summary>Bit modifier 8.</summary>
		x8 = 264,
		/// <summary>Bit modifier 9.</summary>
		x9 = 265,
		/// <summary>Bit modifier 10.</summary>
		x10 = 266,
		/// <summary>Bit modifier 11.</summary>
		x11 = 267,
		/// <summary>Bit modifier 12.</summary>
		x12 = 268,
		/// <summary>Bit modifier 13.</summary>
		x13 = 269,
		/// <summary>Bit modifier 14.</summary>
		x14 = 270,
		/// <summary>Bit modifier 15.</summary>
		x15 = 271,
		/// <summary>Bit modifier 16.</summary>
		x16 = 272,
		/// <summary>Bit modifier 17.</summary>
		x17 = 273,
		/// <summary>Bit modifier 18.</summary>
		x18 = 274,
		/// <summary>Bit modifier 19.</summary>
		x19 = 275,
		/// <summary>Bit modifier 20.</summary>
		x20 = 276,
		/// <summary>Bit modifier 21.</summary>
		x21 = 277,
		/// <summary>Bit modifier 22.</summary>
		x22 = 278,
		/// <summary>Bit modifier 23.</summary>
		x23 = 279,
		/// <summary>Bit modifier 24.</summary>
		x24 = 280,
		/// <summary>Bit modifier 25.</summary>
		x25 = 281,
		/// <summary>Bit modifier 26.</summary>
		x26 = 282,
		/// <summary>Bit modifier 27.</summary>
		x27 = 283,
		/// <summary>Bit modifier 28.</summary>
		x28 = 284,
		/// <summary>Bit modifier 29.</summary>
		x29 = 285,
		/// <summary>Bit modifier 30.</summary>
		x30 = 286,
		/// <summary>Bit modifier 31.</summary>
		x31 = 287,
		/// <summary>Bit modifier 32.</summary>
		x32 = 288,
		/// <summary>Bit modifier 33.</summary>
		x33 = 289,
		/// <summary>Bit modifier 34.</summary>
		x34 = 290,
		/// <summary>Bit modifier 35.</summary>
		x35 = 291,
		/// <summary>Bit modifier 36.</summary>
		x36 = 292,
		/// <summary>Bit modifier 37.</summary>
		x37 = 293,
		/// <summary>Bit modifier 38.</summary>
		x38 = 294,
		/// <summary>Bit modifier 39.</summary>
		x39 = 295,
		/// <summary>Bit modifier 40.</summary>
		x40 = 296,
		/// <summary>Bit modifier 41.</summary>
		x41 = 297,
		/// <summary>Bit modifier 42.</summary>
		x42 = 298,
		/// <summary>Bit modifier 43.</summary>
		x43 = 299,
		/// <summary>Bit modifier 44.</summary>
		x44 = 300,
		/// <summary>Bit modifier 45.</summary>
		x45 = 301,
		/// <summary>Bit modifier 46.</summary>
		x46 = 302,
		/// <summary>Bit modifier 47.</summary>
		x47 = 303,
		/// <summary>Bit modifier 48.</summary>
		x48 = 304,
		/// <summary>Bit modifier 49.</summary>
		x49 = 305,
		/// <summary>Bit modifier 50.</summary>
		x50 = 306,
		/// <summary>Bit modifier 51.</summary>
		x51 = 307,
		/// <summary>Bit modifier 52.</summary>
		x52 = 308,
		/// <summary>Bit modifier 53.</summary>
		x53 = 309,
		/// <summary>Bit modifier 54.</summary>
		x54 = 310,
		/// <summary>Bit modifier 55.</summary>
		x55 = 311,
		/// <summary>Bit modifier 56.</summary>
		x56 = 312,
		/// <summary>Bit modifier 57.</summary>
		x57 = 313,
		/// <summary>Bit modifier 58.</summary>
		x58 = 314,
		/// <summary>Bit modifier 59.</summary>
		x59 = 315,
		/// <summary>Bit modifier 60.</summary>
		x60 = 316,
		/// <summary>Bit modifier 61.</summary>
		x61 = 317,
		/// <summary>Bit modifier 62.</summary>
		x62 = 318,
		/// <summary>Bit modifier 63.</summary>
		x63 = 319,

		/// <summary>Byte modifier 0.</summary>
		b0 = 512,
		/// <summary>Byte modifier 1.</summary>
		b1 = 513,
		/// <summary>Byte modifier 2.</summary>
		b2 = 514,
		/// <summary>Byte modifier 3.</summary>
		b3 = 515,
		/// <summary>Byte modifier 4.</summary>
		b4 = 516,
		/// <summary>Byte modifier 5.</summary>
		b5 = 517,
		/// <summary>Byte modifier 6.</summary>
		b6 = 518,
		/// <summary>Byte modifier 7.</summary>
		b7 = 519,

		/// <summary>Word modifier 0.</summary>
		w0 = 768,
		/// <summary>Word modifier 1.</summary>
		w1 = 769,
		/// <summary>Word modifier 2.</summary>
		w2 = 770,
		/// <summary>Word modifier 3.</summary>
		w3 = 771,

		/// <summary>Double word modifier 0.</summary>
		d0 = 1024,
		/// <summary>Double word modifier 1.</summary>
		d1 = 1025,
		/// <summary>No modifier (the names its users give undef).</summary>
		None = undef,
		NONE = undef,
		ACCESS_MODIFIER_ILLEGAL = undef,
		NoSlice = undef,
		Default = undef,
		// Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
		NotSet = undef,
		PUBLIC = 1027,
		Symbolic = 1028,
		AccessConstant = 1029,
		All = 1030,
		AmUndefined = undef,
		B0 = b0,
		B1 = b1,
		B2 = b2,
		B3 = b3,
		B4 = b4,
		B5 = b5,
		B6 = b6,
		B7 = b7,
		// The first and the last byte modifier, as the FLD compiler's byte slice test names them.
		Byte = b0,
		Byte7 = b7,
		CNone = undef,
		ConstantSymbolic = 1033,
		D0 = d0,
		D1 = d1,
		NoAccessModifier = undef,
		NoSource_Invisible = 1035,
		Normal = undef,
		Private = 1037,
		Public = 1038,
		Read = 1039,
		W0 = w0,
		W1 = w1,
		W2 = w2,
		W3 = w3,
		X0 = x0,
		X1 = x1,
		X10 = x10,
		X11 = x11,
		X12 = x12,
		X13 = x13,
		X14 = x14,
		X15 = x15,
		X16 = x16,
		X17 = x17,
		X18 = x18,
		X19 = x19,
		X2 = x2,
		X20 = x20,
		X21 = x21,
		X22 = x22,
		X23 = x23,
		X24 = x24,
		X25 = x25,
		X26 = x26,
		X27 = x27,
		X28 = x28,
		X29 = x29,
		X3 = x3,
		X30 = x30,
		X31 = x31,
		X32 = x32,
		X33 = x33,
		X34 = x34,
		X35 = x35,
		X36 = x36,
		X37 = x37,
		X38 = x38,
		X39 = x39,
		X4 = x4,
		X40 = x40,
		X41 = x41,
		X42 = x42,
		X43 = x43,
		X44 = x44,
		X45 = x45,
		X46 = x46,
		X47 = x47,
		X48 = x48,
		X49 = x49,
		X5 = x5,
		X50 = x50,
		X51 = x51,
		X52 = x52,
		X53 = x53,
		X54 = x54,
		X55 = x55,
		X56 = x56,
		X57 = x57,
		X58 = x58,
		X59 = x59,
		X6 = x6,
		X60 = x60,
		X61 = x61,
		X62 = x62,
		X63 = x63,
		X7 = x7,
		X8 = x8,
		X9 = x9,
		NoModifier = undef,
		Nonspecific = undef,
		RW = 1042,
		Empty = undef,
		NORMAL = undef,
		Relevant = 1045,
		Proper = 1046,
		BlockParameter = 1047,
		Unmodified = undef,
		Fixed = 1049,
		WRITE_ACCESS = 1050,
		// As the FLD diagrams (020) name them (aliases of no modifier, else values after the highest).
		NoAccess = undef,
		DEFAULT = undef,
		Internal = 1051,
		Absolute = 1052,
		Local = 1053,
		// The first and the last bit access, as the FLD diagrams' instruction compiler (020) names them.
		Bit = x0,
		Bit63 = x63,
		// A direct access (no slice), as 054's classic debug write access names it.
		amDirect = undef,
	}
}
