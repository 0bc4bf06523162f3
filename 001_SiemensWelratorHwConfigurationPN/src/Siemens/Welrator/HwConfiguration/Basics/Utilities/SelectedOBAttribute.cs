namespace Siemens.Welrator.HwConfiguration.Basics.Utilities
{
    /// <summary>What a location navigator to an organization block points at: the block itself, or its isochronous mode settings.</summary>
    public enum SelectedOBAttribute
    {
        Ob,
        Isochronous
    }
}
