/*
 * Abstract base for module accessors. It stores the module and the resolver, rejects null for
 * either, leaves BaseIdDelayed and DesignatedCycleTime to subclasses, and formats those two values
 * into a debug string.
 */
using System;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation
{
    internal abstract class BaseFModuleDataAccessor : IFModuleDataAccessor, IDebugInfoData
    {
        /// <summary>
        /// Protected and not readonly, so subclasses can reassign the module after construction.
        /// </summary>
        protected IFModule m_Module;
        protected readonly IDataMemberResolver m_DataMemberResolver;

        protected BaseFModuleDataAccessor(IFModule fModule, IDataMemberResolver dataMemberResolver)
        {
            m_Module = fModule ?? throw new ArgumentNullException(nameof(fModule));
            m_DataMemberResolver = dataMemberResolver ?? throw new ArgumentNullException(nameof(dataMemberResolver));
        }

        public abstract bool BaseIdDelayed { get; }
        public abstract uint DesignatedCycleTime { get; }

        public bool HasDebugInfo => true;

        public string DebugInfo => BuildDebugInfo();

        /// <summary>
        /// For example, module "M1" with values true and 100 gives "M1: 'True','100'". Any
        /// exception thrown by a subclass override passes through to the caller.
        /// </summary>
        public string BuildDebugInfo()
        {
            var debugInfo = new System.Text.StringBuilder();
            debugInfo.Append(m_Module.Name + ": ");
            debugInfo.Append($"'{BaseIdDelayed}',");
            debugInfo.Append($"'{DesignatedCycleTime}'");
            return debugInfo.ToString();
        }
    }
}
