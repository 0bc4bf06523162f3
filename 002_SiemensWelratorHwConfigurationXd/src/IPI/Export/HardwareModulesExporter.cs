/*
 * Copies the attributes of a controller's CPU and CP modules from a source configuration object
 * into an IPI target object as persistent expando attributes. ExportModuleAttributesInTarget first
 * writes the CPU count and each CPU's blob. It then writes the source's name, comment and
 * invariant type name, and finally the CP count and the blobs of the CPs that pass the on-board
 * assignment filter. For each module, the injected factory creates a handler that collects its own
 * and its children's attributes, while the injected facade supplies module lists and core
 * attributes. The target must be set for export; the validation path only reads the source.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Enums;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Facade;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Factories;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Interfaces;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Export
{
    internal class HardwareModulesExporter : IExportValidation
    {
        /// <summary>
        /// Full type name passed with every added attribute, so the target stores them as
        /// persistent expando data.
        /// </summary>
        private string m_IPersistentExpandoAttributesType;
        private IConfigBase m_Source;
        private IConfigObject m_Target;
        private IIpiUtilityFacade m_IpiUtilityFacade;
        private IHardwareModuleFactory m_HardwareModuleFactory;
        internal HardwareModulesExporter(IConfigBase source, IConfigObject target, IIpiUtilityFacade ipiUtilityFacade, IHardwareModuleFactory hardwareModuleFactory)
        {
            m_IPersistentExpandoAttributesType = typeof(Siemens.Welrator.HwConfiguration.Model.IPersistentExpandoData).FullName;
            m_IpiUtilityFacade = ipiUtilityFacade;
            m_HardwareModuleFactory = hardwareModuleFactory;
            m_Source = source;
            m_Target = target;
        }

        internal void ExportModuleAttributesInTarget()
        {
            IConfigObjectCollection cpuModules = m_IpiUtilityFacade.GetCpusFromControllerTarget(m_Source);
            // Every CPU is accepted by this predicate; the core attributes are written only after
            // all CPUs.
            ExportAllModuleAttributes(cpuModules, module => true, "NumberOfCpus", IpiHandlerType.Cpu);
            SetCoreAttributes();

            IConfigObjectCollection cpModules = m_IpiUtilityFacade.GetCpsFromControllerTarget(m_Source);
            ExportAllModuleAttributes(cpModules, IsCpSupportedForExport, "NumberOfCpModules", IpiHandlerType.Cp);
        }

        bool IExportValidation.CanExport(out MultilingualText errorMessage)
        {
            return ((IExportValidation)new CpuHandler(string.Empty, m_Source)).CanExport(out errorMessage);
        }

        private void ExportAllModuleAttributes(IConfigObjectCollection modules, Predicate<IConfigObject> moduleSupportedPredicate, string moduleCountAttributeName, IpiHandlerType handlerType)
        {
            // The count is the size of the whole collection, including modules the predicate later
            // skips, so for CPs it can exceed the number of exported blobs.
            m_Target.AttributeAccess.AddAnyAttribute(moduleCountAttributeName, null, modules.Count, false, m_IPersistentExpandoAttributesType);

            int i = 0;

            foreach (IConfigBase item in modules)
            {
                // The counter goes up before the predicate check, so module numbers keep the
                // position in the collection even when modules are skipped; for example, the third
                // CPU always gets number 3.
                i++;

                if (moduleSupportedPredicate((IConfigObject)item))
                {
                    // The factory may return null; the null-conditional call and the null checks
                    // below then make that module add nothing.
                    IHardwareModule moduleHandler = m_HardwareModuleFactory.CreateHardwareModule(item, i, handlerType);

                    moduleHandler?.ExportModuleAttributes();

                    // Child attributes are added before the module's own CPU or CP attributes.
                    ExportChildAttributesInTarget(moduleHandler);

                    switch (handlerType)
                    {
                        case IpiHandlerType.Cpu:
                            AddCpuAttributesInTarget(i, moduleHandler);
                            break;
                        case IpiHandlerType.Cp:
                            AddCpAttributesInTarget(moduleHandler);
                            break;
                    }
                }
            }
        }

        private void AddCpAttributesInTarget(IHardwareModule moduleHandler)
        {
            if (moduleHandler != null)
            {
                foreach (KeyValuePair<string, object> modulePair in moduleHandler.ModuleAttributes)
                {
                    // Each CP value is cast directly to CoreBlob, so a value of another type
                    // throws InvalidCastException, whereas child values use "as" and become null.
                    m_Target.AttributeAccess.AddAnyAttribute(modulePair.Key, null, (CoreBlob)modulePair.Value, false, m_IPersistentExpandoAttributesType);
                }
            }
        }

        private void AddCpuAttributesInTarget(int moduleNumber, IHardwareModule moduleHandler)
        {
            if (moduleHandler != null)
            {
                string attributeIdentifier = GetCpuAttributeName(moduleNumber);
                // Only the handler entry whose key equals this CPU's generated name is copied;
                // other entries in ModuleAttributes are not written for CPUs.
                m_Target.AttributeAccess.AddAnyAttribute(attributeIdentifier, null, moduleHandler.ModuleAttributes[attributeIdentifier] as CoreBlob, false, m_IPersistentExpandoAttributesType);
            }
        }

        private string GetCpuAttributeName(int moduleNumber)
        {
            // The first CPU is named plain "Cpu". Later ones use GenerateAttributeName with a
            // zero-based index, so module 2 gets the name generated from "Cpu" and 1.
            return (moduleNumber != 1) ? IpiUtilities.GenerateAttributeName("Cpu", moduleNumber - 1) : "Cpu";
        }

        private void SetCoreAttributes()
        {
            string objName = m_IpiUtilityFacade.GetName(m_Source);
            CoreTextAttribute objComment = m_IpiUtilityFacade.GetComment(m_Source);
            string objInvariantTypeName = m_IpiUtilityFacade.GetInvariantTypeName(m_Source);
            // Name is set with SetAnyAttribute, while comment and type name are added as expando
            // attributes.
            m_Target.AttributeAccess.SetAnyAttribute("Name", objName);
            // The comment is read in the context's default language; with no comment object, the
            // target gets an empty string.
            string commentStr = (objComment == null) ? string.Empty : objComment[m_Source.ConfigObject.CoreObject.Context.DefaultLanguage];
            m_Target.AttributeAccess.AddAnyAttribute("CatalogComment", null, commentStr, false, typeof(Siemens.Welrator.HwConfiguration.Model.IPersistentExpandoData).FullName);
            m_Target.AttributeAccess.AddAnyAttribute("InvariantTypeName", null, objInvariantTypeName, false, typeof(Siemens.Welrator.HwConfiguration.Model.IPersistentExpandoData).FullName);
        }

        private void ExportChildAttributesInTarget(IHardwareModule moduleAttributes)
        {
            if (moduleAttributes?.Childs == null)
            {
                return;
            }

            foreach (var child in moduleAttributes.Childs)
            {
                foreach (KeyValuePair<string, object> modulePair in child.ModuleAttributes)
                {
                    m_Target.AttributeAccess.AddAnyAttribute(modulePair.Key, null, modulePair.Value as CoreBlob, false, m_IPersistentExpandoAttributesType);
                }
            }
        }

        private bool IsCpSupportedForExport(IConfigObject cpModule)
        {
            AttributeAccessCode accessCode = new AttributeAccessCode();
            // Both spellings of the attribute are read, with 99 as the default. A CP is skipped as
            // soon as either one is readable and not 2. For example, 2 under one name and nothing
            // under the other exports it, and if neither is readable it is exported too.
            uint OnBoardCpAssigment = cpModule.AttributeAccess.GetAnyAttribute<uint>("OnBoardCpAssigment", accessCode, 99u);
            AttributeAccessCode accessCode1 = new AttributeAccessCode();
            uint OnBoardCpAssignment = cpModule.AttributeAccess.GetAnyAttribute<uint>("OnBoardCpAssignment", accessCode1, 99u);
            if ((accessCode.IsOkay && OnBoardCpAssigment != 2) || (accessCode1.IsOkay && OnBoardCpAssignment != 2))
            {
                return false;
            }

            return true;
        }
    }
}
