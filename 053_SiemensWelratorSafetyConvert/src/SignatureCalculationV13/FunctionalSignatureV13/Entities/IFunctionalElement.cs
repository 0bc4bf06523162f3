using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components;


namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities
{
    /// <summary>
    /// Base interface of all functional elements
    /// </summary>
    internal interface IFunctionalElement
    {
        /// <summary>
        /// Settable so containers can assign the position when a child is added.
        /// </summary>
        uint PositionID { get; set; }

        FunctionalElementType FEType { get; }

        IContainerFunctionalElement ParentElement { get; }

        string Identifier { get; }

        /// <summary>
        /// in C# the identifying object may not always be its string name, override it if this is the case (BSP: IFNode)
        /// </summary>
        object AccessKey { get; }

        string Name { get; }

        bool IsNegated { get; set; }

        /// <summary>
        /// Must be called before use; validSignatures tells which signatures the element carries.
        /// </summary>
        void Initialize(FunctionalElementType feType, int validSignatures, string identifier);

        void AddReferencedSignature(Components.IFSignatureProvider signature);

        bool HasImpact { get; }

        /// <summary>
        /// Returns the signature of the requested type held by this element.
        /// </summary>
        Components.IFSignatureProvider GetFElementFSignature(FSignatureType sigType);

        Components.IFSignatureContainer FSignatures { get; }
    }
}
