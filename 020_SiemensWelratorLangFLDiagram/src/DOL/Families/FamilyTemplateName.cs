/*
 * Holds template names as string constants; nameof makes each value equal to its identifier, so
 * Card is "Card" and dst_type is "dst_type", and renaming a constant changes the string it stands
 * for.
 */
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Families
{
	static class FamilyTemplateName
	{
		public const String Card = nameof(Card);
		public const String DestType = nameof(DestType);
		public const String dst_type = nameof(dst_type);
		public const String in1_type = nameof(in1_type);
		public const String in2_type = nameof(in2_type);
		public const String Relation = nameof(Relation);
		public const String src_type = nameof(src_type);
		public const String src1_type = nameof(src1_type);
		public const String SrcType = nameof(SrcType);
		public const String time_type = nameof(time_type);
		public const String var_type = nameof(var_type);
	}
}
