namespace Siemens.Welrator.Safety.FPlugin.InconcistencyFinder.Implementation
{
    using Siemens.Welrator.Safety.FPlugin.InconcistencyFinder.Interfaces;

    /// <summary>
    /// Klasse zum halten der all benötigten informationen für propagation trap
    /// </summary>
    public class PropagationTrap : IPropagationTrap
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PropagationTrap" /> class.
        /// </summary>
        public PropagationTrap()
        {
        }

        /// <summary>
        /// Gets or sets the Context.
        /// </summary>
        public string Context { get; set; }
        /// <summary>
        /// Gets or sets der Typ.
        /// </summary>
        public string Type { get; set; }
        /// <summary>
        /// Gets or sets der PE.
        /// </summary>
        public string PE { get; set; }
        /// <summary>
        /// Gets or sets der BI.
        /// </summary>
        public string BI { get; set; }
        /// <summary>
        /// Gets or sets der Index.
        /// </summary>
        public int Index { get; set; }
        /// <summary>
        /// Gets or sets die Variable.
        /// </summary>
        public Variable Variable { get; set; }
    }
}
