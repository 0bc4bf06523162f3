namespace Siemens.Welrator.Lang.FLDiagram.DOL.IdentDataEOM.Impl.IdentData
{
    using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;

    /// <summary>
    /// This class is the 'External Object Model' representation of
    /// the 'UserTypeDataEOM' type.
    /// </summary>
    internal class UserTypeDataEOM : SystemOrUserTypeDataEOM, IUserTypeDataEOM
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UserTypeDataEOM"/> class.
        /// </summary>
        public UserTypeDataEOM()
        {
        }
    }
}
