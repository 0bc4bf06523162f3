namespace Siemens.Welrator.Lang.Infrastructure.DOLInternal.ProjectOptions
{
    /// <summary>
    /// A project option of value type <typeparamref name="T"/> (implemented by ProjectOption{T}): its name and type,
    /// whether it is read-only, and its value.
    /// </summary>
    public interface IProjectOption<T>
    {
        string Name { get; }

        System.Type Type { get; }

        void SetValue(T value);

        T GetValue();

        bool IsReadOnly();
    }
}
