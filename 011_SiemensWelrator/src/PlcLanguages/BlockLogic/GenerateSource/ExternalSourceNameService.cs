/*
 * Answers name questions for external sources under one controller target by passing them to the
 * object frame name service. IsUniqueName and Lookup both resolve the Name attribute of the
 * external source type from the target's meta info and query inside the target's context.
 * SetUniqueName has the service adjust the name of an existing source object in place.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.NameService;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.GenerateSource
{
    /// <summary>
    /// Name Service implementation for ExternalSource handling
    /// </summary> 
    internal class ExternalSourceNameService : IExternalSourceNameService
    {
        private readonly INameService m_NameService;
        private readonly ICoreObject m_ControllerTarget;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="controllerTarget">PLC of generic target type (must provide ExternalSourceData as a core object)</param>
        /// <param name="nameService">Provider of the name service IxsaLor object frame instance</param>
        public ExternalSourceNameService(ICoreObject controllerTarget, INameService nameService)
        {
            m_NameService = nameService;
            m_ControllerTarget = controllerTarget;
        }

        /// <see cref="IExternalSourceNameService.IsUniqueName(string)"/>
        public bool IsUniqueName(string sourceName)
        {
            IObjectTypeInfo externalSourceType = m_ControllerTarget.Context.Meta.GetObjectType(ExternalSourceData.FullName);
            IAttributeSetInfo coreAttributeSet = externalSourceType.AttributeSets[typeof(ICoreAttributes).FullName];
            IAttributeInfo nameAttribute = coreAttributeSet.Attributes["Name"];
            var result = m_NameService.IsUniqueValue(m_ControllerTarget.Context, m_ControllerTarget, externalSourceType,
                nameAttribute, sourceName, false, null, null, TRefBehaviour.ConsiderLongNames);

            // Only a result whose numeric value equals ENameServiceResult.Unique counts as unique;
            // any other result code gives false.
            return (int)result.Return == (int)ENameServiceResult.Unique;
        }

        /// <see cref="IExternalSourceNameService.SetUniqueName(object)"/>
        public void SetUniqueName(object sourceObj)
        {
            // Input that is not an ICoreObject, null included, throws ArgumentException before the
            // name service is called.
            if (!(sourceObj is ICoreObject)) 
            {
                throw new ArgumentException("Expected an ICoreObject instance");
            }

            // The attribute is addressed by the full type name of ICoreAttributes followed by
            // ".Name".
            m_NameService.SetUniqueValue(sourceObj as ICoreObject, typeof(ICoreAttributes).FullName + ".Name", null, true);
        }

        /// <see cref="IExternalSourceNameService.Lookup(string)"/>
        public object[] Lookup(string sourceName)
        {
            IMetaInfo controllerTargetMetaInfo = m_ControllerTarget.Context.Meta;
            IObjectTypeInfo externalSourceType = controllerTargetMetaInfo.GetObjectType(ExternalSourceData.TypeId);
            IAttributeSetInfo coreAttributeSet = externalSourceType.AttributeSets[typeof(ICoreAttributes).FullName];
            IAttributeInfo nameAttribute = coreAttributeSet.Attributes["Name"];
            // The raw array is returned as it is; FindSourceByName in the target treats any length
            // other than one as an error.
            var sources = m_NameService.Lookup(m_ControllerTarget.Context, m_ControllerTarget, nameAttribute, sourceName, null, null);
            return sources;
        }
    }
}
