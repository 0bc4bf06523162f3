using Siemens.Welrator.Lang.CrossReference.DOLInternal.XRefLocationManager;

namespace Siemens.Welrator.Lang.CrossReference.DOL.XRefLocationManager
{
    /// <summary>
    /// The propagation of a reference operand's location (REF(x)): the location propagates as the creation of a
    /// reference to the operand; every other field is kept.
    /// </summary>
    internal class XRefPropagationTransformationCreateRefStrategy : IXRefPropagationTransformationStrategy
    {
        #region Methods
        public XRefLocation TransformXRef(XRefLocation xRefLocation)
        {
            return new XRefLocation(
                            XRefAccessKind.CreateReference,
                            xRefLocation.LineNo,
                            xRefLocation.Name,
                            xRefLocation.NetID,
                            xRefLocation.OperationID,
                            xRefLocation.UID,
                            xRefLocation.XRefHidden);
        }
        #endregion
    }
}
