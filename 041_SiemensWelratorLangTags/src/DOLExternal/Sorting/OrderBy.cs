using Siemens.Welrator.Lang.Tags.DOLExternal.Tag;

namespace Siemens.Welrator.Lang.Tags.DOLExternal.Sorting
{
    /// <summary>
    /// Base-class for sorting properties. 
    /// </summary>
    public abstract class OrderBy
    {
        #region C'tor
        /// <summary>
        /// The constructor is internal, so only this assembly can add sort options; callers receive
        /// them as OrderBy.
        /// </summary>
        internal OrderBy(bool ascending)
        {
            this.Ascending = ascending;
        }
        #endregion
        #region Internal Properties
        
        /// <summary>
        /// Ascending is the only state; the subclass type decides which key is sorted on.
        /// </summary>
        internal bool Ascending { get; private set; }
        #endregion
    }
}
