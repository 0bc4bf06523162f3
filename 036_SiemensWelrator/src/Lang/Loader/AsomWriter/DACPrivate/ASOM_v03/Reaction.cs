namespace Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v03
{
    /// <summary>
    /// The reaction of the PLC to an event that has no OB assigned (version 3); its users give it only as a number.
    /// </summary>
    public enum Reaction
    {
    }
}
