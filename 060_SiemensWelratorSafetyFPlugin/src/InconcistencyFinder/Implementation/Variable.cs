namespace Siemens.Welrator.Safety.FPlugin.InconcistencyFinder.Implementation
{
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

    /// <summary>
    /// Beinhaltet den Variablen Namen, Typ, Startwert und Istwert.
    /// </summary>
    public class Variable
    {
        /// <summary>
        /// Gets or sets den Namen der Variable.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets der Typ der Variable.
        /// </summary>
        public TypeClass Type { get; set; }

        /// <summary>
        /// Gets or sets der Startwert.
        /// </summary>
        public string StartValue { get; set; }

        /// <summary>
        /// Gets or sets der Istwert.
        /// </summary>
        public string ActualValue { get; set; }

        /// <summary>
        /// Gets or sets der Gegenpart. (da, wo ich das Ergebnis wiederfinden kann)
        /// </summary>
        public Variable ContraPart { get; set; }
    }
}
