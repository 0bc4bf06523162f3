namespace Siemens.Welrator.Safety.FPlugin.InconcistencyFinder.Implementation
{
    using Siemens.Welrator.Safety.FPlugin.InconcistencyFinder.Interfaces;

    /// <summary>
    /// Ergebnis zu einer PropagationTrap.
    /// </summary>
    public class PropagationTrapResult : IPropagationTrapResult
    {
        /// <summary>
        /// Gets or sets Error Warn.
        /// </summary>
        public long Ew { get; set; }
        /// <summary>
        /// Gets or sets D-Counter.
        /// </summary>
        public long DCount { get; set; }
        /// <summary>
        /// Gets or sets Bitmasken Und.
        /// </summary>
        public long Bi { get; set; }
        /// <summary>
        /// Gets or sets Bitmaske Oder.
        /// </summary>
        public long Bi2 { get; set; }
        /// <summary>
        /// Gets or sets Merker.
        /// </summary>
        public int Value { get; set; }
        /// <summary>
        /// Gets or sets PropagationTrap.
        /// </summary>
        public IPropagationTrap Trap { get; set; }
    }
}
