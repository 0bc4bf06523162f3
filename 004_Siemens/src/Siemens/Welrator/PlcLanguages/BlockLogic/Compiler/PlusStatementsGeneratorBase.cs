/*
 * Turns instruction compiler statements into plus statements for one compile unit and wires debug
 * read requests onto their operands. GeneratePlusStatements picks an element id for each
 * instruction and hands the instruction to the subclass's CreatePlusStatements, which builds
 * statements through CreatePlusStatement. It then rewrites operand UIds into ids qualified by the
 * compile unit. Statement UIDs come from the shared m_CurrentElementId, so CreatePlusStatement
 * only sees the instruction's element id while GeneratePlusStatements is running; at other times
 * the field is 0. AddDebugResponseToOperand records one debug response per requested flag,
 * ReadOperand adds reader-supplied statements that fetch actual values, and MergePlusStatements
 * links those read statements to the statements whose operands they monitor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;
using Siemens.Welrator.PlcLanguages.Compiler;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler
{
    /// <summary>
    /// Subclasses supply CreatePlusStatements and AddCallInfoToPlusStatement. UID assignment,
    /// operand placement, debug responses and debug reads live here and can be adjusted through the
    /// virtual members.
    /// </summary>
    internal abstract class PlusStatementsGeneratorBase : IPlusStatementsGenerator, IPlusStatementsGeneratorBase
    {
        #region Fields

        /// <summary>
        /// Its RefID is combined with an element id in every UID built here, for statements and for
        /// operands.
        /// </summary>
        private readonly ICompileUnit m_CompileUnit;
        private readonly IPlusStatementFactory m_PlusStatementFactory;
        /// <summary>
        /// Supplies the actual-value read statements that ReadOperand inserts; the constructor
        /// rejects null.
        /// </summary>
        private readonly IDebugOperandReader m_DebugOperandReader;
        /// <summary>
        /// Element id used for the UIDs of statements created for the instruction being converted;
        /// set per instruction in GeneratePlusStatements and put back to 0 at its end.
        /// </summary>
        private int m_CurrentElementId;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PlusStatementsGeneratorBase" /> class.
        /// </summary>
        protected PlusStatementsGeneratorBase( ICompileUnit compileUnit, IPlusStatementFactory plusStatementFactory,
            IDebugInfoCreator debugInfoCreator, IDebugOperandReader debugOperandReader )
        {
            // DebugInfoCreator builds every UID and debugOperandReader serves every debug read, so
            // both are required up front.
            if( debugInfoCreator == null )
            {
                throw new ArgumentNullException( "debugInfoCreator" );
            }

            if( debugOperandReader == null )
            {
                throw new ArgumentNullException( "debugOperandReader" );
            }

            m_CompileUnit          = compileUnit;
            m_PlusStatementFactory = plusStatementFactory;
            m_DebugOperandReader   = debugOperandReader;
            DebugInfoCreator       = debugInfoCreator;
        }

        #endregion

        #region IPlusStatementsGenerator Members

        public ICompileUnit CompileUnit
        {
            get { return m_CompileUnit; }
        }

        public IInstructionCompilerStatement CreateInstructionCompilerStatement( PlusOperator operation )
        {
            return new InstructionCompilerStatement( operation );
        }

        /// <summary>
        /// Output follows input order, with each instruction contributing the statements its
        /// subclass creates. pendingDebugRequests is passed through to CreatePlusStatements as the
        /// list of actual values not yet used in debug.
        /// </summary>
        public List<IPlusStatement> GeneratePlusStatements( IList<IInstructionCompilerStatement> instructionCompilerStatements,
            IList<IReference> pendingDebugRequests, int elementId )
        {
            List<IPlusStatement> statements = new List<IPlusStatement>();

            foreach( var instructionCompilerStatement in instructionCompilerStatements )
            {
                // The first reference with a positive UId supplies this instruction's element id;
                // if none has one, the caller's elementId is used. Example: references with UIds
                // 0, 17, 23 give 17, and all zero gives elementId.
                var refFirstRefId  = instructionCompilerStatement.References.FirstOrDefault( ( IReference reference ) => reference.UId > 0 );
                m_CurrentElementId = refFirstRefId != null ? refFirstRefId.UId : elementId;

                (instructionCompilerStatement.References as List<IReference>).ForEach( ( IReference operand ) =>
              {
                  // Zero means no element id. Such references are tagged with the caller's
                  // elementId before CreatePlusStatements runs, so statements are built from
                  // references that already carry one.
                  if( operand.UId == 0 )
                  {
                      operand.UId = elementId;
                  }
              });

                // m_CurrentElementId must already be set here, because every statement the
                // subclass creates through CreatePlusStatement draws its UId from it.
                statements.AddRange( CreatePlusStatements( instructionCompilerStatement.Operation, instructionCompilerStatement.CallInfo,
                    instructionCompilerStatement.Condition, instructionCompilerStatement.Negated, instructionCompilerStatement.Cond,
                    instructionCompilerStatement.Eno, instructionCompilerStatement.Write, instructionCompilerStatement.NoInterrupt,
                    instructionCompilerStatement.Types, instructionCompilerStatement.References, pendingDebugRequests ) );
            }

            // Runs once over the whole batch after all statements exist. Each positive operand UId
            // is treated as an element id and replaced by CreateMc7PlusUid(RefID, UId).
            ReplaceLanguageElementIds( statements );
            // Reset so UIDs created outside this method do not pick up the last instruction's
            // element id.
            m_CurrentElementId = 0;

            return statements;
        }

        /// <summary>
        /// BeforeStatement reads go to the front of plusStatements and AfterStatement reads to the
        /// back. MergePlusStatements relies on this order: a Load ahead of the real statement for a
        /// before value, and after it for an after value.
        /// </summary>
        public virtual void AppendPendingDebugRequests( IList<IPlusStatement> plusStatements,
            IList<IReference> pendingDebugRequests )
        {
            List<IPlusStatement> plusStatementsWithFirstReadOperands = new List<IPlusStatement>();

            // A copy is enumerated because ReadOperand removes entries from pendingDebugRequests
            // or clears their flags. The second pass copies the list again after this pass has
            // trimmed it. An entry flagged BeforeStatement only is gone by then, while one flagged
            // with both flags is left with AfterStatement only and is read again at the end.
            ReadOperands( plusStatementsWithFirstReadOperands, new List<IReference>( pendingDebugRequests ), pendingDebugRequests, DebugRequestFlags.BeforeStatement );
            // Reversing and then inserting each statement at index 0 keeps the read order at the
            // front: reads [A, B] reverse to [B, A], and inserting B then A gives [A, B, ...].
            plusStatementsWithFirstReadOperands.Reverse();

            foreach( IPlusStatement plusStatement in plusStatementsWithFirstReadOperands )
            {
                // Insert at the beginning of the compile unit
                plusStatements.Insert( 0, plusStatement );
            }

            // Attach debug value at the end of the compile unit
            ReadOperands( plusStatements, new List<IReference>( pendingDebugRequests ), pendingDebugRequests, DebugRequestFlags.AfterStatement );
        }

        /// <summary>
        /// The default ignores debugRequests and debugValueProvider; subclasses that update node
        /// debug info override it.
        /// </summary>
        public virtual void IntegrateDebugRequests( Dictionary<int, List<NodeDebugInfo>> debugRequests, Func<IDebugValue, NodeDebugInfo, IDebugValue> debugValueProvider )
        {
            // default implementation  doesn't update debug info
        }
        #endregion

        #region Protected members
        /// <summary>
        /// Builds every UID in this class. The constructor sets it to a non-null value.
        /// </summary>
        protected IDebugInfoCreator DebugInfoCreator { get; set; }

        /// <summary>
        /// Creates the PlusStatements.
        /// </summary>
        protected abstract List<IPlusStatement> CreatePlusStatements( PlusOperator operation, ICallInfo callInfo, Condition condition,
            bool negatedFlag, bool condFlag, bool enoFlag, bool writeFlag, bool noInterruptFlag, TypeClass[] types, IList<IReference> operands,
            IList<IReference> nonUsedActualValuesInDebug );

        /// <summary>
        /// Adds the CallInfo to the PlusStatement.
        /// </summary>
        protected abstract void AddCallInfoToPlusStatement( IPlusStatement plusStatement, ICallInfo callInfo );

        /// <summary>
        /// Adds the operand to the PlusStatement.
        /// </summary>
        protected virtual void AddOperandToPlusStatement( IPlusStatement plusStatement, IReference reference )
        {
            // Appends after the last filled slot rather than at a chosen index. With Operands null
            // the operand goes to 0, and with [a, b, null] it goes to 2.
            int operandIndex = 0;
            if( plusStatement.Operands != null )
            {
                operandIndex = GetLastOperandPos( plusStatement ) + 1;
            }

            plusStatement.SetOperand( operandIndex, reference );

            // Attach debug value to statement
            AddDebugResponseToOperand( plusStatement.UId, reference, operandIndex );
        }

        /// <summary>
        /// Returns the index just before the first null slot, or Length - 1 when no slot is null;
        /// -1 means nothing is filled. Examples: [a, b, null, c] gives 1 (c is never reached), [a,
        /// b] gives 1, and [null] or an empty array gives -1. Operands must be non-null, and
        /// callers check this first.
        /// </summary>
        protected static int GetLastOperandPos( IPlusStatement plusStatement )
        {
            int index = 0;
            for( ; index < plusStatement.Operands.Length; index++ )
            {
                if( plusStatement.Operands[ index ] == null )
                {
                    return index - 1;
                }
            }

            return index - 1;
        }

        #endregion

        #region Plus Statements Builder

        /// <summary>
        /// Creates a Plus statement.
        /// </summary>
        /// <param name="operation">The operation.</param>
        /// <param name="callInfo">The CallInfo.</param>
        /// <param name="condition">The condition.</param>
        /// <param name="negatedFlag">The negated flag.</param>
        /// <param name="condFlag">The condition flag.</param>
        /// <param name="enoFlag">The eno flag.</param>
        /// <param name="writeFlag">The write flag.</param>
        /// <param name="noInterruptFlag">The no interrupt flag.</param>
        /// <param name="types">The types.</param>
        /// <param name="operands">The operands.</param>
        /// <returns></returns>
        protected IPlusStatement CreatePlusStatement( PlusOperator operation, ICallInfo callInfo, Condition condition,
            bool negatedFlag, bool condFlag, bool enoFlag, bool writeFlag, bool noInterruptFlag, TypeClass[] types, IList<IReference> operands )
        {
            IPlusStatement plusStatement = m_PlusStatementFactory.CreatePlusStatement();
            // The UId depends on m_CurrentElementId, so a statement built outside
            // GeneratePlusStatements gets an id for element 0.
            plusStatement.UId             = GetNextStatementUID();
            plusStatement.Operation        = operation;
            plusStatement.StatementCondition = condition;
            plusStatement.Negated            = negatedFlag;
            plusStatement.Cond               = condFlag;
            plusStatement.Eno                = enoFlag;
            plusStatement.Write            = writeFlag;
            plusStatement.NoInterrupt      = noInterruptFlag;

            // Optional infomation
            if( types != null )
            {
                // When types is null, Types keeps whatever the factory set.
                plusStatement.Types = types;
            }

            if( operands != null )
            {
                // Tracks the position in operands; a null entry still advances it.
                int operandPos = 0;
                foreach( IReference reference in operands )
                {
                    IReference compilerReference = null;
                    if( reference != null )
                    {
                        // Each non-null reference is wrapped as
                        // InstructionCompilerReference(reference, true). The wrapper, not the
                        // caller's reference, is what the statement holds and what receives debug
                        // responses.
                        compilerReference = new InstructionCompilerReference( reference, true );
                    }

                    // A null entry, or one whose position is the next free slot, goes through the
                    // virtual AddOperandToPlusStatement. Otherwise it is pinned at its own
                    // position, so a gap left by a null is kept. Example: [A, null, B] puts A at 0
                    // and null at 1. The next free slot is then 1 again, because GetLastOperandPos
                    // stops at the null, so B is set at 2 directly.
                    int nextFreePos = plusStatement.Operands == null ? 0 : GetLastOperandPos( plusStatement ) + 1;
                    if( compilerReference == null || nextFreePos == operandPos )
                    {
                        AddOperandToPlusStatement( plusStatement, compilerReference );
                    }
                    else
                    {
                        plusStatement.SetOperand( operandPos, compilerReference );
                        // This path bypasses AddOperandToPlusStatement, so it records the debug
                        // responses itself.
                        AddDebugResponseToOperand( plusStatement.UId, compilerReference, operandPos );
                    }

                    operandPos++;
                }
            }

            // Call info is added after all operands, so subclass overrides see the complete
            // operand list.
            if( callInfo != null )
            {
                AddCallInfoToPlusStatement( plusStatement, callInfo );
            }

            return plusStatement;
        }

        #endregion

        /// <summary>
        /// Combines the compile unit's RefID with the current element id through DebugInfoCreator.
        /// </summary>
        private int GetNextStatementUID()
        {
            return DebugInfoCreator.CreateMc7PlusUid( m_CompileUnit.RefID, m_CurrentElementId );
        }

        /// <summary>
        /// Attach debug respone to reference with specific uid.
        /// </summary>
        protected virtual void AddDebugResponseToOperand( int statementUid, IReference reference, int operandIndex )
        {
            // Null entries from CreatePlusStatement reach here and carry no request.
            if( reference == null )
            {
                return;
            }

            // Attach debug value to statement
            if( ( reference.DebugRequest & DebugRequestFlags.BeforeStatement ) == DebugRequestFlags.BeforeStatement )
            {
                // Each set flag yields its own response, so BeforeStatement|AfterStatement adds
                // two entries with the same statement UId and operand index.
                reference.DebugResponse.Add( new InstructionCompilerDebugResponse( DebugRequestFlags.BeforeStatement, statementUid, operandIndex, reference.Operand ) );
            }

            if( ( reference.DebugRequest & DebugRequestFlags.AfterStatement ) == DebugRequestFlags.AfterStatement )
            {
                reference.DebugResponse.Add( new InstructionCompilerDebugResponse( DebugRequestFlags.AfterStatement, statementUid, operandIndex, reference.Operand ) );
            }

            if( ( reference.DebugRequest & DebugRequestFlags.Constant ) == DebugRequestFlags.Constant )
            {
                reference.DebugResponse.Add( new InstructionCompilerDebugResponse( DebugRequestFlags.Constant, statementUid, operandIndex, reference.Operand ) );
            }
        }

        protected virtual void OnAttachedDebugValue( int uid, IDebugValue debugValue )
        {
        }

        /// <summary>
        /// Called by AttachDebugValue right after a value is attached, with its monitoring RId; the
        /// default does nothing.
        /// </summary>
        protected virtual void OnAttachedDebugValue( int uid, RId2 operandRid, IDebugValue debugValue )
        {
        }

        /// <summary>
        /// Reads the operands.
        /// </summary>
        protected void ReadOperands( IList<IPlusStatement> plusStatements, IList<IReference> references,
            IList<IReference> nonUsedActualValuesInDebug, DebugRequestFlags debugRequest )
        {
            // A null list means there are no requests, and nothing is added to plusStatements.
            if( references == null )
            {
                return;
            }

            // References are read one by one, and each read appends its statements to
            // plusStatements in list order.
            foreach( IReference reference in references )
            {
                ReadOperand( plusStatements, nonUsedActualValuesInDebug, reference, debugRequest );
            }
        }

        /// <summary>
        /// Reads the reference operand.
        /// </summary>
        protected void ReadOperand( IList<IPlusStatement> plusStatements, IList<IReference> nonUsedActualValuesInDebug, IReference reference, DebugRequestFlags debugRequest )
        {
            // Only references with an operand, a positive UId and every bit of debugRequest set
            // are read. Other references add nothing and leave nonUsedActualValuesInDebug
            // unchanged.
            if( reference == null || reference.Operand == null || reference.UId <= 0 || ( reference.DebugRequest & debugRequest ) != debugRequest )
            {
                // Nothing to read from PLC.
                return;
            }

            // Remove statement which will contain value that we want to replace with
            // newly generated actual value at particular operand.
            for( int i = nonUsedActualValuesInDebug.Count - 1; i >= 0; i-- )
            {
                // Walking backwards keeps RemoveAt from skipping the entry after a removed one.
                // Entries with the same operand lose this request: an entry is removed when it was
                // its only flag, otherwise only that flag is cleared. Example: reading for
                // BeforeStatement leaves an entry with BeforeStatement|AfterStatement holding
                // AfterStatement. The reference being read can be one of these entries, so its own
                // DebugRequest may change here.
                IReference operandReference = nonUsedActualValuesInDebug[ i ];

                if( operandReference != null && operandReference.Operand == reference.Operand &&
                    operandReference.DebugRequest.HasFlag( debugRequest ) )
                {
                    if( operandReference.DebugRequest == debugRequest )
                    {
                        nonUsedActualValuesInDebug.RemoveAt( i );
                    }
                    else
                    {
                        operandReference.DebugRequest &= ~debugRequest;
                    }
                }
            }

            // The operand's type class decides what the reader reads, and the same type gives the
            // monitoring RId below.
            ISplSwType referenceType = reference.Operand.AsIOperand().Type;
            ReadDebugOperand<IDebugValue> debugOperand = m_DebugOperandReader.ReadOperand( reference.Operand, referenceType.TypeClass );
            // By this point the pending list has already been updated above, even when the reader
            // returns nothing.
            if( debugOperand == null )
            {
                return;
            }

            // The new reference carries only the requested flag, so MergePlusStatements, which
            // switches on the exact flag value, can match it.
            IReference actualValueReference = new InstructionCompilerReference( reference, true );
            actualValueReference.DebugRequest = debugRequest;

            // The value is attached under the compile unit's RefID and the new reference's UId,
            // keyed by the request flag.
            AttachDebugValue( debugOperand.Value, CompileUnit.RefID, actualValueReference.UId, debugRequest, GetMonitoringRid( referenceType ) );

            // Insert plus statements which contain actual value
            foreach( IPlusStatement debugStatement in debugOperand.PlusStatements )
            {
                // Slot 0 of each read statement is overwritten with the actual-value reference,
                // and its debug response names that statement and index 0.
                debugStatement.Operands[ 0 ] = actualValueReference;

                // Attach debug value to statement
                AddDebugResponseToOperand( debugStatement.UId, actualValueReference, 0 );

                plusStatements.Add( debugStatement );
            }
        }

        /// <summary>
        /// A type normally uses its own Rid. Hardware operand types, as defined by
        /// HWOperandTypeMapping, use the RId of the base type they map to.
        /// </summary>
        protected static RId2 GetMonitoringRid( ISplSwType referenceType )
        {
            int operandRid = (int)referenceType.Rid;
            // exception for counters, timers
            if( HWOperandTypeMapping.IsHWOperandType( referenceType.TypeClass ) )
            {
                TypeClass basetypeOfHWType = HWOperandTypeMapping.HWTypeToBaseType( referenceType.TypeClass );
                operandRid = TypeSystemUtilities.GetRId( basetypeOfHWType, false );
            }
            return new RId2( (uint)operandRid );
        }

        /// <summary>
        /// Merges the plus statements.
        /// </summary>
        /// <param name="plusStatements">The plus statements.</param>
        protected void MergePlusStatements( List<IPlusStatement> plusStatements )
        {
            // Pairs read statements with the statements they watch in one pass over the list,
            // keyed by reference UId. For BeforeStatement the Load must come first and is
            // remembered in beforeStatements. For AfterStatement the non-Load statement comes
            // first and its reference is remembered in afterStatements. A later entry with the
            // same UId overwrites an earlier one.
            Dictionary<int, IPlusStatement> beforeStatements = new Dictionary<int, IPlusStatement>();
            Dictionary<int, IReference> afterStatements = new Dictionary<int, IReference>();
            foreach( IPlusStatement plusStatement in plusStatements )
            {
                // Statements without a positive UId or without operands cannot be paired.
                if( plusStatement.UId <= 0 || plusStatement.Operands == null ||
                    plusStatement.Operands.Length == 0 )
                {
                    continue;
                }

                for( int operandPos = 0; operandPos < plusStatement.Operands.Length; operandPos++ )
                {
                    IReference reference = plusStatement.Operands[ operandPos ];
                    // Only operands that carry a request and already have responses take part.
                    if( reference == null
                        || reference.UId <= 0
                        || reference.DebugRequest == DebugRequestFlags.None
                        || reference.DebugResponse.Count == 0 )
                    {
                        continue;
                    }

                    // The cases match exact values, so a reference still holding
                    // BeforeStatement|AfterStatement, or Constant, falls to default and is
                    // skipped.
                    switch( reference.DebugRequest )
                    {
                        case DebugRequestFlags.BeforeStatement:
                            if( plusStatement.Operation == PlusOperator.Load )
                            {
                                //Add actual value before compare to actual value before compare statement.
                                beforeStatements[ reference.UId ] = plusStatement;
                            }
                            else if( beforeStatements.ContainsKey( reference.UId ) )
                            {
                                var referenceBeforeStatement = beforeStatements[ reference.UId ];
                                if( referenceBeforeStatement != null )
                                {
                                    // The remembered Load is told which statement and operand
                                    // position it reads for. Its matching operand is kept alive,
                                    // and the current reference's first BeforeStatement response
                                    // is pointed at the Load.
                                    referenceBeforeStatement.SetRealStatement( plusStatement.UId, operandPos );

                                    if( referenceBeforeStatement.Operands != null && referenceBeforeStatement.Operands.Length > 0 )
                                    {
                                        for( int positionOperand = 0; positionOperand < referenceBeforeStatement.Operands.Length; positionOperand++ )
                                        {
                                            IReference changeValueReference = referenceBeforeStatement.Operands[ positionOperand ];
                                            // Only the first operand of the Load with the same UId
                                            // and live responses is marked.
                                            if( changeValueReference == null
                                                || changeValueReference.UId != reference.UId
                                                || changeValueReference.DebugRequest == DebugRequestFlags.None
                                                || changeValueReference.DebugResponse.Count == 0 )
                                            {
                                                continue;
                                            }

                                            changeValueReference.KeepAlive = true;
                                            break;
                                        }
                                    }

                                    foreach( IDebugResponse debugResponse in reference.DebugResponse )
                                    {
                                        if( debugResponse.DebugRequest == DebugRequestFlags.BeforeStatement )
                                        {
                                            // update statement
                                            debugResponse.DebugStatement = referenceBeforeStatement;
                                            break;
                                        }
                                    }
                                }
                            }

                            continue;
                        case DebugRequestFlags.AfterStatement:
                            // Here the order is reversed: a Load picks up the reference recorded
                            // from an earlier non-Load statement.
                            if( plusStatement.Operation == PlusOperator.Load )
                            {
                                if( afterStatements.ContainsKey( reference.UId ) )
                                {
                                    var referenceAfterStatement = afterStatements[ reference.UId ];
                                    if( referenceAfterStatement != null )
                                    {
                                        // The recorded reference's first AfterStatement response
                                        // gives the statement UId and operand index that the Load
                                        // points back to, and that response is redirected to the
                                        // Load.
                                        referenceAfterStatement.KeepAlive = true;

                                        foreach( IDebugResponse debugResponse in referenceAfterStatement.DebugResponse )
                                        {
                                            if( debugResponse.DebugRequest == DebugRequestFlags.AfterStatement )
                                            {
                                                plusStatement.SetRealStatement( debugResponse.StatementUId, debugResponse.OperandIndex );
                                                debugResponse.DebugStatement = plusStatement;
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // take the next statement (second update)
                                afterStatements[ reference.UId ] = reference;
                            }

                            break;
                        default:
                            continue;
                    }
                }
            }
        }

        /// <summary>
        /// Inserts the language element ids in the plus statement operands.
        /// </summary>
        private void ReplaceLanguageElementIds( IEnumerable<IPlusStatement> statements )
        {
            // Flattens the operands of all statements, skipping statements with no operand array;
            // null slots pass through and are filtered in the loop.
            var operands = from stmt in statements
                           where stmt.Operands != null
                           from op in stmt.Operands.AsEnumerable()
                           select op;

            foreach( IReference operand in operands )
            {
                // Only positive UIds are rewritten, from an element id to CreateMc7PlusUid(RefID,
                // UId).
                if( operand != null && operand.UId > 0 )
                {
                    // Replace functional statement uid with plus statement uid with complete information.
                    operand.UId = DebugInfoCreator.CreateMc7PlusUid( m_CompileUnit.RefID, operand.UId );
                }
            }
        }

        /// <summary>
        /// Attaches first and then calls OnAttachedDebugValue, so the hook sees a value that is
        /// already attached.
        /// </summary>
        private void AttachDebugValue( IDebugValue debugValue, int compileUnitId, int uId, DebugRequestFlags key, RId2 operandRid )
        {
            AttachToThisDebugValue( debugValue, compileUnitId, uId, key, operandRid );
            OnAttachedDebugValue( uId, operandRid, debugValue );
        }

        protected void AttachToThisDebugValue( IDebugValue debugValue, int compileUnitId, int uId, DebugRequestFlags key, RId2 operandRid )
        {
            // The request flag is handed to Attach in its string form.
            string debugRequest = EnumConverter.ToString( key );
            // A monitoring RId equal to the RId of PlsCntrType or PlsTimrType is attached as
            // TypeClass.Counter or TypeClass.Timer; any other RId is passed through unchanged.
            if( (int)operandRid == TypeSystemUtilities.GetRId( TypeClass.PlsCntrType, false ) )
            {
                debugValue.Attach( compileUnitId, uId, debugRequest, TypeClass.Counter );
            }
            else if( (int)operandRid == TypeSystemUtilities.GetRId( TypeClass.PlsTimrType, false ) )
            {
                debugValue.Attach( compileUnitId, uId, debugRequest, TypeClass.Timer );
            }
            else
            {
                debugValue.Attach( compileUnitId, uId, debugRequest, operandRid );
            }
        }
    }
}
