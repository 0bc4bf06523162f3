using Siemens.Welrator.Lang.Types.DOLExternal;

namespace Siemens.Welrator.Lang.Blocks.DACPrivate.DeclarationDataProvider
{
    /// <summary>
    /// Info-Daten eines einzelnen Elements (Gruppe oder einfacher Block des Elements).
    /// </summary>
    internal struct DeclarationDataInfo
    {
        /// <summary>  
        /// Das gesamte Element ist immer in Anführungszeichen gesetzt. Hier wird der volle, qualifizierte Name geliefert.     
        /// </summary>  
        public string FullyQualifiedName { get; }

        /// <summary>     
        /// Gibt an, ob der Name mit Namespace qualifiziert ist.     
        /// </summary>    
        public bool HasNamespace { get; }

        /// <summary>
        /// Gibt an, um welche Art es sich bei der Deklaration handelt (OB, FC, FB, DB).
        /// </summary>
        public Types.DOLExternal.TypeSystem.BlockClass BlockClass { get; }

        /// <summary>
        /// Gibt an, wo die Deklaration abgelegt ist.
        /// </summary>
        public string Location { get; }

        /// <summary>
        /// Initialisiert eine neue Instanz der DeclarationDataInfo Struktur.
        /// </summary>
        /// <param name="fullyQualifiedName">Voll qualifizierter Name</param>
        /// <param name="hasNamespace">bool</param>
        /// <param name="blockClass">Blockklasse</param>
        /// <param name="location">Speicherort</param>
        public DeclarationDataInfo(string fullyQualifiedName, bool hasNamespace, Types.DOLExternal.TypeSystem.BlockClass blockClass, string location) => (FullyQualifiedName, HasNamespace, BlockClass, Location) = (fullyQualifiedName, hasNamespace, blockClass, location);
    }
}
