/*
 * Keeps the ASOM_v07 ACCcommunicationOB behaviour for ASOM_v08. After the base constructor has
 * run, its Parent is replaced with a new OB instance, so this assignment is the one that stays.
 */
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;


namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v08
{
    class ACCcommunicationOB : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v07.ACCcommunicationOB
    {
         
        #region Constructors/Destructor
        /// <summary>
        /// Constructor
        /// </summary>
        public ACCcommunicationOB() 
        {
            Parent = new OB();
        }

        #endregion

    }
}
