/*
 * Defines immutable position records for scanned pieces of deep text, each with a validity flag
 * and visitor dispatch through Accept; NextFragmentInfo adds the text of a plain fragment.
 */
using System;
using System.Diagnostics;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Brivobex
{
    /// <summary>
    /// The debugger shows the type name followed by either start:length or the word invalid.
    /// </summary>
    [DebuggerDisplay("{GetType().Name} {((IsValid) ? \"at \" + Position +\":\" + Length : \"invalid\"),nq}")]
    internal abstract class NextElementInfoBase : INextElementInfo
    {
        private const int InvalidPosition = int.MaxValue;
        private const int InvalidLength = 0;

        protected NextElementInfoBase(
            bool isValid,
            int pos, 
            int len)
        {
            IsValid = isValid;
            // Only valid infos must have pos >= 0 and len > 0; for invalid infos the arguments are
            // ignored.
            if (IsValid)
            {
                if (pos < 0)
                {
                    throw new ArgumentOutOfRangeException(string.Format("pos={0} is negative!", pos));
                }
                if (len <= 0)
                {
                    throw new ArgumentOutOfRangeException(string.Format("len={0} is not strictly positive!", len));
                }
            
                Position = pos;
                Length = len;
            }
            else
            {
                // An invalid info gets a position larger than any string index and a length of 0,
                // so position comparisons in the scanners rank it after every real element.
                Position = 2147483647;
                Length = 0;
            }
        }

        public int Position { get; }

        public int Length { get; }
        
        public bool IsValid { get; }

        public abstract T Accept<T>(INextElementInfoVisitor<T> visitor);
    }
    
    internal class NextFragmentInfo : NextElementInfoBase, INextFragmentInfo
    {
        public NextFragmentInfo(
            bool isValid,
            int pos, 
            int len, 
            string fragment)
            : base(isValid, pos, len)
        {
            // A valid fragment must carry non-empty text; an invalid one may carry null.
            if (string.IsNullOrEmpty(fragment) & isValid)
            {
                throw new ArgumentNullException("fragment");
            }
            Fragment = fragment;
        }
        
        public override T Accept<T>(INextElementInfoVisitor<T> visitor)
        {
            if (visitor == null)
            {
                throw new ArgumentNullException("visitor");
            }
            return visitor.Visit(this);
        }

        public string Fragment { get; }
    }
}
