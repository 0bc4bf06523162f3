namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    /// <summary>A port of an interface in the IRT topology the sync domain planning found; ports are told apart by their number.</summary>
    public class PortElement
    {
        public PortElement(int nr)
        {
            Nr = nr;
        }

        /// <summary>The port's number, counted from 1.</summary>
        public int Nr { get; }

        public bool UsingShortPreamble { get; set; }

        public override bool Equals(object obj) => obj is PortElement other && other.Nr == Nr;

        public override int GetHashCode() => Nr;
    }
}
