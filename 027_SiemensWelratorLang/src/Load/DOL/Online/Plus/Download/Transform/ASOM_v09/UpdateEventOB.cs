using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v09
{
    /// <summary>
    /// The class simulates the old OM
    /// UpdateEventOB class.
    /// </summary>
    class UpdateEventOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08.UpdateEventOB
    {
         
        #region Constructors/Destructor
        /// <summary>
        /// Constructor
        /// </summary>
        public UpdateEventOB() 
        {
            // Update event OBs share the common v08 OB wrapper as their parent, like the other OB
            // kinds.
            Parent = new OB();
        }

        #endregion

    }
}
