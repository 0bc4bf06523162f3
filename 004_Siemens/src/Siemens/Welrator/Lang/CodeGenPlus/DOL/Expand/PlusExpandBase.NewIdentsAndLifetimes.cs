using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;

namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand
{
    /// <summary>
    /// A Base class for all PELIB expander
    /// </summary>
    public partial class PlusExpandBase
    {
        /// <summary>
        /// Returns true when the block itself or any of its compile units is written in STL.
        /// </summary>
        static bool CodeblockContainsSTL(IBlock caller)
        {
            if (caller.Language == ProgrammingLanguage.STL)
            {
                return true;
            }

            return caller.CompileUnits.Any(a => a.ProgrammingLanguage == ProgrammingLanguage.STL);
        }

        protected class IdentContainer
        {
            public IIdent ReplacedIdent { get; }

            public IIdent SliceAccess { get; }

            public IIdent OriginalIdent { get; }

            public IdentContainer(IIdent replacedIdent, IIdent sliceAccess, IIdent originalIdent)
            {
                this.ReplacedIdent = replacedIdent;
                this.SliceAccess = sliceAccess;
                this.OriginalIdent = originalIdent;
            }



            public void CheckForSameOriginalIdent(IIdent originalIdentToCheck)
            {
                // The check is skipped when either ident is null or when the two idents come from
                // different ident managers, since their RefIds are then not comparable.
                if (!(originalIdentToCheck is null) && !(OriginalIdent is null))
                {
                    if (originalIdentToCheck.IdentManager == this.OriginalIdent.IdentManager)
                    {
                        if (originalIdentToCheck.RefId != this.OriginalIdent.RefId)
                        {
                            throw new PlusExpandException("These original idents don't match. The TCS statement and the real statement are linked but reference different idents.");
                        }
                    }
                }
            }
        }

        #region Protected methods

        #region Creation of new idents

        /// <summary>
        /// Creates a new "interface" ident in the local or global data block
        /// </summary>
        /// <param name="type">The type of the new ident</param>
        /// <param name="offset">The absolute offset</param>
        /// <param name="typeSafe">Indicates wheter created ident should be typesafe</param>
        /// <returns>A new created ident ("#Cxxx" or "#Axxx")</returns>
        protected IInterfaceAccess NewTempLocalOffset(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass type, int offset, bool typeSafe)
        {

            // A typesafe ident is placed in the non-retain area and any other ident in the classic
            // area; the offset is cast to uint, so a negative offset wraps to a large value.
            var paramArea = ParameterArea.Classic;
            if (typeSafe)
            {
                paramArea = ParameterArea.NonRetain;
            }

            var temp = IdentManager.IdentFactory.CreateInterfaceAccess(null, (uint)offset,
                PlusExpandUtilities.TypeToWidth(type),
                paramArea);

            AddIdentToReleaseList(temp);
            return temp;
        }

        /// <summary>
        /// Creates a new "const" ident, that indicates an offset in the callers data block
        /// </summary>
        /// <param name="type">The type of the new ident</param>
        /// <param name="offset">The absolute offset</param>
        /// <returns>A new created ident ("b#16#xxxxx")</returns>
        protected ISimpleAccess NewTempParentOffset(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass type, uint offset)
        {
            // The offset is encoded as a hex double-word constant, whatever type is passed.
            ISimpleAccess temp = IdentManager.IdentFactory.CreateSimpleAccess(null, OperandRange.ConstantHex, offset,
                OperandWidth.DoubleWord, SimpleAccessModifier.None);

            AddIdentToReleaseList(temp);
            return temp;
        }

        /// <summary>
        /// Creates a new local ptr operand (#PCallClass, #PCallVolatileTypeSafe, #PCallNonvolatileTypeSafe)
        /// </summary>
        /// <param name="paramArea">The parameter area the pointer points to.</param>
        /// <param name="releaseManually">Is the pointer released manually.</param>
        /// <returns></returns>
        protected INativeIdent NewLocalPtrCalleeInst(ParameterArea paramArea, bool releaseManually = false)
        {
            switch (paramArea)
            {
                case ParameterArea.Classic:
                    return NewLocalPtrCalleeInstCl(releaseManually);
                case ParameterArea.Retain:
                    return NewLocalPtrCalleeInstRt(releaseManually);
                case ParameterArea.NonRetain:
                    return NewLocalPtrCalleeInstNrt(releaseManually);
                default:
                    throw new PlusExpandException("Area not allwed: " + paramArea.ToString());
            }
        }

        /// <summary>
        /// Creates an indirect access to a local pointer (#P1.SAY or #P1[A].SAY) thats either typeSafe or volatile or nonvolatile.
        /// </summary>
        /// <param name="ptr"> The pointer. </param>
        /// <param name="typesafe"> Indicates, whether access should be typesafe access. </param>
        /// <param name="offset"> The offset from the pointer. </param>
        /// <param name="isByteBool"> Indicates, whether the access is a byte bool that needs a read or write with byte-offset.</param>
        /// <returns> A newly created indirect access. </returns>
        protected INativeIndirect NewPtrIndirectAccess(INativeIdent ptr, bool typesafe, int offset = 0, bool isByteBool = false)
        {
            // Only pointer-location idents are accepted; parameter scope maps to a local pointer
            // and instance-variable scope to a block pointer through its number.
            if (ptr == null)
            {
                throw new PlusExpandException("Pointer can not be null.");
            }
            if (ptr.Location != Location.Ptr)
            {
                throw new PlusExpandException("Not a pointer.");
            }
            switch (ptr.Scope)
            {
                case OperandScope.Parameter:
                    return NewLocalPtrIndirectConstOffset(ptr, offset, true, typesafe, isByteBool);
                case OperandScope.InstanceVariable:
                    return NewBlockPtrIndirectConstOffset((int)(ptr.Number), offset, true, typesafe, isByteBool);
                default:
                    throw new PlusExpandException("Scope not allowed for pointer.");
            }
        }

        /// <summary>
        /// Pointers released automatically go to the call-global list, so they live until the end
        /// of the code block rather than the end of one statement.
        /// </summary>
        private INativeIdent NewLocalPtrCalleeInstCl(bool releaseManually)
        {
            // The classic pointer is cached, so repeated calls return the same ident and register
            // it for release only once, on the first call.
            if (LocalPtrCalleeInst != null)
                return LocalPtrCalleeInst;

            // The pointer is also published to ParamManager so that parameter handling uses the
            // same operand.
            LocalPtrCalleeInst = IdentInfo.GetLocalPtr(IdentManager);
            ParamManager.LocalPtrFormalInstClassic = LocalPtrCalleeInst;

            if (!releaseManually)
            {
                AddIdentToReleaseList(LocalPtrCalleeInst, true);
            }

            return LocalPtrCalleeInst;
        }

        /// <summary>
        /// This is the same caching and registration scheme as the classic pointer, here for the
        /// retain area.
        /// </summary>
        private INativeIdent NewLocalPtrCalleeInstRt(bool releaseManually)
        {
            if (LocalPtrCalleeInstRtTypeSafe != null)
                return LocalPtrCalleeInstRtTypeSafe;

            LocalPtrCalleeInstRtTypeSafe = IdentInfo.GetLocalPtr(IdentManager);
            ParamManager.LocalPtrFormalInstRetainTS = LocalPtrCalleeInstRtTypeSafe;

            if (!releaseManually)
            {
                AddIdentToReleaseList(LocalPtrCalleeInstRtTypeSafe, true);
            }

            return LocalPtrCalleeInstRtTypeSafe;
        }

        /// <summary>
        /// This is the same caching and registration scheme as the classic pointer; here the
        /// pointer is published to ParamManager after it is registered.
        /// </summary>
        private INativeIdent NewLocalPtrCalleeInstNrt(bool releaseManually)
        {
            if (LocalPtrCalleeInstNRtTypeSafe != null)
                return LocalPtrCalleeInstNRtTypeSafe;

            LocalPtrCalleeInstNRtTypeSafe = IdentInfo.GetLocalPtr(IdentManager);
            if (!releaseManually)
            {
                AddIdentToReleaseList(LocalPtrCalleeInstNRtTypeSafe, true);
            }
            ParamManager.LocalPtrFormalInstVolatileTS = LocalPtrCalleeInstNRtTypeSafe;
            return LocalPtrCalleeInstNRtTypeSafe;
        }

        /// <summary>
        /// Creates a new native access to the db1 (DB1.DBX 4.0 or DB1.VAR_NAME)
        /// </summary>
        /// <returns>The new native access to the db1.</returns>
        protected INativeIdent NewBlockDB1()
        {
            var block = IdentInfo.GetBlockPtr(IdentManager, PlusExpandUtilities.GetDB1Ptr());
            if (block is null)
            {
                throw new PlusExpandException("Native ident can not be null");
            }
            return block;
        }

        /// <summary>
        /// Creates a new native access to the db2 (DB2.DBX 4.0 or DB1.VAR_NAME)
        /// </summary>
        /// <returns>The new native access to the db2.</returns>
        protected INativeIdent NewBlockDB2()
        {
            var block = IdentInfo.GetBlockPtr(IdentManager, PlusExpandUtilities.GetDB2Ptr());
            if (block is null)
            {
                throw new PlusExpandException("Native ident can not be null");
            }
            return block;
        }

        /// <summary>
        /// Creates a new native access to the db1 (CALL_DI DB1)
        /// </summary>
        /// <returns>The new native access to the db1.</returns>
        protected INativeIdent NewCallDB1()
        {
            var call = IdentInfo.GetCallPtr(IdentManager, PlusExpandUtilities.GetDB1Ptr());
            if (call is null)
            {
                throw new PlusExpandException("Native ident can not be null");
            }

            return call;
        }

        /// <summary>
        /// Creates a new native access to the db2 (CALL_DI DB2)
        /// </summary>
        /// <returns>The new native access to the db2.</returns>
        protected INativeIdent NewCallDB2()
        {
            var call = IdentInfo.GetCallPtr(IdentManager, PlusExpandUtilities.GetDB2Ptr());
            if (call is null)
            {
                throw new PlusExpandException("Native ident can not be null");
            }

            return call;
        }

        /// <summary>
        /// Creates a new native access to the own instance db (Block_DB or #InstanceDBNumber).
        /// </summary>
        /// <param name="paramArea">The param area of the instance.</param>
        /// <returns>The new native access to the own instance.</returns>
        protected INativeIdent NewBlockPtrOwnInst(ParameterArea paramArea)
        {
            switch (paramArea)
            {
                case ParameterArea.Classic:
                    return NewBlockPtrClassicOwnInst();
                case ParameterArea.Retain:
                    return NewBlockPtrOwnInstRtTypeSafe();
                case ParameterArea.NonRetain:
                    return NewBlockPtrOwnInstNRtTypeSafe();
                default:
                    throw new PlusExpandException("Area not allowed: " + paramArea.ToString());
            }
        }

        private INativeIdent NewBlockPtrClassicOwnInst()
        {
            var block = IdentInfo.GetBlockPtr(IdentManager,
                                              PlusExpandUtilities.GetInstancePointerNumber(ParameterArea.Classic));
            if (block is null)
            {
                throw new PlusExpandException("Native ident can not be null");
            }
            return block;
        }
        private INativeIdent NewBlockPtrOwnInstRtTypeSafe()
        {
            var block = IdentInfo.GetBlockPtr(IdentManager,
                                              PlusExpandUtilities.GetInstancePointerNumber(ParameterArea.Retain));
            if (block is null)
            {
                throw new PlusExpandException("Native ident can not be null");
            }
            return block;
        }
        private INativeIdent NewBlockPtrOwnInstNRtTypeSafe()
        {
            var block = IdentInfo.GetBlockPtr(IdentManager,
                                              PlusExpandUtilities.GetInstancePointerNumber(ParameterArea.NonRetain));
            if (block is null)
            {
                throw new PlusExpandException("Native ident can not be null");
            }
            return block;
        }

        /// <summary>
        /// Creates a new native access to the own instance db (Block_DB or #InstanceDBNumber).
        /// </summary>
        /// <param name="paramArea">The param area of the instance.</param>
        /// <returns>The new native access to the own instance.</returns>
        protected INativeIdent NewCallPtrOwnInst(ParameterArea paramArea)
        {
            switch (paramArea)
            {
                case ParameterArea.Classic:
                    return NewCallPtrOwnInstClassic();
                case ParameterArea.Retain:
                    return NewCallPtrOwnInstRtTypeSafe();
                case ParameterArea.NonRetain:
                    return NewCallPtrOwnInstNRtTypeSafe();
                default:
                    throw new PlusExpandException("Area not allowed: " + paramArea.ToString());
            }
        }

        private INativeIdent NewCallPtrOwnInstClassic()
        {
            var call = IdentInfo.GetCallPtr(IdentManager,
                                            PlusExpandUtilities.GetInstancePointerNumber(ParameterArea.Classic));
            if (call is null)
            {
                throw new PlusExpandException("Native ident can not be null");
            }
            return call;
        }
        private INativeIdent NewCallPtrOwnInstRtTypeSafe()
        {
            var call = IdentInfo.GetCallPtr(IdentManager,
                                            PlusExpandUtilities.GetInstancePointerNumber(ParameterArea.Retain));
            if (call is null)
            {
                throw new PlusExpandException("Native ident can not be null");
            }
            return call;
        }
        private INativeIdent NewCallPtrOwnInstNRtTypeSafe()
        {
            var call = IdentInfo.GetCallPtr(IdentManager,
                                            PlusExpandUtilities.GetInstancePointerNumber(ParameterArea.NonRetain));
            if (call is null)
            {
                throw new PlusExpandException("Native ident can not be null");
            }
            return call;
        }

        /// <summary>
        /// Idents already marked Used in instance-variable or instance-DB scope are skipped
        /// silently, so shared operands such as a DB number are not queued for release twice and
        /// never raise an error.
        /// </summary>
        private void AddIdentToReleaseList(IIdent ident, bool useCallGlobal = false)
        {
            if (ident.Used)
            {
                if (ident.Scope == OperandScope.InstanceVariable || ident.Scope == OperandScope.InstanceDBDevice)
                {
                    // NO throwing of exception, especially for db-number
                    return;
                }
            }

            // While extended lifetime is active, every new ident is grouped under the current
            // keep-alive key instead of the normal lists; these idents are only released by
            // ReleaseExtentedIdent for that key, and DoConsinstencyChecks throws if any group is
            // left over.
            if (this.UseExtentedLifetime)// For TCS statement
            {
                IList<IIdent> idents = null;
                // The first ident for a key creates its list; later idents for the same statement
                // and operand are appended to that list.
                if (!m_IdentExtentedLifetime.TryGetValue(m_CurrentKeepAliveOpd, out idents))
                {
                    idents = new List<IIdent>();
                    m_IdentExtentedLifetime[m_CurrentKeepAliveOpd] = idents;
                }
                idents.Add(ident);
                return;
            }

            // Call-global idents stay alive until ReleaseCallGlobalIdents at the end of the code
            // block; all others end at the next ReleaseExpandLocalIdents.
            if (useCallGlobal)
            {
                m_IdentCallGlobalReleaseList.Add(ident);
            }
            else
            {
                m_IdentReleaseList.Add(ident);
            }
        }

        /// <summary>
        /// Do ConsinstencyChecks for te lifetimes of return values of TCSStmnts
        /// Throws an PlusExpandException in case of failed checks
        /// </summary>
        protected void DoConsinstencyChecks()
        {
            // Any keep-alive group still present means a TCS statement never released its operand,
            // so its lifetime would never end.
            if (this.m_IdentExtentedLifetime.Count > 0)
            {
                throw new PlusExpandException("TCS statement missing for a keep alive operand. ");
            }

            if (ReplacementIdents.Count > 0)
            {
                throw new PlusExpandException("TCS inconsistency");
            }
        }

        /// <summary>
        /// Releases the idents with Extended lifetime added to the statement with the given uid
        /// </summary>
        protected void ReleaseExtentedIdent(int stmntUId, int operandNumber)
        {
            // The key is the statement uid and operand number pair, the same pair under which
            // AddIdentToReleaseList stored the idents.
            var k = new KeyValuePair<int, int>(stmntUId, operandNumber);
            IList<IIdent> idents = null;
            if (m_IdentExtentedLifetime.TryGetValue(k, out idents))
            {
                foreach (var ident in idents)
                {
                    // The end of lifetime is attached to the last statement added, so it must be
                    // called after the releasing statement has been emitted.
                    LastAddedStatement.AddEndLifetime(ident);
                }

                // Removing the key keeps DoConsinstencyChecks from seeing this group as
                // unreleased.
                m_IdentExtentedLifetime.Remove(k);
            }
        }

        /// <summary>
        /// Reserve index-qualified identifier operands for duration of TCS stmts during instruction shortener. 
        /// </summary>
        protected void ReserveTCSIdents(INativeIdent ident)
        {
            if (ident == null)
            {
                throw new ArgumentNullException(nameof(ident));
            }

            // An ident that was already reserved is not added to the list, so releasing the list
            // never clears a reservation that was made elsewhere.
            if (!ident.Reserved)
            {
                if (m_TCSReservedList == null)
                {
                    m_TCSReservedList = new List<IIdent>();
                }
                m_TCSReservedList.Add(ident);
                ident.Reserved = true;
            }
        }

        /// <summary>
        /// Releases identifiers added by previous calls to ReseveTCSIdents
        /// </summary>
        protected void ReleaseTCSReservedIdents()
        {
            if (m_TCSReservedList == null)
            {
                return;
            }

            // Every ident in this list was reserved by ReserveTCSIdents, so clearing the flag only
            // undoes those reservations.
            foreach (INativeIdent ident in m_TCSReservedList)
            {
                ident.Reserved = false;
            }

            m_TCSReservedList.Clear();
        }

        protected void ReleaseExpandLocalIdents()
        {
            foreach (IIdent ident in m_IdentReleaseList)
            {
                // All block-local temporaries end their lifetime at the last statement added so
                // far, so this must run after the expansion emitted its final statement.
                LastAddedStatement.AddEndLifetime(ident);
            }

            m_IdentReleaseList.Clear();
        }

        /// <summary>
        /// Expands the start lifetimes of a statement.
        /// Marks all reserved idents EXCEPT native idents as "Used" as they keep a value
        /// </summary>
        /// <param name="startLifetimes"></param>
        protected void HandleStartLifetimes(IList<IIdent> startLifetimes)
        {
            if (startLifetimes is null)
            {
                return;
            }

            foreach (IIdent ident in startLifetimes)
            {
                //If the ident is already used and it is directly a parameter ident
                //then there is a problem
                //we can't use that ident to compute here
                if (ident is INativeIdent && ((INativeIdent)ident).Scope == OperandScope.Parameter)
                {
                    if (ident.Used)
                    {
                        throw new PlusExpandException("Ident is already used.");
                    }
                }

                // Native idents are only reserved, not marked Used; indirect idents are left
                // unchanged, and all other idents are marked Used because they keep a value.
                if (ident is INativeIdent)
                {
                    ((INativeIdent)ident).Reserved = true;
                }

                //At the moment isn't necessary to concern about keeping ind idents
                else if (ident is INativeIndirect)
                {
                }

                else
                {
                    ident.Used = true;
                }
            }
        }

        /// <summary>
        /// Expands the end lifetimes of a statement.
        /// Unmarks all reserved idents.
        /// </summary>
        /// <param name="endLifeTimes"></param>
        protected void HandleEndLifetimes(List<IIdent> endLifeTimes)
        {
            if (endLifeTimes is null)
            {
                return;
            }

            foreach (IIdent ident in endLifeTimes)
            {
                // Indirect idents are skipped in both branches, which mirrors
                // HandleStartLifetimes, where they were never marked.
                if (ident is INativeIdent && !(ident is INativeIndirect))
                    ((INativeIdent)ident).Reserved = false;

                else if (!(ident is INativeIndirect))
                    ident.Used = false;
            }
        }

        protected void ReleaseCallGlobalIdents()
        {
            // Mark all idents as not used and reserved to be able to use them again in next block part (that uses resource)
            LocalPtrCalleeInst = null;
            LocalPtrCalleeInstRtTypeSafe = null;
            LocalPtrCalleeInstNRtTypeSafe = null;

            IPlusStatement lastStmnt;
            // When a copy-out section exists, the call-global idents end at its head statement, so
            // they stay alive through the copy-out code.
            if (ExpandedLinkList.CopyOut != null)
            {
                lastStmnt = (IPlusStatement)ExpandedLinkList.CopyOut.Value;
            }
            else
            {
                lastStmnt = LastAddedStatement;
            }

            // Release all resource using operands in end of code block.
            foreach (var ident in m_IdentCallGlobalReleaseList)
            {
                lastStmnt.AddEndLifetime(ident);
            }
            // The address manager is reset only after every call-global ident has received its end
            // of lifetime.
            AddressManager.ReleaseAll();
            m_IdentCallGlobalReleaseList.Clear();
        }
        #endregion
        #region Helpers

        /// <summary>
        /// Ads a Plus Statement to the complied block.
        /// </summary>
        /// <param name="plusStatement"></param>
        /// <param name="insertPosition"></param>
        protected void AddPStmnt(IPlusStatement plusStatement,
                                 InsertPos insertPosition)
        {
            switch (insertPosition)
            {
                case InsertPos.Begin:
                    this.ExpandedLinkList.AddPStmntBegin(plusStatement);
                    break;
                case InsertPos.CopyIn:
                    this.ExpandedLinkList.AddPStmntCopyIn(plusStatement);
                    break;
                case InsertPos.CopyOut:
                    this.ExpandedLinkList.AddPStmntCopyOut(plusStatement);
                    break;
                case InsertPos.End:
                    this.ExpandedLinkList.AddPStmntEnd(plusStatement);
                    break;
                default:
                    // Unknown insert positions are ignored and the statement is not added.
                    break; //(Should never happend)
            }
        }

        /// <summary>
        /// BitConverter gives bytes in host order; they are reversed only when the host order
        /// differs from the target order. For example, 1 on a little-endian host with a big-endian
        /// target gives 00 00 00 01.
        /// </summary>
        protected byte[] GetBytes(int value, bool targetIsLittle)
        {
            // basic bytes is little endian

            byte[] basicBytes = System.BitConverter.GetBytes(value);

            // check if target platform is complian -> otherwise revers byte array
            if (System.BitConverter.IsLittleEndian != targetIsLittle)
            {
                Array.Reverse(basicBytes);
            }
            return basicBytes;
        }

        protected byte[] AddBytes(IEnumerable<byte> srcArray, IEnumerable<byte> addArray)
        {
            return srcArray.Concat(addArray).ToArray();
        }
        #endregion


        /// <summary>
        /// Comparer for use in dictionary for TCS statements (for extended lifetime handling)
        /// </summary>
        private sealed class StmtIDPairComparer : IEqualityComparer<KeyValuePair<int, int>>
        {
            public bool Equals(KeyValuePair<int, int> p1, KeyValuePair<int, int> p2)
            {
                // Pairs are equal only when both the uid and the operand number match.
                return p1.Key == p2.Key &&
                       p1.Value == p2.Value;
            }

            public int GetHashCode(KeyValuePair<int, int> p)
            {
                unchecked
                {
                    // The key is multiplied by 397 before the XOR so that swapped pairs such as
                    // (1,2) and (2,1) usually hash differently; unchecked lets the product wrap on
                    // overflow instead of throwing.
                    return (p.Key * 397) ^ p.Value;
                }
            }
        }



        /// <summary>
        /// Return the next StatementUIds in the order as they are expanded
        /// </summary>
        /// <returns></returns>
        public virtual int GetNextStatementUID()
        {
            // Peek returns the next uid without removing it from the stack; it throws if the stack
            // is empty.
            return this.ContextUIds.Peek();
        }

        #endregion
    }
}
