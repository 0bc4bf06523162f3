namespace Siemens.Welrator.PlcLanguages.Utilities
{
    /// <summary>An object together with the priority it is offered with (higher comes first).</summary>
    public sealed class Priorized<T>
    {
        public Priorized(T priorizedObject, int priority)
        {
            PriorizedObject = priorizedObject;
            Priority = priority;
        }

        public T PriorizedObject { get; }

        public int Priority { get; }

        public override string ToString()
        {
            return PriorizedObject + " (" + Priority + ")";
        }
    }
}
