/*
 * Builds one dot-separated path string from a sequence of qualifier identifiers. Convert walks the
 * sequence in order and hands each element's position to ConvertQualifier, which appends to a
 * shared StringBuilder. Each part is wrapped in double quotes unless it is a constant or a timer.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Siemens.Welrator.Safety.Common.Qualifiers;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities
{
    class QualifiersConvert : IQualifiersConvert
    {
        public string Convert(IEnumerable<IQualifierIdentifier> qualifiers)
        {
            if (qualifiers == null)
            {
                throw new ArgumentNullException("qualifiers");
            }

            StringBuilder builder = new StringBuilder(256);
            // The position controls both the "." separator and the counter prefix, so it counts
            // every element from zero. An empty sequence yields an empty string.
            int index = 0;
            foreach (IQualifierIdentifier q in qualifiers)
            {
                this.ConvertQualifier(builder, q, index);
                ++index;
            }
            return builder.ToString();
        }

        private void ConvertQualifier(StringBuilder builder, IQualifierIdentifier qualifier, int index)
        {
            if (qualifier == null)
            {
                throw new ArgumentNullException("qualifier");
            }

            if (index > 0) builder.Append(".");

            // Example: counter "Z" followed by a quoted "X" with ArrayAccess "[3]" gives
            // #"Z"."X"[3]. A counter at any later position is quoted but gets no "#".
            bool isCounter = (0 == index) && (QualifierType.Counter == qualifier.Type);
            bool useDoubleQuotation = (QualifierType.Constant != qualifier.Type) && (QualifierType.Timer != qualifier.Type);

            if (isCounter)
            {
                builder.Append("#");
            }

            if (useDoubleQuotation)
            {
                builder.Append(@"""");
            }

            builder.Append(qualifier.Identifier);

            if (useDoubleQuotation)
            {
                builder.Append(@"""");
            }
            // Array access is appended after the closing quote, so the index stays outside the
            // quoted name.
            builder.Append(qualifier.ArrayAccess);
        }
    }
}
