/*
 * Holds a path as an array of PathElement and splits a trailing bit-access element off it into an
 * AccessModifier. Both resolve methods go through ResolveSliceAccess_Base, and the cut-path
 * variant also passes the complete path for the length check. The result tuple gives the modifier
 * check, the path to use afterwards and the modifier.
 */
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Enums;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using System;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl
{
    /// <summary>
    /// Immutable and thread safe
    /// </summary>
    internal sealed class StructuredPath
    {
        internal StructuredPath(PathElement[] elements)
        {
            this.Elements = elements;
        }

        internal PathElement[] Elements { get; }

        internal Tuple<ModifierCheck, StructuredPath, AccessModifier> ResolveSliceAccess_InsidePath(AccessModifier modifier)
        {
            return this.ResolveSliceAccess_Base(modifier);
        }

        /// <summary>
        /// Can be used, if the <see cref="StructuredPath"/> has been cutted by the <paramref name="completePath"/>.
        /// </summary>
        internal Tuple<ModifierCheck, StructuredPath, AccessModifier> ResolveSliceAccess_InsideCuttedPath(AccessModifier modifier, PathElement[] completePath)
        {
            // Null is rejected here because the base method would otherwise treat it as an empty
            // complete path, which changes the length check.
            if (completePath == null)
                throw new ArgumentNullException(nameof(completePath));

            return this.ResolveSliceAccess_Base(modifier, completePath);
        }

        private Tuple<ModifierCheck, StructuredPath, AccessModifier> ResolveSliceAccess_Base(AccessModifier modifier, PathElement[] allPathElements = null)
        {
            if (allPathElements == null)
                allPathElements = new PathElement[0];

            // don't try to find a bit access if there is already a modifier
            if (modifier != AccessModifier.None)
            {
                return Tuple.Create(ModifierCheck.ValidModifier, this, modifier);
            }
            ParsedAccessModifier pam;
            // Parsing is skipped only when both this path and the complete path have fewer than
            // two elements. A lone element is therefore read as a modifier only when it comes from
            // a longer cut path.
            if ((this.Elements.Length < 2 && allPathElements.Length < 2) || !ParsedAccessModifier.TryParseBitAccessModifier(this.Elements[this.Elements.Length - 1].Element, out pam))
            {
                return Tuple.Create(ModifierCheck.IsNoModifier, this, modifier);
            }
            // A parsed modifier whose NoOverflow is false yields InvalidModifier, and the path is
            // left unchanged.
            if (!pam.NoOverflow)
            {
                return Tuple.Create(ModifierCheck.InvalidModifier, this, modifier);
            }
            return this.ResolveSliceAccess(pam);
        }

        private Tuple<ModifierCheck, StructuredPath, AccessModifier> ResolveSliceAccess(ParsedAccessModifier pam)
        {
            AccessModifier modifier = AccessModifierUtils.FromOperandWidthAndNumber(pam.ModifierWidth, pam.AccessNumber);
            // Copies all but the last element, so a three-element path becomes a new two-element
            // path and this instance is not altered.
            PathElement[] pe = new PathElement[this.Elements.Length - 1];
            for (int i = 0; i < pe.Length; i++)
                pe[i] = this.Elements[i];
            return Tuple.Create(ModifierCheck.ValidModifier, new StructuredPath(pe), modifier);
        }
    }
}
