/*
 * Reuses the ASOM_v07 DiagnosticErrorOB class for ASOM_v08. After the base constructor has run,
 * its Parent is swapped for a freshly created OB instance.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;


namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08
{
    class DiagnosticErrorOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07.DiagnosticErrorOB
    {
         
        #region Constructors/Destructor
        /// <summary>
        /// Constructor
        /// </summary>
        public DiagnosticErrorOB() 
        {
            Parent = new OB();
        }

        #endregion

    }
}
