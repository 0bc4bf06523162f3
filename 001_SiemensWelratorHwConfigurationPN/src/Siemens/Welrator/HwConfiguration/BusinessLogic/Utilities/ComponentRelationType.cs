/*
 * The kind of a relation, as IComponentRelationInfo.RelationType gives it.
 */
namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Utilities
{
    public enum ComponentRelationType
    {
        Parent,
        InclusiveOrComponent,
        CanContain,
        Exchange,
        ChildComponent
    }
}
