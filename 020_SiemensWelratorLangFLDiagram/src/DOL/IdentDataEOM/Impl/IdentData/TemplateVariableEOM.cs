namespace Siemens.Welrator.Lang.FLDiagram.DOL.IdentDataEOM.Impl.IdentData
{
    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
    using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

    /// <summary>
    /// 
    /// This class is the 'External Object Model' representation of
    /// the 'TemplateParamInfo' or 'ParserTemplateParamInfo' type.
    /// 
    /// </summary>
    internal class TemplateVariableEOM : ITemplateVariableEOM
    {
        /// <summary>
        /// Exactly one of the two sources is set, depending on which constructor ran; the other
        /// stays null.
        /// </summary>
        private TemplateParameter? m_TemplateParameter;

        /// <summary>
        /// Kept for reference only; Name and Type are copied once at construction and are not read
        /// back from here.
        /// </summary>
        private IFamilyTemplateInfo m_FamilyTemplateInfo;

        /// <summary>
        /// Initializes a new instance of the <see cref="TemplateVariableEOM"/> class.
        /// </summary>
        /// <param name="templateVariableInfo">TemplateParameter</param>
        public TemplateVariableEOM(TemplateParameter templateVariableInfo)
        {
            this.m_TemplateParameter = templateVariableInfo;

            // TemplateParameter is a value type, so the name and type are taken from the copy
            // passed in.
            this.Name = templateVariableInfo.Name;
            this.Type = templateVariableInfo.Type;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TemplateVariableEOM"/> class.
        /// </summary>
        /// <param name="templateVariableInfo">Family Template Info</param>
        public TemplateVariableEOM(IFamilyTemplateInfo templateVariableInfo)
        {
            this.m_FamilyTemplateInfo = templateVariableInfo;

            // Read immediately, so a null info object throws a NullReferenceException here.
            this.Name = templateVariableInfo.Name;
            this.Type = templateVariableInfo.Type;
        }

        #region Properties

        /// <summary>
        /// Gets the name of the variable
        /// </summary>
        public string Name
        {
            get;
            // Private setters keep Name and Type equal to the source values given at construction.
            private set;
        }

        /// <summary>
        /// Gets the type of the variable
        /// </summary>
        public TemplateType Type
        {
            get;
            private set;
        }
        #endregion
    }
}
