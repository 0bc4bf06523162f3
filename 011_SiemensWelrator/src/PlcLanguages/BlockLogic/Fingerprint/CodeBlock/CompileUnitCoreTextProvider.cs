/*
 * Reads a compile unit's title and comment from attribute sets on its core object. The title is
 * the Comment member of the ICoreAttributes set, and the comment comes from the
 * ICompileUnitCommentData set. Both methods throw ArgumentNullException for a null unit.
 */
using System;
using Siemens.Automation.Features;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Blocks;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Fingerprint.CodeBlock
{
    internal class CompileUnitCoreTextProvider : ICompileUnitCoreTextProvider
    {
        public CoreTextAttribute GetTitle(ICompileUnit compileUnit)
        {
            if (compileUnit == null) throw new ArgumentNullException(nameof(compileUnit));

            return GetAttributes<ICoreAttributes>(compileUnit).Comment;
        }

        public ICoreText GetComment(ICompileUnit compileUnit)
        {
            if (compileUnit == null) throw new ArgumentNullException(nameof(compileUnit));

            return GetAttributes<ICompileUnitCommentData>(compileUnit).Comment;
        }

        private static TAttributeSet GetAttributes<TAttributeSet>(
            ICompileUnit compileUnit)
            where TAttributeSet : IAttributeSet
        {
            // The explicit cast throws InvalidCastException if the returned set is not of the
            // requested type.
            return (TAttributeSet) compileUnit.CoreObject.GetAttributeSet(typeof (TAttributeSet));
        }
    }
}
