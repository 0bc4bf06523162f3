/*
 * Byte-sized enum with two members: Make = 0 and BlockSequencer = 1.
 */
namespace Siemens.Welrator.Lang.Make.DOL
{
	internal enum TC : byte
	{
		 Make,
		 BlockSequencer
	}
}
