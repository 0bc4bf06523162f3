using System;
using Siemens.Welrator.Safety.Core.Exceptions;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Visualization;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities
{
    /// <summary>
    /// Function call
    /// </summary>
    /// <typeparam name="TSource">The type of the source data element.</typeparam>
    internal abstract class AttributedCallFunctionalElement<TSource> : AttributedReferenceObjectOwnerFunctionalElement<TSource> ,
        IDataBlockAccessor, IInstanceDBCallUser, IBlockCaller
        where TSource : class, ISourceElement
    {
        #region ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="AttributedCallFunctionalElement&lt;TSource&gt;"/> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="fSignatureFactory">The F signature factory.</param>
        protected AttributedCallFunctionalElement(ICodeBlockFunctionalElement parent, IFSignatureFactory fSignatureFactory)
            : base(parent, fSignatureFactory)
        {
        }

        #endregion ctor

        #region AttributedReferenceObjectOwnerFunctionalElement (override)

        /// <summary>
        /// Gets the indicator if a functional signature is calculated for this functional element
        /// or if it is just forwarded within the block functional signature.
        /// </summary>
        public override bool HasImpact => SourceData.CallHasInstanceDataBlock;

        /// <summary>
        /// Gets the type-specific part of the functional element name. Overrides BaseFunctionalElement.
        /// </summary>
        /// <param name="sourceData">The source information in the analyzer symbol table.</param>
        /// <returns>The type-specific part of the functional element's name.</returns>
        protected override string GetTypeSpecificationName(TSource sourceData)
        {
            // Calls are named by gate type only, with no program-wide unique suffix as the default
            // and input elements get.
            return sourceData.GateType.ToString();
        }

        #endregion AttributedCallFunctionalElement (override)

        #region IInstanceDBCallUser Members

        /// <summary>
        /// Gets a value indicating whether this instance has call instance DB.
        /// </summary>
        public bool HasCallInstanceDB => SourceData.CallHasInstanceDataBlock;

        /// <summary>
        /// Gets the call instance DB data access.
        /// </summary>
        public IIdentDataAccess CallInstanceDBDataAccess => SourceData.InstanceDataBlockIdentDataAccess;

        #endregion IInstanceDBCallUser Members

        #region IBlockCaller Members

        /// <summary>
        /// Indicates if the caller is global.
        /// </summary>
        public override bool IsGlobal
        {
            // A call is treated as a global reference whatever its source data holds.
            get { return true; }
        }

        #endregion IBlockCaller Members

        #region IDataBlockAccessor Members

        /// <summary>
        /// Gets a value indicating whether the instance really uses a data block (not simulating data block usage).
        /// </summary>
        bool IDataBlockAccessor.UsesDataBlock =>
            SourceData.CallHasInstanceDataBlock && !SourceData.CallHasMultiInstance;

        /// <summary>
        /// Gets the name of the data block which is used by this instance.
        /// </summary>
        string IDataBlockAccessor.DataBlockName
        {
            get
            {
                // Callers must check UsesDataBlock first; multi-instance calls and calls without
                // an instance DB have no data block of their own.
                if (!((IDataBlockAccessor)this).UsesDataBlock)
                {
                    throw new InvalidOperationException("This instance does not use a datablock. Ask UsesDataBlock prior to call this method.");
                }

                // The instance DB's variable name serves as the data block name.
                return CallInstanceDBDataAccess.VariableName;
            }
        }

        /// <summary>
        /// Resolves the call's instance DB among the parent code block's known data blocks, under
        /// the same precondition as DataBlockName.
        /// </summary>
        IDataBlockInformationProvider IDataBlockAccessor.GetDataBlockInformationProvider()
        {
            if (!((IDataBlockAccessor)this).UsesDataBlock)
            {
                throw new InvalidOperationException("This instance does not use a datablock. Ask UsesDataBlock prior to call this method.");
            }

            // The parent is cast to ICodeBlockFunctionalElement, so this element must sit directly
            // under a code block.
            if (((ICodeBlockFunctionalElement)ParentElement).GetDataBlockInformationProvider(CallInstanceDBDataAccess.VariableName, out var provider))
            {
                return provider;
            }

            // A resolvable instance DB that is missing from the runtime group's failsafe blocks
            // stops the signature calculation rather than being skipped.
            throw new FunctionalSignatureCalculationException("A datablock used by a call could not be found in the list of failsafe blocks of the current runtimegroup.");
        }


        #endregion IDataBlockAccessor Members

        #region ICodedElementProvider<BaseCalledBlockIdentDataAccess> Members

        /// <summary>
        /// Gets the called block ident data access object.
        /// </summary>
        public IIdentDataAccess CalledBlockIdentDataAccess => SourceData.IdentDataAccess;

        #endregion ICodedElementProvider<BaseCalledBlockIdentDataAccess> Members

        #region Operations

        /// <summary>
        /// Visualizes a AttributedCallFunctionalElement using a visualizer.
        /// </summary>
        /// <param name="visualizer">The visualizer which renders the functional element data.</param>
        /// <param name="level">The level of the visualized object within the hierarchy.</param>
        public override void Visualize(IVisualizer visualizer, int level)
        {
            if (visualizer == null)
            {
                throw new ArgumentNullException(paramName: nameof(visualizer));
            }

            visualizer.Visualize(this, level);
        }

        #endregion Operations
    }
}
