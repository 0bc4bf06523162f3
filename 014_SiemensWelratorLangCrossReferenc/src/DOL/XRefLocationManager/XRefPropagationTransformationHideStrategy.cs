/*
 * Transformation strategy that copies a location into a new XRefLocation with the same access
 * kind, line number, name, net ID, operation ID and UID. It passes true as the last constructor
 * argument, which gives the hidden variant named in the summary.
 */
using Siemens.Welrator.Lang.CrossReference.DOLInternal.XRefLocationManager;

namespace Siemens.Welrator.Lang.CrossReference.DOL.XRefLocationManager
{
    ///<summary>
    /// A strategy to transform an XRef location to a "hidden" XRef location.
    ///</summary>
    ///<seealso cref="XRefLocation"/>
    internal class XRefPropagationTransformationHideStrategy : IXRefPropagationTransformationStrategy
    {
        #region Methods
        ///<inheritdoc />      
        public XRefLocation TransformXRef(XRefLocation xRefLocation)
        {
            // The input location is left untouched and a new instance is returned every time.
            return new XRefLocation(
                            xRefLocation.AccessKind,
                            xRefLocation.LineNo,
                            xRefLocation.Name,
                            xRefLocation.NetID,
                            xRefLocation.OperationID,
                            xRefLocation.UID,
                            true);
        }
        #endregion
    }
}
