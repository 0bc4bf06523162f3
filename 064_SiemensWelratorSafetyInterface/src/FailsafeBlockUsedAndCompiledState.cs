namespace Siemens.Welrator.Safety.Interface
{
    /// <summary>
    /// Describes the block used in fprogram and compiled state for a given block. 
    /// </summary>
    public enum FailsafeBlockUsedAndCompiledState
    {
        /// <summary>
        /// State is unknown
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// block is not used in Fprogram and should not be there after compile
        /// </summary>
        No = 1,
        /// <summary>
        /// block is used in Fprogram and leads to a block after fcompile
        /// </summary>
        Yes = 2,
        /// <summary>
        /// block is not used in Fprogram,  but used because of fattribut
        /// </summary>
        NotUsedButFAttribut = 3,
        /// <summary>
        /// one of the sources is newer than the block created by compiler
        /// </summary>
        OutOfDate=4,
    };

}
