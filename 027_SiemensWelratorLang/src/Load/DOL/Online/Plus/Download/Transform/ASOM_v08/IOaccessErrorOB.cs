/*
 * Reuses the ASOM_v07 IOaccessErrorOB class for ASOM_v08. After the base constructor has run, it
 * replaces the inherited Parent with a new OB instance.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;


namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08
{
    class IOaccessErrorOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07.IOaccessErrorOB
    {
         
        #region Constructors/Destructor
        /// <summary>
        /// Constructor
        /// </summary>
        public IOaccessErrorOB() 
        {
            Parent = new OB();
        }

        #endregion

    }
}
