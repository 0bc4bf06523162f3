namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident
{
    /// <summary>
    /// Access modifier values under the names the accesses compare against.
    /// </summary>
    public static class AccessModifierConstants
    {
        /// <summary>No access modifier.</summary>
        public const AccessModifier None = AccessModifier.undef;
    }
}
