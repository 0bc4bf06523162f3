/*
 * Adds StringBuilder helpers that indent with three spaces per level and can follow the indent
 * with a line, e.g. level 2 appends six spaces; level 0 appends nothing.
 */
using System;
using System.Linq;
using System.Text;

namespace Siemens.Welrator.Lang.BlockInterface.ExportImport
{
    internal static class StringBuilderExtender
    {
        public static void Indent(this StringBuilder builder, int indentionLevel = 1)
        {
            if(builder == null)
                throw new ArgumentNullException("builder");
            // The limit keeps indentionLevel * 3 within int range: int.MaxValue / 3 is 715827882,
            // and three times that is 2147483646.
            if(indentionLevel > int.MaxValue / 3)
                throw new ArgumentOutOfRangeException("indentionLevel", "The indentionLevel is too big.");

            builder.Append(' ', indentionLevel * 3);
        }

        public static void AppendLineWithIndention(this StringBuilder builder, string appendString, int indentionLevel = 1)
        {
            builder.Indent(indentionLevel);
            builder.AppendLine(appendString);
        }
    }
}
