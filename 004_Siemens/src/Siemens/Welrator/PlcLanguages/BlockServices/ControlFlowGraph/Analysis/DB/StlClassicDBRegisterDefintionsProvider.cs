/*
 * Turns one STL statement into at most one classic DB register definition that describes how the
 * statement affects the data block register. The checks run in a fixed order and the first match
 * decides: a CDB operation, then an AUFDB on the DB range, then any call, then a plain statement
 * whose first operand is a fully qualified global access. Calls are split into FC calls, which use
 * their first global-access parameter, multi-instance calls and single-instance FB calls. The
 * block given at construction only describes the failing statement when a single-instance call has
 * an unexpected instance type.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.PlcMigration.Interface;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.STLCallInfo;
using Siemens.Welrator.PlcLanguages.BlockServices.Common.Util;
using Siemens.Welrator.PlcLanguages.BlockServices.Common.Util.Extensions;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.Base;
using Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Framework;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.PlcLanguages.BlockServices.ControlFlowGraph.Analysis.DB
{
    internal class StlClassicDBRegisterDefintionsProvider : IDefinitionProvider<ClassicDBRegisterDefinition>
    {
        /// <summary>
        /// Used only to build the error message in CreateSingleInstanceDbDefinition.
        /// </summary>
        private readonly IBlock m_Block;

        public StlClassicDBRegisterDefintionsProvider(IBlock block)
        {
            if (block == null)
            {
                throw new ArgumentNullException("block");
            }

            m_Block = block;
        }

        /// <inheritdoc />
        public SectionLanguage Language { get { return SectionLanguage.Stl; } }

        /// <summary>
        /// Get the definitions for the given statement
        /// </summary>
        /// <param name="statement">Statement to get definitions for</param>
        /// <returns>List of fully qualified db definitions</returns>
        public IEnumerable<ClassicDBRegisterDefinition> GetDefinitions(IAnalyzerStatement statement)
        {
            if (statement == null)
            {
                throw new ArgumentNullException("statement");
            }

            var stlStatement = statement.GetLanguageSpecificRepresentation<VelvoTroMigrationStlStatement>();

            ClassicDBRegisterDefinition definition;
            // CDB records a ChangeDb definition, and no DB identifier is set here.
            if (stlStatement.Operation == AwlOperator.Cdb)
            {
                definition = new ClassicDBRegisterDefinition(statement)
                {
                    DefinitionType = ClassicDBRegisterDefinition.DefinitionTypes.ChangeDb,
                };
            }
            else if (stlStatement.Operation == AwlOperator.Aufdb && stlStatement.Range == Welrator.Lang.IdentManager.DOLExternal.Ident.OperandRange.Db)
            {
                definition = new ClassicDBRegisterDefinition(statement)
                {
                    DefinitionType = ClassicDBRegisterDefinition.DefinitionTypes.OpenDb
                };

                // The identifier is the block number as an invariant-culture string, so number 5
                // gives "5"; if the first operand is not an AUFDB block, the identifier is left
                // unset.
                IAufDBBlock aufDbBlock = stlStatement.Operands[0].Operand as IAufDBBlock;
                if (aufDbBlock != null)
                {
                    definition.DbIdentifier = aufDbBlock.Number.ToString(CultureInfo.InvariantCulture);
                }
            }
            else if (stlStatement.CallInfo != null)
            {
                // An AUFDB on a range other than DB is not treated as an open; it falls through to
                // this branch and the next one.
                definition = this.GetFullQualifiedDefinitionFromCall(statement, stlStatement);
            }
            else
            {
                // A non-call statement defines the register only when its first operand is a
                // global access.
                definition = GetFullQualifiedDefinitionFromStatement(statement, stlStatement);
            }

            // Null from any branch becomes an empty sequence, so callers always see zero or one
            // definition.
            if (definition == null)
            {
                return Enumerable.Empty<ClassicDBRegisterDefinition>();
            }

            return Enumerable.Repeat(definition, 1);
        }

        private static ClassicDBRegisterDefinition GetFullQualifiedDefinitionFromStatement(IAnalyzerStatement analyzerStatement, VelvoTroMigrationStlStatement statement)
        {
            // A null first operand slot means no definition.
            if (statement.Operands[0] != null)
            {
                IGlobalAccess fullQualifiedAccess = statement.Operands[0].Operand as IGlobalAccess;
                if (fullQualifiedAccess != null)
                {
                    return CreateFullQualifiedDbRegisterDefiniton(analyzerStatement, fullQualifiedAccess);
                }
            }

            return null;
        }

        private ClassicDBRegisterDefinition GetFullQualifiedDefinitionFromCall(IAnalyzerStatement analyzerStatement, VelvoTroMigrationStlStatement statement)
        {
            // Order matters: IsCalleeFcBlock and IsCalleeSingleInstanceFb test opposite values of
            // IsFB, so every non-FC call is an FB call, and testing multi-instance first turns an
            // FB call whose first operand is an interface access into a MultiInstanceDi definition
            // rather than a single-instance one.
            if (IsCalleeFcBlock(statement))
            {
                return GetFullQualifiedDefinitionFromCallInfoParameters(analyzerStatement, statement);
            }

            if (IsMultiInstanceCall(statement))
            {
                return CreateMultiInstanceDbDefinition(analyzerStatement);
            }

            if (IsCalleeSingleInstanceFb(statement))
            {
                return CreateSingleInstanceDbDefinition(analyzerStatement, statement);
            }

            // Other calls do not have a db.
            return null;
        }

        /// <summary>
        /// When inputOnly is true, only Input and InOut parameters are searched; otherwise every
        /// operand from the iterator is searched. The first operand whose index passes
        /// IsGlobalAccessParameter wins, and its operand is then cast to IGlobalAccess, so that
        /// check must guarantee the type.
        /// </summary>
        public static ClassicDBRegisterDefinition GetFullQualifiedDefinitionFromCallInfoParameters(IAnalyzerStatement analyzerStatement, VelvoTroMigrationStlStatement statement, bool inputOnly = false)
        {
            ICallInfo callInfo = statement.CallInfo;

            Tuple<Section, IReference, int> foundDefinition = null;
            foreach (var operand in OperandIterator.GetOperandIterator(callInfo))
            {
                if (inputOnly == false || operand.Item1 == Section.Input || operand.Item1 == Section.InOut)
                {
                    if (callInfo.IsGlobalAccessParameter(operand.Item3))
                    {
                        foundDefinition = operand;
                        break;
                    }
                }
            }

            // No matching parameter, or an empty operand sequence, gives null.
            if (foundDefinition != null)
            {
                return CreateFullQualifiedDbRegisterDefiniton(analyzerStatement, (IGlobalAccess)foundDefinition.Item2.Operand);
            }

            return null;
        }

        /// <summary>
        /// A global access to DB 10 yields DbIdentifier "10"; the invariant culture keeps the text
        /// independent of the thread's locale.
        /// </summary>
        private static ClassicDBRegisterDefinition CreateFullQualifiedDbRegisterDefiniton(IAnalyzerStatement statement, IGlobalAccess fullQualifiedAccess)
        {
            return new ClassicDBRegisterDefinition(statement)
            {
                DefinitionType = ClassicDBRegisterDefinition.DefinitionTypes.FullQualifiedAccess,
                DbIdentifier = fullQualifiedAccess.DBNumber.ToString(CultureInfo.InvariantCulture),
            };
        }

        private ClassicDBRegisterDefinition CreateSingleInstanceDbDefinition(IAnalyzerStatement analyzerStatement, VelvoTroMigrationStlStatement statement)
        {
            // A numbered DB block as instance gives SingleInstanceDb with its number, and an
            // interface access gives SingleInstanceBlockDb named after the accessed member.
            IDBBlock dbBlock = statement.CallInfo.IDB as IDBBlock;

            if (dbBlock != null)
            {
                return new ClassicDBRegisterDefinition(analyzerStatement)
                {
                    DefinitionType = ClassicDBRegisterDefinition.DefinitionTypes.SingleInstanceDb,
                    DbIdentifier = dbBlock.Number.ToString(CultureInfo.InvariantCulture),
                };
            }

            IInterfaceAccess interfaceAccess = statement.CallInfo.IDB as IInterfaceAccess;

            if (interfaceAccess != null)
            {
                return new ClassicDBRegisterDefinition(analyzerStatement)
                {
                    DefinitionType = ClassicDBRegisterDefinition.DefinitionTypes.SingleInstanceBlockDb,
                    DbIdentifier = interfaceAccess.GetMember().Name,
                };
            }

            // Any other instance type throws; the message names the type, the block interface and
            // the index of the compile unit that holds the statement's network.
            throw new ControlFlowGraphException(string.Format(CultureInfo.InvariantCulture, "Unexpected single instance ident type {0} in block {1}, CompileUnit index {2}.", statement.CallInfo.IDB.GetType(), m_Block.BlockInterface, m_Block.CompileUnits.IndexOf(m_Block.CompileUnits.GetCompileUnit(statement.NetID))));
        }

        /// <summary>
        /// A multi-instance call carries only the MultiInstanceDi type, with no DB identifier.
        /// </summary>
        private static ClassicDBRegisterDefinition CreateMultiInstanceDbDefinition(IAnalyzerStatement analyzerStatement)
        {
            return new ClassicDBRegisterDefinition(analyzerStatement)
            {
                DefinitionType = ClassicDBRegisterDefinition.DefinitionTypes.MultiInstanceDi,
            };
        }

        private static bool IsCalleeFcBlock(VelvoTroMigrationStlStatement statement)
        {
            // The cast requires the call info to implement ICallInfoInternal, and a call counts as
            // an FC exactly when it is not an FB.
            return !((ICallInfoInternal)statement.CallInfo).IsFB;
        }

        private static bool IsCalleeSingleInstanceFb(VelvoTroMigrationStlStatement statement)
        {
            return ((ICallInfoInternal)statement.CallInfo).IsFB;
        }

        private static bool IsMultiInstanceCall(VelvoTroMigrationStlStatement statement)
        {
            // A call whose first operand is an interface access is a multi-instance call; a null
            // first slot is not.
            return statement.Operands[0] != null && statement.Operands[0].Operand is IInterfaceAccess;
        }
    }
}
