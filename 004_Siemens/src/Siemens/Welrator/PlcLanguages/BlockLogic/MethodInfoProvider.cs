using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic._BusinessLogic._OOP.Interfaces;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Internal implementation of IMethodInfoProvider.
    /// </summary>
    internal sealed class MethodInfoProvider : IMethodInfoProvider
    {
        #region Constructor

        /// <summary>
        /// An invalid or null method block leaves the provider marked invalid with all other
        /// properties at their defaults.
        /// </summary>
        public MethodInfoProvider(IMTHBlock methodBlock, IMethodService service)
        {
            if (methodBlock == null || !methodBlock.IsValid())
            {
                this.IsValid = false;
                return;
            }

            this.IsValid = true;
            var methodCoreObject = methodBlock.GetBlock();
            // A block from a tref has no usable object id, so OwnOjectId stays null for it.
            if (methodCoreObject == null || methodCoreObject.IsTRef)
            {
                // ownership of method in tref is imported from somewhere else and therefore has no valid object id
                this.OwnOjectId = null;
            }
            else
            {
                // Method is not from tref - it is loaded into the context and must be handled
                this.OwnOjectId = methodCoreObject.Id;
            }
            // The method number is truncated to 16 bits before the index lookup, and the looked up
            // index is truncated to 16 bits as well.
            var methodNumber = (ushort)methodBlock.Number;
            // methodCoreObject may be null here; it is passed on to the method service as it is.
            this.MethodIndex = (ushort)service.GetIndexFromMethodList(methodCoreObject, methodNumber);
            this.ClassNumber = methodBlock.GetParentClassBlockNumber();
            this.ParameterModified = methodBlock.ParameterModified;
        }

        #endregion Constructor

        #region IMethodInfoProvider Members

        public ushort MethodIndex { get; set; }
        public int ClassNumber { get; set; }
        public ObjectId? OwnOjectId { get; set; }
        public DateTime ParameterModified { get; set; }
        public bool IsValid { get; }

        #endregion IMethodInfoProvider Members
    }
}
