/*
 * Describes one copy region: its start in the source, its start in the destination, and a separate
 * length for each parameter area.
 */
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;

namespace Siemens.Welrator.Lang.BlockInterface.Compile.Output.OMSp.Comparer.KeepValueComparer.Struct
{
	internal class StructMemberSegment
	{
		public uint SourceOffset { get; }

		public uint DestinationOffset { get; }

		public uint ClassicLength { get; }

		public uint NenaLength { get; }

		public StructMemberSegment(uint sourceOffset, uint destinationOffset, uint classicLength, uint nenaLength)
		{
			SourceOffset = sourceOffset;
			DestinationOffset = destinationOffset;
			ClassicLength = classicLength;
			NenaLength = nenaLength;
		}

		public uint GetLength(ParameterArea area)
		{
			// Only ParameterArea.Classic selects ClassicLength; any other area value yields
			// NenaLength.
			if (area != ParameterArea.Classic)
			{
				return NenaLength;
			}
			return ClassicLength;
		}
	}
}
