namespace Siemens.Welrator.Safety.Openness.PropertyAdapter
{
    public interface ILoadSettingSelection
    {
        /// <summary>The index of the chosen option.</summary>
        int Selected { get; }

        /// <summary>Chooses the option of the index.</summary>
        void Choose(int selection);
    }
}
