/*
 * Identity transformation strategy: TransformXRef returns the same XRefLocation instance it
 * receives, so every field, including the final constructor flag, passes through unchanged.
 */
using Siemens.Welrator.Lang.CrossReference.DOLInternal.XRefLocationManager;

namespace Siemens.Welrator.Lang.CrossReference.DOL.XRefLocationManager
{
    ///<summary>
    /// A strategy for no XRef location transformation.
    ///</summary>
    internal class XRefPropagationTransformationForwardStrategy : IXRefPropagationTransformationStrategy
    {
        #region Methods
        public XRefLocation TransformXRef(XRefLocation xRefLocation)
        {
            return xRefLocation;
        }
        #endregion
    }
}
