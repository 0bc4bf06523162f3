// Stand-in for the host framework: a collection of linked objects whose objects keep their index (an empty slot stays
// where it is, as null), as the object frame gives it for relations of fixed positions.
namespace Siemens.Automation.ObjectFrame
{
    public interface IFixedIndexCollection : ICoreObjectCollection
    {
        /// <summary>Closes the gaps the removed objects left: the objects keep their order, their indexes follow one another.</summary>
        void Reorganize();
    }
}
