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
		NoSlice = undef,
		Default = undef,
		// Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
		NotSet = 1026,
		PUBLIC = 1027,
		Symbolic = 1028,
	}
}
