/*
 * Turns a compiler instruction into instruction identifier data. The IInstruction overload casts
 * the instruction to IInstructionInternal to reach its library element services, and reads the
 * display version and the ENO deactivation flag from them. Two private helpers collect the
 * template variables and the generic parameters. Everything is then forwarded to the raw overload,
 * which wraps an InstructionDataEOM in an IdentDataEOM through the two-argument constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

using Siemens.Automation.ObjectFrame.Meta.Contracts.Annotations;

using Siemens.Welrator.Lang.FLDiagram.DOL.IdentDataEOM.Impl.IdentData;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.IdentDataEOM.Impl.Factory.IdentData.Impl
{
    [SiemensComponent]
    internal class FactoryForInstructionDataEOM : FactoryForDataEOMBase
    {
        // public
        public FactoryForInstructionDataEOM(IIdentInfo identInfo, IFactoryForIdentDataEOM factoryForIdentDataEOM, TryCreateIdentData tryCreateIdentData)
            : base(identInfo, factoryForIdentDataEOM, tryCreateIdentData)
        {
        }

        // private
        private IEnumerable<ITemplateVariableEOM> GetTemplateVariables(IInstruction instruction)
        {
            // The result is always a list. It is empty when the instruction or its
            // TemplateParameterInfo is null; otherwise it holds one TemplateVariableEOM per entry,
            // in source order.
            IList<ITemplateVariableEOM> templateVariables = new List<ITemplateVariableEOM>();
            if (instruction?.TemplateParameterInfo != null)
            {
                foreach (var templatePara in instruction.TemplateParameterInfo)
                {
                    templateVariables.Add(new TemplateVariableEOM(templatePara));
                }
            }

            return templateVariables;
        }

        private IEnumerable<IGenericParameterEOM> GetGenericInterface(IInstruction instruction)
        {
            // Unlike the template variables, the result stays null when the instruction is null or
            // has no library parameters, so an empty list is never returned and GenericInterface
            // may end up null.
            List<IGenericParameterEOM> genericParameters = null;
            if (instruction != null && instruction.LibraryParameterInfo.Any())
            {
                genericParameters = new List<IGenericParameterEOM>();
                foreach (var libraryParameterInfo in instruction.LibraryParameterInfo)
                {
                    // Each entry copies the section, the type's name and the template reference
                    // type.
                    genericParameters.Add(new GenericParameterEOM
                    {
                        Section = libraryParameterInfo.Section,
                        Type = libraryParameterInfo.Type.Name,
                        TemplateReferenceType = libraryParameterInfo.TemplateReferenceType
                    });
                }
            }

            return genericParameters;
        }

        // public
        public bool TryCreateInstructionData(String name, String version, Boolean? enoIsDeactivateable, IEnumerable<ITemplateVariableEOM> templateVariables, IEnumerable<IGenericParameterEOM> genericInterface, [Out]out IIdentDataEOM identData)
        {
            // A null templateVariables becomes an empty array, and any other sequence is
            // materialized with ToArray so the source is not enumerated again later.
            // genericInterface is stored exactly as passed, null included.
            identData = new DOL.IdentDataEOM.Impl.IdentData.IdentDataEOM(
                this.FactoryForIdentDataEOM,
                new InstructionDataEOM
                {
                    Name = name,
                    Version = version,
                    EnoIsDeactivateable = enoIsDeactivateable,
                    TemplateVariables = (templateVariables == null) ? new ITemplateVariableEOM[0] : templateVariables.ToArray(),
                    GenericInterface = genericInterface,
                });

            return identData != null;
        }

        public bool TryCreateInstructionData(IInstruction instruction, [Out]out IIdentDataEOM identData)
        {
            if (instruction == null)
            {
                // Null is rejected before the cast and the calls to Display and
                // GetTemplateVariables.
                throw new ArgumentNullException("instruction");
            }

            // The cast throws InvalidCastException for an instruction that does not implement
            // IInstructionInternal.
            ILibraryElementServicesInternal identInternal = ((IInstructionInternal)instruction).LibraryElementServices;
            // The inner call's return value is discarded, and the outcome is recomputed from
            // identData on the next line.
            this.TryCreateInstructionData(instruction.Display(), identInternal.DisplayVersion, identInternal.EnoIsDeactivateable, GetTemplateVariables(instruction), GetGenericInterface(instruction), out identData);
            return identData != null;
        }
    }
}
