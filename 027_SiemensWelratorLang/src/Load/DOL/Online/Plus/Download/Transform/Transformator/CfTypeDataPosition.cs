namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator
{
    /// <summary>
    /// The positions of the two values the download keeps per online configured type (the first its version or time
    /// stamp, the second its checksum or size), as the transformators index them.
    /// </summary>
    internal enum CfTypeDataPosition
    {
        TypeVersion = 0,
        Checksum = 1
    }
}
