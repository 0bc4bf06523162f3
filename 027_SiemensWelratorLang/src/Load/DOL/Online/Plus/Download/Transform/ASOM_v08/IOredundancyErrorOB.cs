/*
 * Keeps the ASOM_v07 IOredundancyErrorOB behaviour for ASOM_v08. The constructor runs after the
 * base one, and its new OB becomes the Parent that stays.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;


namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08
{
    class IOredundancyErrorOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07.IOredundancyErrorOB
    {
         
        #region Constructors/Destructor
        /// <summary>
        /// Constructor
        /// </summary>
        public IOredundancyErrorOB() 
        {
            Parent = new OB();
        }

        #endregion

    }
}
