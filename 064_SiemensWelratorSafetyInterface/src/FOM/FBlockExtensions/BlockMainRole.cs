namespace Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions
{
    /// <summary>
    /// The role the block has.
    /// <para><b>Warning:</b> Currently this property is not wholly implemented and may change.</para>
    /// </summary>
    public enum BlockMainRole
    {
        /// <summary>
        /// There is no valid role of the block.
        /// </summary>
        Undefined = 0,

        /// <summary>
        /// The role is as the name of the block role suggest: It is a plain code block.
        /// </summary>
        PlainLogic = 1,

        /// <summary>
        /// The role is as the name of the block role suggest: It is a coded code block.
        /// </summary>
        CodedLogic = 2,

        /// <summary>
        /// The role is as the name of the block role suggest: It is a frame block that can be used as input for F-cover generation.
        /// </summary>
        FrameLogic = 3,
    }
}
