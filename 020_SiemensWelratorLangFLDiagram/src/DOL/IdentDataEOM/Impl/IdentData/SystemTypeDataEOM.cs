namespace Siemens.Welrator.Lang.FLDiagram.DOL.IdentDataEOM.Impl.IdentData
{
    using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;

    /// <summary>
    /// This class is the 'External Object Model' representation of
    /// the 'SystemTypeDataEOM' type.
    /// </summary>
    internal class SystemTypeDataEOM : SystemOrUserTypeDataEOM, ISystemTypeDataEOM
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SystemTypeDataEOM"/> class.
        /// </summary>
        public SystemTypeDataEOM()
        {
        }
    }
}
