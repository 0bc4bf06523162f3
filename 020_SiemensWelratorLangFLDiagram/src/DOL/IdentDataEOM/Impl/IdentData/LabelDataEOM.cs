namespace Siemens.Welrator.Lang.FLDiagram.DOL.IdentDataEOM.Impl.IdentData
{
    using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;

    /// <summary>
    /// This class is the 'External Object Model' representation of
    /// the 'LabelDataEOM' type.
    /// </summary>
    internal class LabelDataEOM : ILabelDataEOM
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LabelDataEOM"/> class.
        /// </summary>
        public LabelDataEOM()
        {
        }

        #region Properties

        /// <summary>
        /// Gets the name of the label.
        /// </summary>
        public string Name
        {
            // No check is made, so null or empty names are kept as given.
            get;
            set;
        }

        #endregion
    }
}
