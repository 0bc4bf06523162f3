#region Using directives

#endregion Using directives


namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v02
{
    /// <summary>
    /// This class has the mapping for transforming from ES to AS 
    /// for our implementation class for UpdateEventOB
    /// </summary>
    class UpdateEventOB : ASOM_v01.UpdateEventOB
    {
        #region Constructor
        
        /// <summary>
        /// Constructor
        /// </summary>
        public UpdateEventOB()
            : base()
        {
            // Assigned after the base constructor runs, so this OB model replaces whatever Parent
            // the base set.
            Parent = new OB();
        }

        #endregion
    }
}
