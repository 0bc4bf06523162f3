/*
 * Finds which output or return parameters of the block one FLD part writes, and wraps each as an
 * InterfaceParameterDefinition tied to the analysed statement. GetDefinitions fetches the part and
 * hands it to IsInterfaceParameterAccess. That method walks the part's connections and keeps those
 * whose wire's first reference is an Output or Return interface access. It also checks the
 * connected pin's declared section against Output or Return. Two kinds of part are handled: coils,
 * whose pins are described by library parameter info, and call-out parts with a block interface,
 * whose pins are described by block parameter info. Members are reduced to their FirstLevelMember
 * before being recorded.
 */
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Base;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework;
using System;
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface; 
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface.Hardware;
using Siemens.Welrator.PlcLanguages.PLInterface;
using System.Linq;
using GateType = Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface.GateTypeInternal;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.InterfaceParameter
{
    internal class FldInterfaceParameterDefinitionProvider : IDefinitionProvider<InterfaceParameterDefinition>
    {
        /// <summary>
        /// Returns one definition per recorded member, or an empty sequence when the part writes no
        /// output or return parameter. A null statement throws.
        /// </summary>
        public IEnumerable<InterfaceParameterDefinition> GetDefinitions(IAnalyzerStatement analyzeStatement)
        {
            if (analyzeStatement == null)
            {
                throw new ArgumentNullException(nameof(analyzeStatement));
            }

            IFLDPart actualPart = analyzeStatement.GetLanguageSpecificRepresentation<IFLDPart>();
            List<InterfaceParameterDefinition> interfaceParameterDefinition = new List<InterfaceParameterDefinition>();

            // The two out lists are filled in step, so index i of each belongs to the same
            // connection and they are paired by position.
            if (IsInterfaceParameterAccess(actualPart, out ICollection<IMember> parameterDataMember, out ICollection<Section> parameterSection))
            {
                for (int i = 0; i < parameterDataMember.Count; i++)
                {
                    interfaceParameterDefinition.Add(new InterfaceParameterDefinition(analyzeStatement, parameterDataMember.ElementAtOrDefault(i), parameterSection.ElementAtOrDefault(i)));
                }
                return interfaceParameterDefinition;
            }

            return Enumerable.Empty<InterfaceParameterDefinition>();
        }

        /// <summary>
        /// Marks this provider as the one used for FLD sections.
        /// </summary>
        public SectionLanguage Language => SectionLanguage.Fld ;

        /// <summary>
        /// Returns true when at least one connection was recorded. The out lists are always
        /// non-null and are empty when nothing matched. Parts that are neither coils nor call-outs
        /// with a block interface record nothing.
        /// </summary>
        private static bool IsInterfaceParameterAccess(IFLDPart actualPart, out ICollection<IMember> parameterDataMember, out ICollection<Section> parameterSection)
        {
            bool isInterfaceParameterAccess = false;
            parameterDataMember = new List<IMember>();
            parameterSection = new List<Section>();
            
            if (actualPart.GateFacade.GateType == GateType.Coil || actualPart.GateFacade.GateType == GateType.UncondCoil)
            {
                for (int i = 0; i < actualPart.AccessHelper.ConnectionsCount; i++)
                {
                    IFLDPartConnection connection = actualPart.Connections.Values[i];
                    IFLDPartConnectionInternalUId actUID = connection.UId;
                    // A connection counts only if it has a pin number, a wire, and at least one
                    // reference on that wire. Only the first reference is inspected.
                    if (actUID.PinNumber != null && connection.Wire != null && connection.Wire.AccessHelper.GetReferences().FirstOrDefault() != null)
                    {
                        IInterfaceAccess connectedOperand = GetCallOutInterfaceAccessParameter(connection.Wire.AccessHelper.GetReferences().FirstOrDefault());
                        if (connectedOperand != null)
                        {
                            // Pin numbers are treated as 1-based, so pin 1 reads entry 0 of the
                            // library parameter info.
                            ILibraryParameterInfo lpi = actualPart.AsInstructionPart.GenericInterface.LibraryParameterInfo[(int)actUID.PinNumber - 1];
                            if (lpi != null)
                            {
                                // The operand must be an Output or Return access, and the pin must
                                // also be declared Output or Return. A pin of another section is
                                // skipped even when its wire carries such an operand.
                                if (lpi.Section == Section.Output || lpi.Section == Section.Return)
                                {
                                    // The member may be null when the access yields none. It is
                                    // still recorded, which keeps both lists the same length.
                                    IMember member = GetFirstLevelDataMember(connectedOperand.GetMember());
                                    parameterSection.Add(lpi.Section); 
                                    parameterDataMember.Add(member);
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // Call-out parts without a call part or without a block interface record nothing.
                if (actualPart.GateFacade.FamilyFacade.FamilyType == FamilyType.Call_out && actualPart.AsCallPart != null && actualPart.AsCallPart.BlockIF != null)
                {
                    for (int i = 0; i < actualPart.AccessHelper.ConnectionsCount; i++)
                    {
                        IFLDPartConnection connection = actualPart.Connections.Values[i];
                        IFLDPartConnectionInternalUId actUID = connection.UId;
                        if (actUID.PinNumber != null && connection.Wire != null && connection.Wire.AccessHelper.GetReferences().FirstOrDefault() != null)
                        {
                            IInterfaceAccess connectedOperand = GetCallOutInterfaceAccessParameter(connection.Wire.AccessHelper.GetReferences().FirstOrDefault());
                            if (connectedOperand != null)
                            {
                                // Uses the same 1-based pin mapping as for coils, here into the
                                // callee's block parameter infos.
                                IBlockParameterInfo pi = actualPart.AsCallPart.BlockIF.BlockParameterInfos[(int)actUID.PinNumber - 1];
                                if (pi != null)
                                {
                                    if (pi.Section == Section.Output || pi.Section == Section.Return)
                                    {
                                        IMember member = GetFirstLevelDataMember(connectedOperand.GetMember());
                                        parameterSection.Add(pi.Section);
                                        parameterDataMember.Add(member);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            if (parameterDataMember.Count > 0)
            {
                isInterfaceParameterAccess = true;
            }
            return isInterfaceParameterAccess;
        }

        /// <summary>
        /// Returns the reference's operand only when it is an interface access in the Output or
        /// Return section. Returns null for a null reference, any other operand type or any other
        /// section.
        /// </summary>
        private static IInterfaceAccess GetCallOutInterfaceAccessParameter(IFLDReference actPara)
        {
           
            if (actPara != null)
            {
                IInterfaceAccess interfaceAccess = actPara.Operand as IInterfaceAccess;

                if (interfaceAccess != null && (interfaceAccess.Section == Section.Output || interfaceAccess.Section == Section.Return))
                {
                    return interfaceAccess;
                }
            }
            return null;
        }

        /// <summary>
        /// Maps a member to its FirstLevelMember and passes null through, so definitions are
        /// recorded against that member rather than the accessed one.
        /// </summary>
        private static IMember GetFirstLevelDataMember(IMember member)
        {
            if (member == null)
            {
                return null;
            }
            IMember mT = member.FirstLevelMember;
            return mT;
        }
    }
}
