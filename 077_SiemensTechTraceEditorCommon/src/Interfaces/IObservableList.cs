namespace Siemens.TechTrace.Editor.Interfaces
{
    public interface IObservableList<T> : System.Collections.Generic.IList<T>, System.Collections.IList, System.Collections.Specialized.INotifyCollectionChanged
    {
        bool Move(T item, int index);
    }
}
