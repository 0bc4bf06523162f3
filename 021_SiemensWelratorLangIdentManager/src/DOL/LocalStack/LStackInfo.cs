namespace Siemens.Welrator.Lang.IdentManager.DOL.LocalStack
{
    sealed class LStackInfo
    {
        #region public LStackInfo
        /// <summary>
        /// Keeps track of: 
        ///  - InitSizeInBits which can be changed by source edit like "add".
        ///  - CurrentSizeInBits which is calculated because of the access of variables.
        ///  - MaxLStackInBits which keeps the current Max.
        ///  
        /// InitSizeInBits can be modified by source edit. It normally changes 
        /// between 0 and CurrentSizeInBits. The assumtion and current handling 
        /// is that an update of an external variable also implicates some local 
        /// stack usage although this is not really true. For classic flow code 
        /// local stack of external variables is always located behind the max 
        /// usage of any programmer defined local stack usage. For typed safe
        /// local stack and typed safe variables this will not be true in all cases.
        /// There the keep track about the max is a little bit more complex and 
        /// is done in LStackReset.
        ///  
        /// MaxLStackInBits == -1 => not calculated
        /// MaxLStackInBits == 0  => no local stack usage
        /// </summary>
        public long InitSizeInBits { get; set; }
        /// <summary>
        /// Raised by UpdateLStack as accesses are placed and reset to InitSizeInBits by
        /// ResetLStackToInit; LStackReset raises it to at least MaxLStackInBits.
        /// </summary>
        public long CurrentSizeInBits { get; set; }
        /// <summary>
        /// Snapshot of MaxLStackInBits taken when user accounting is suspended; LStackReset
        /// restores the max from it while suspended.
        /// </summary>
        public long SuspendSizeInBits { get; set; }
        public long MaxLStackInBits { get; set; }
        #endregion public LStackInfo
    }
}
