namespace Siemens.TechTrace.Editor.Interfaces.Presentation
{
    /// <summary>A range: its least and greatest value.</summary>
    public struct MinMax
    {
        public MinMax(double minimum, double maximum) { Minimum = minimum; Maximum = maximum; }
        public double Minimum { get; }
        public double Maximum { get; }
    }
}
