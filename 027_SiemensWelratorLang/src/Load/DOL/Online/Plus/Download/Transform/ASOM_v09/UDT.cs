using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v09
{
    /// <summary>
    /// Wrapper class for atomic type ASOM_v08.UDT.
    /// </summary>
    class UDT : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08.UDT
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public UDT()
        {
            // UDTs are handled through the v08 DataType wrapper, which in turn sits on
            // DataInterface.
            Parent = new DataType();
        }
    }
}
