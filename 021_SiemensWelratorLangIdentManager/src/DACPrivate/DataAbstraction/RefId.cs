namespace Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction
{
    /// <summary>
    /// The reference id of an ident, kept as a number: negative ids are temporary, positive ids
    /// persistent, zero refers to nothing (see IdentDetails.IsTemporary and IsPersistent).
    /// </summary>
    public enum RefId
    {
    }
}
