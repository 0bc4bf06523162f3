namespace Siemens.Welrator.Lang.Debug.DOLExternal
{
    ///<summary>
    ///This interface is used to ensure access to result buffers.
    ///A call causes an update of the watch datas in a buffer.    
    ///</summary>
    [Siemens.Welrator.Lang.Infrastructure.ComponentContracts.PublicUse()]
    public interface ILongTermTraceResultBuffer
    {
        ///<summary>
        ///Returns the first sample number in a buffer
        ///</summary>
        ulong FirstSample { get; }
        ///<summary>
        ///Returns the last available sample number in a buffer
        ///</summary>
        ulong LastSample { get; }
        ///<summary>
        ///Returns the buffer of a sample
        ///</summary>
        bool GetBufferOfSampleAt(object value);
    }
}
