/*
 * Keeps the ASOM_v07 CyclicOB behaviour for ASOM_v08. Because it runs after the base constructor,
 * the Parent assignment here replaces the inherited one with a new OB.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;


namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08
{
    class CyclicOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07.CyclicOB
    {
         
        #region Constructors/Destructor
        /// <summary>
        /// Constructor
        /// </summary>
        public CyclicOB() 
        {
            Parent = new OB();
        }

        #endregion

    }
}
