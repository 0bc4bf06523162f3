namespace Siemens.TechTrace.Editor.Interfaces
{
    /// <summary>
    /// A progress the editor shows while a device works through several objects: Wait blocks until Finish is called,
    /// Started and Finishing tell the worker when to begin and end.
    /// </summary>
    public interface IProgress
    {
        event System.EventHandler Started;
        event System.EventHandler Finishing;
        bool CancelActive { get; set; }
        void Wait(int currentValue, int maximumValue);
        void Increment(int value);
        void Finish(bool successful);
    }
}
