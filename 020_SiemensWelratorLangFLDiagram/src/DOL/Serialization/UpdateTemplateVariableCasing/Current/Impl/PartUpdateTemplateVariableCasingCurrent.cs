using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.IdentManager.DOLExternal;
using System;
using System.Linq;
using FLDInterface = Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using TemplateVariable = Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current.TemplateVariable;
using Ident = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;


namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.UpdateTemplateVariableCasing.Current.Impl
{
    /// <summary>
    /// This class decorates a part within a FLD-net.
    /// It receives a part exchange conform callbacks from serialization (a so called PartExchange)
    /// and maps all calls (callbacks) appropriately to FLD-api calls.
    /// The mapping of the callbacks to the FLD-api was already done within the base class.
    /// This class decorates the (callback method) overriding updating of template cardinality-,
    /// -operation- and -type-Casing
    /// </summary>
    class PartUpdateTemplateVariableCasingCurrent : PartBaseCurrent
    {
        #region constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PartUpdateTemplateVariableCasingCurrent"/> class.
        /// </summary>
        /// <param name="netBase">
        /// Already constructed object which here decorates this object.
        /// Means this FLDBase object will forward almost all callbacks to the other FLDBase object (decorated)
        /// after our optional/specific handling (i.e. checking data-integrity).
        /// Lifetime of this FLDBase object (dfened by constructor parameter here) will be longer than
        /// lifetime of this current.
        /// </param>
        /// <param name="createPartExchangeToDecorate">
        /// Already constructed object which will be decorated by this new object created here.
        /// PartExchange to be decorated is inclosed so it can be created on demand only.
        /// Lifetime of this decorated/forwarding Part.Exchange is (must be) longer than lifetime of
        /// this Part.Base.
        /// </param>
        public PartUpdateTemplateVariableCasingCurrent(NetBaseCurrent netBase, Func<IExchangePartCurrent> createPartExchangeToDecorate)
            :
            base(netBase, createPartExchangeToDecorate)
        { }

        #endregion constructors

        #region item-props

        /// <summary>
        /// Gets the GateLibrary-instance for current FLDNet. 
        /// </summary>
        protected  FLDInterface.IFLDGateLib GateLib
        {
            get
            {
                // The cast assumes this part was created under a
                // NetUpdateTemplateVariableCasingCurrent; under any other net type it throws
                // InvalidCastException.
                return ((NetUpdateTemplateVariableCasingCurrent)(NetBase)).GateLib;
            }
        }                

        #endregion item-props

        #region read and write some internal transient data  

        #region callback methods called/initiated by serializer object

        #region update current data
        /// <summary>
        /// Do some specific checking (this member-method is overridden here) after call of
        /// same base-member-method to continue with normal execution.
        /// In this case (here) the casing of the template variable names will be updated.
        /// </summary>
        protected override bool UpdateData()
        {
            // The base update runs first and its result is returned unchanged; the casing step
            // below never changes the success value.
            bool result = base.UpdateData();
            // only perform UpdateTemplateVariableNameCasing() if there is any template
            if (                                    
                  (PartData.TemplateCardinalities?.Count > 0)  ||
                  (PartData.TemplateOperations?.Count    > 0)  ||
                  (PartData.TemplateTypes?.Count         > 0)

               ) // only if any templatevar is available perform the algorithm
            {
                // Without a gate library or a known gate there are no names to compare against, so
                // template names are left exactly as read.
                if (GateLib?.Get(PartData.Gate) != null)
                {
                    if (PartData.TemplateCardinalities?.Count > 0)
                    {
                        // Each list is replaced by a new list holding the same template objects,
                        // whose names may have been changed in place.
                        PartData.TemplateCardinalities = UpdateTemplateVariableNameCasing(PartData.TemplateCardinalities,
                                                                                        GetTemplateNameListForTemplateType(Ident.TemplateType.Cardinality))
                                                                                        .Cast<TemplateVariable.TemplateCardinalityCurrent>().ToList();
                    }

                    if (PartData.TemplateOperations?.Count > 0)
                    {
                        PartData.TemplateOperations = UpdateTemplateVariableNameCasing(PartData.TemplateOperations,
                                                                                        GetTemplateNameListForTemplateType(Ident.TemplateType.Operation))
                                                                                        .Cast<TemplateVariable.TemplateOperationCurrent>().ToList();
                    }

                    if (PartData.TemplateTypes?.Count > 0)
                    {
                        PartData.TemplateTypes = UpdateTemplateVariableNameCasing(PartData.TemplateTypes,
                                                                                        GetTemplateNameListForTemplateType(Ident.TemplateType.Type))
                                                                                          .Cast<TemplateVariable.TemplateTypeCurrent>().ToList();
                    }
                }
            }
            
            return result;
        }

        /// <summary>
        /// Thin wrapper so the three template kinds share one call into the casing algorithm.
        /// </summary>
        private System.Collections.Generic.IEnumerable<TemplateVariable.BaseTemplateCurrent> UpdateTemplateVariableNameCasing
                                        (
                                            System.Collections.Generic.IEnumerable<TemplateVariable.BaseTemplateCurrent> templateTypes,
                                            System.Collections.Generic.IList<string> possibleTypes
                                        )
        {
            return Algo.UpdateTemplateVariableCasing.UpdateTemplateVariableNameCasing(templateTypes, possibleTypes);
        }

        /// <summary>
        /// Queried anew for each template kind, so a part with all three kinds asks the provider
        /// three times.
        /// </summary>
        private Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.IFamilyTemplateInfo[] GetFamilyTemplateInfo()
        {

            return CheckTemplateVariableNames.Current.Implementation.FamilyTemplateInfoProviderCurrent.GetFamilyTemplateInfo(GateLib, PartData);

        }

        /// <summary>
        /// Returns an empty list when the family has no template of the given kind; an empty list
        /// leaves every name unchanged.
        /// </summary>
        private System.Collections.Generic.IList<string> GetTemplateNameListForTemplateType(Ident.TemplateType templateType)
        {
            var namesList = new System.Collections.Generic.List<string>();                // default value

            foreach (string templateName in                              // determine template type
                    GetFamilyTemplateInfo().Where(a => a.Type == templateType).Select(a => a.Name))
            {
                namesList.Add(templateName);
            }
            return namesList;
        }

        #endregion update current data

        #endregion callback methods called/initiated by serializer object

        #endregion read and write some internal transient data
    }
}
