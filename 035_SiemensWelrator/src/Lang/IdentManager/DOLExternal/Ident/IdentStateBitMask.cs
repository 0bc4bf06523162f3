namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident
{
    /// <summary>
    /// Masks over <see cref="IdentStates"/>.
    /// </summary>
    public static class IdentStateBitMask
    {
        /// <summary>
        /// The states (bits 0 to 45) an ident whose object exists can have: every one but those that say its object is not found.
        /// </summary>
        public const IdentStates Existant = (IdentStates)((1L << 46) - 1)
            & ~(IdentStates.LinkedObjectNotFound | IdentStates.BlockNotFound | IdentStates.TagNotFound | IdentStates.ConstantNotFound
                | IdentStates.IdentNotFoundInContext | IdentStates.AssociatedObjectNotFound);
    }
}
