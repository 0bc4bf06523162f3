namespace Siemens.Welrator.Safety.Convert.UpgradeController
{
    using Siemens.Automation.ObjectFrame.Conversion;
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Welrator.Safety.Convert.Interfaces;
    using Siemens.Welrator.Lang.Model;

    /// <summary>
    /// Implementation of <see cref="IUpgradeVersionResolver"/>. Resolves version of safety program to be converted as part of V13 SPx of lower.
    /// </summary>
    internal class V13AndBelowVersionResolver : IUpgradeVersionResolver
    {
        #region Member variables

        /// <summary>
        /// Represents a IObjectTypeInfo for FCpu
        /// </summary>
        private readonly IObjectTypeInfo m_RootObjectTypeInfo;

        #endregion Member variables

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="V13AndBelowVersionResolver"/> class,
        /// using the specified root object IObjectTypeInfo instance. 
        /// </summary>
        /// <param name="rootObjectTypeInfo">IObjectTypeInfo of FCpu</param>
        public V13AndBelowVersionResolver(IObjectTypeInfo rootObjectTypeInfo)
        {
            this.m_RootObjectTypeInfo = rootObjectTypeInfo;
        }

        #endregion Constructor

        #region IUpgradeVersionResolver Members

        /// <inheritdoc />
        public ConvertFromVersion ResolveUpgradeVersion(IConvertInfo convertInfo)
        {
            // Only the major number is compared, so any old version with major 14 or higher is
            // treated as already upgraded and yields Undefined, whatever its minor or service-pack
            // value.
            if (convertInfo.GetOldVersion(this.m_RootObjectTypeInfo).Major >= ModelVersions.V14_00_00_00.Major)
            {
                return ConvertFromVersion.Undefined;
            }

            // Every older major version, not just V13, falls into the V13SPx path, so earlier
            // projects go through the same conversion chain.
            return ConvertFromVersion.V13SPx;
        }

        #endregion IUpgradeVersionResolver Members
    }
}
