/*
 * Pairs a changed model element with the kind of change made to it.
 */
namespace Siemens.Welrator.Lang.CEM.Logic.DOLInternal.Logic.Model
{
    public interface ICemModelChange
    {
        Siemens.Welrator.Lang.CEM.Logic.DOLInternal.Logic.Model.ModelElements.IModelElement Element { get; }
        CemModelChangeType ChangeType { get; }
    }

}
