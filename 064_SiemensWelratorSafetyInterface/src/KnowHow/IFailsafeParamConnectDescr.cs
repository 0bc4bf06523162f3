namespace Siemens.Welrator.Safety.Interface.KnowHow
{
    // description of a library parameter which connects to other blocks
    public interface IFailsafeParamConnectDescr
    {
        /// <summary>
        /// Name and kind of the block this parameter connects to.
        /// </summary>
        string BstName { get; }

        FailsafeLibBlkCorrelType ConnectType { get; }
    }
}
