namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    /// <summary>The value of an array attribute: entries by index, possibly with gaps.</summary>
    public interface IArrayAccess<T>
    {
        /// <summary>The highest index that holds an entry, -1 when there is none.</summary>
        int MaxIndex { get; }

        /// <summary>The length of the array: the highest index that holds an entry plus one.</summary>
        int Length { get; }

        bool TryGetValue(int index, out T value);

        void SetValue(int index, T value);

        /// <summary>How many indexes hold an entry.</summary>
        int CountEntries();
    }
}
