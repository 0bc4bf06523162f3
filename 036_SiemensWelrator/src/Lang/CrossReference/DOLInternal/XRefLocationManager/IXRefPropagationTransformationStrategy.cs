/*
 * Maps one XRefLocation to a transformed XRefLocation; each IXRefSymbol supplies its own instance.
 */
namespace Siemens.Welrator.Lang.CrossReference.DOLInternal.XRefLocationManager
{
    public interface IXRefPropagationTransformationStrategy
    {
        XRefLocation TransformXRef(XRefLocation xRefLocation);
    }
}
