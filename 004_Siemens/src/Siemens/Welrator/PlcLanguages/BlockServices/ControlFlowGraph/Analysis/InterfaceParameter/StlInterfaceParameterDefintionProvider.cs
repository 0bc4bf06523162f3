/*
 * Finds which block parameters one STL statement writes, and wraps each as an
 * InterfaceParameterDefinition tied to the statement. GetDefinitions takes the statement's
 * migration form and lets IsInterfaceParameterAccess classify it. Three cases qualify. The first
 * is SFB calls whose actual parameters are Output or Return interface accesses. The second is SPB
 * statements whose address operand lies in the Return, Input or Output section. The third is R or
 * RESET, or S or SET when the RLO state held for the statement is Defined1, on an Output or Return
 * interface access. The RLO states arrive through the constructor as a map keyed by network id and
 * statement id.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Analysis;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.PlcMigration.Interface;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Base;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.RLO;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework;
using Siemens.Welrator.PlcLanguages.PLInterface;
using System;
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface; 
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using System.Linq; 

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.InterfaceParameter
{
    internal class StlInterfaceParameterDefintionProvider : IDefinitionProvider<InterfaceParameterDefinition>
    {
        /// <summary>
        /// The map is held by reference and consulted for S and SET statements.
        /// </summary>
        public StlInterfaceParameterDefintionProvider(IDictionary<SectionStatementId, RLODefinitionState> statementRLOStates)
        {
            m_StatementRLOStates = statementRLOStates;
        }
        /// <summary>
        /// Returns one definition per recorded member, or an empty sequence when nothing qualifies.
        /// A null statement throws.
        /// </summary>
        public IEnumerable<InterfaceParameterDefinition> GetDefinitions(IAnalyzerStatement statement)
        {
            if (statement == null)
            {
                throw new System.ArgumentNullException("statement");
            }
            VelvoTroMigrationStlStatement migrationStatement = statement.GetLanguageSpecificRepresentation<VelvoTroMigrationStlStatement>();
            List<InterfaceParameterDefinition> interfaceParameterDefinition = new List<InterfaceParameterDefinition>();
            // Index i of the two out lists belongs to the same parameter, so they are paired by
            // position.
            if (IsInterfaceParameterAccess(migrationStatement, out ICollection<IMember> parameterDataMember, out ICollection<Section> parameterSection))
            {
                for (int i = 0; i < parameterDataMember.Count; i++)
                {
                    interfaceParameterDefinition.Add(new InterfaceParameterDefinition(statement, parameterDataMember.ElementAtOrDefault(i), parameterSection.ElementAtOrDefault(i)));
                }
                return interfaceParameterDefinition;
            }
            return Enumerable.Empty<InterfaceParameterDefinition>();
        }
        /// <summary>
        /// Marks this provider as the one used for STL sections.
        /// </summary>
        public SectionLanguage Language => SectionLanguage.Stl ;

        /// <summary>
        /// This function checks whether the operand of an statement is an interface parameter access.
        /// </summary>
        /// <param name="statement">Etl or Stl statement</param>
        /// <param name="parameterDataMember">parameter data mamber of the interface access.</param>
        /// <param name="parameterSection">Section Info.</param>
        private bool IsInterfaceParameterAccess(VelvoTroMigrationStlStatement statement, out ICollection<IMember> parameterDataMember, out ICollection<Section> parameterSection)
        {
            // The out lists start empty, so every early false return still leaves them non-null.
            parameterDataMember = new List<IMember>();
            parameterSection = new List<Section>();
            // A statement without a first operand is rejected before its operation is inspected,
            // calls included.
            if (statement == null || statement.Operands[0] == null || statement.Operands[0].Operand == null)
            {
                return false;
            }
            // Handle call
            if (statement.Operation == AwlOperator.CALL_SFB && statement.CallInfo != null)
            {
               if(statement.CallInfo.BlockInterfaceInfo != null)
               {
                    // Block parameter i pairs with actual parameter i + 1 because GetActPara is
                    // indexed from 1.
                    for (int i = 0; i < statement.CallInfo.BlockInterfaceInfo.BlockParameterInfos.Count; i++)
                    {
                        IInterfaceAccess interfaceAccess = GetCallOutInterfaceAccessParameter(statement.CallInfo.GetActPara(i + 1));
                        if (interfaceAccess != null)
                        {
                            IBlockParameterInfo pi = statement.CallInfo.BlockInterfaceInfo.BlockParameterInfos[i];
                            if (pi != null)
                            {
                                // Both the actual operand and the formal parameter must be Output
                                // or Return.
                                if (pi.Section == Section.Output || pi.Section == Section.Return)
                                {
                                    IMember member = GetFirstLevelDataMember(interfaceAccess.GetMember());
                                    parameterSection.Add(pi.Section);
                                    parameterDataMember.Add(member);
                                }
                            }
                        }
                    }

                    // A call that records nothing falls through to the final false.
                    if (parameterDataMember.Count > 0)
                    {
                        return true;
                    }
               }
               else
               {
                  // Without block interface info, the expanded library parameters describe the
                  // formal parameters, paired with the same 1-based offset.
                  if(statement.CallInfo.LibraryParameterExpanded != null)
                  {
                    for (int i = 0; i < statement.CallInfo.LibraryParameterExpanded.Length; i++)
                    {
                        IInterfaceAccess interfaceAccess = GetCallOutInterfaceAccessParameter(statement.CallInfo.GetActPara(i + 1));
                        if (interfaceAccess != null)
                        {
                            ILibraryParameterInfo lpi = statement.CallInfo.LibraryParameterExpanded[i];
                            if (lpi != null)
                            {
                                if (lpi.Section == Section.Output || lpi.Section == Section.Return)
                                {
                                    IMember member = GetFirstLevelDataMember(interfaceAccess.GetMember());
                                    parameterSection.Add(lpi.Section);
                                    parameterDataMember.Add(member);
                                }
                            }
                        }
                    }

                    if (parameterDataMember.Count > 0)
                    {
                        return true;
                    }
                  }
               }
            }
            else
            {
                //handle spb set connector
                IAddress address = statement.Operands[0].Operand as IAddress;
                
                // Unlike the other cases, Input is accepted here, and the storage's own member is
                // recorded without first-level reduction. An SPB statement that matches nothing
                // goes on to the interface-access check below.
                if (address != null && statement.Operation == AwlOperator.SPB)
                {
                    var simatic = address.GetSimaticStorage() as ISimaticStorageExtended;

                    if (simatic != null && (simatic.Section == Section.Return ||  simatic.Section == Section.Input ||  simatic.Section == Section.Output))
                    {
                        IMember member = simatic.GetMember();
                        parameterSection.Add(simatic.Section);
                        parameterDataMember.Add(member);
                    }
                    if (parameterDataMember.Count > 0)
                    {
                        return true;
                    }
                }
                // Handles U #ID1 = R #ID1, (S/R/FN #ID2)
                IInterfaceAccess operand = statement.Operands[0].Operand as IInterfaceAccess;
                
                // Operands that are not interface accesses yield no definition, so any statement
                // with such an operand ends here.
                if (operand == null)
                {
                    return false;
                }

                // R and RESET always qualify. S and SET qualify only when IsRLODefinedAtStatement
                // reports Defined1 for this statement.
                if (statement.Operation == AwlOperator.R || statement.Operation == AwlOperator.RESET || ((statement.Operation == AwlOperator.S || statement.Operation == AwlOperator.SET) && IsRLODefinedAtStatement(statement)))
                {
                    IMember member = GetFirstLevelDataMember(operand.GetMember());
                    // The out values are replaced by one-element arrays before the section check,
                    // so they are set even when false is returned. GetDefinitions reads them only
                    // when true is returned.
                    parameterSection = new Section[] { operand.Section };
                    parameterDataMember = new IMember[] { member };
                    if (operand.Section == Section.Output || operand.Section == Section.Return)
                    {

                        return true;
                    }
                }

            }
            return false;
        }
            
        private bool IsRLODefinedAtStatement(VelvoTroMigrationStlStatement statement)
        {
            RLODefinitionState states;
            // A statement with no entry leaves states at the enum's default value, and only
            // Defined1 gives true.
            m_StatementRLOStates.TryGetValue(new SectionStatementId(statement.NetID, statement.UId), out states);
            return states == RLODefinitionState.Defined1;
        }

        /// <summary>
        /// Returns the actual parameter's operand only when it is an interface access in the Output
        /// or Return section, and null otherwise.
        /// </summary>
        private static IInterfaceAccess GetCallOutInterfaceAccessParameter(IReference actPara)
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
        /// Maps a member to its FirstLevelMember and passes null through, so call and reset
        /// definitions are recorded against that member.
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

        private readonly IDictionary<SectionStatementId, RLODefinitionState> m_StatementRLOStates;
    }
}
