namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory.Interfaces
{
    using Automation.ObjectFrame;

    using DACPrivate.DataAbstraction;

    using DOLExternal.Ident;

    using Siemens.Welrator.Lang.CrossReference.DOLExternal;

    using Types.DOLExternal.TypeSystem;

    /// <summary>
    /// Interface of FBT identifier factory
    /// </summary>
    internal interface IFbtFactory
    {
        /// <summary>
        /// Factory Method
        /// </summary>
        /// <param name="xrefLocation">xref location if FBT use</param>
        /// <param name="fbtName">name of FBT</param>
        /// <param name="fbtCore">Core object referring the FBT</param>
        /// <returns>The created identifier</returns>
        IFBTBlock CreateFbtBlock(CrossRefLocation? xrefLocation, string fbtName, ICoreObject fbtCore);

        /// <summary>
        /// Factory Method (IdentFactory is allowed to create FBT ident without name).
        /// </summary>
        IFBTBlock CreateFbtBlock(CrossRefLocation xrefLocation, ICoreObject blockObj);

        /// <summary>
        /// Factory Method for Ident creation related to Arbitrary Ident Names
        /// </summary>
        IFBTBlock CreateFbtBlock(TempFBTBlockData fbtBlockIdentData);
    
    }
}
