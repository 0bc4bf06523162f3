/*
 * Reuses the ASOM_v07 CPUredundancyErrorOB class for ASOM_v08. After the base constructor has run,
 * it overrides the inherited Parent with a new OB instance.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;


namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08
{
    class CPUredundancyErrorOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07.CPUredundancyErrorOB
    {
         
        #region Constructors/Destructor
        /// <summary>
        /// Constructor
        /// </summary>
        public CPUredundancyErrorOB() 
        {
            Parent = new OB();
        }

        #endregion

    }
}
