using System;

using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.DomainGrid;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;

namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic
{
    internal class VatUtilities
    {
        #region explicit VatUtilities() (Construction)

        /// <summary>
        /// VatUtilities constructor comment.
        /// </summary>

        internal VatUtilities() { }

        #endregion

        #region static ArrayEquals() (Byte[])

        /// <summary>
        /// Compare two byte arrays for content equality.
        /// </summary>
        /// <param name="a">One byte array. May be null.</param>
        /// <param name="b">Another byte array. May be null.</param>
        /// <returns>True if <paramref name="a"/> equals <paramref name="b"/> by content equality (not reference equality),
        /// false otherwise. Returns false if either <paramref name="a"/> or <paramref name="b"/> is null.</returns>
        internal static bool ArrayEquals(byte[] a, byte[] b)
        {
            // Two null arrays also return false, unlike the usual equality rules.
            if (a == null || b == null)
            {
                return false;
            }
            // Reference shortcut: the same instance, or equal by Equals, is accepted without
            // comparing elements.
            if (Equals(a, b))
            {
                return true;
            }
            if (a.Length != b.Length)
            {
                return false;
            }

            for (int i = 0, imax = a.Length; i < imax; ++i)
            {
                if (a[i] != b[i])
                {
                    return false;
                }
            }

            return true;
        }

        #endregion

        #region static GetExpectedPduSize() (IController)

        /// <summary>
        /// Gets the expected PDU size for the given vat device.
        /// </summary>
        /// <param name="vatDevice">Parameter is vat device.</param>
        /// <returns>The expected pdu size.</returns>
        /// <exception cref="System.ArgumentNullException">If <paramref name="vatDevice"/> is null.</exception>
        internal static int GetExpectedPduSize(VatDevice vatDevice)
        {
            if (vatDevice == null)
            {
                throw new ArgumentNullException("vatDevice");
            }
            return VatUtilities.GetExpectedPduSize(vatDevice.ControllerTarget);
        }

        /// <summary>
        /// Gets the expected PDU size for the given controller target.
        /// </summary>
        /// <param name="controllerTarget">Target controller device, i.e., parameter impl. ControllerTargetData.
        ///     Must not be null.</param>
        /// <returns>The expected pdu size. Default value (if can not be evaluated) is 0.</returns>
        /// <exception cref="System.ArgumentNullException">If <paramref name="controllerTarget"/> is null.</exception>
        /// <exception cref="VatServiceInvalidOperationException">If <paramref name="controllerTarget"/> is
        ///     not of type <see cref="ControllerTargetData.FullName"/>.</exception>
        internal static int GetExpectedPduSize(ICoreObject controllerTarget)
        {
            if (controllerTarget == null)
            {
                throw new ArgumentNullException("controllerTarget");
            }
            // The target must be a ControllerTargetData. Any other core object throws instead of
            // returning the default 0.
            if (!controllerTarget.IsTypeOf(ControllerTargetData.FullName))
            {
                throw new VatServiceInvalidOperationException("The parameter 'controllerTarget' has not the expected type "
                    + ControllerTargetData.FullName +".");
            }
            int pduSize = 0;            
            PlcScope targetScope = IecplUtilities.GetTargetInfo(controllerTarget).PlcScope;

            // Controller families not listed here leave pduSize at 0, which callers receive as
            // "cannot be evaluated".
            switch (targetScope)
            {
                case PlcScope.SIMATIC_S7_300:
                    pduSize = 240; // 80 bytes * 3
                    break;
                case PlcScope.SIMATIC_S7_400:
                    pduSize = 480; // 160 bytes * 3
                    break;
                case PlcScope.SIMATIC_S7_1500:
                case PlcScope.SIMATIC_S7_1200:
                case PlcScope.SIMATIC_S7_SF:
                    pduSize = 4096; // 4096 bytes
                    break;
            }
            return pduSize;
        }

        #endregion

        #region static IECPLDataTypeFromTagDataType() (IBLTag)

        internal static TypeClass IECPLDataTypeFromTagDataType(IBLDataType tagDataType)
        {
            TypeClass typeClass = TypeClass.NONE;
            if (null != tagDataType)
            {
                // This cast relies on the numeric Id of the tag data type being the same as the
                // TypeClass value.
                typeClass = ((TypeClass)(int)tagDataType.Id); // 1:1 mapping of common API types
            }
            return typeClass;
        }

        #endregion

        #region static GetTagBusinessLogicFromTagCoreObject() (ICoreObject)

        /// <summary>
        /// Gets the Businesslogic for a Tag-Object coreObject for processing methods of this Businesslogic.
        /// A Tag-Object can be a coreObject of Accesses.
        /// </summary>
        /// <param name="coreObject">The core object.</param>
        /// <returns>Tagbusinesslogic of the given coreobject, but may be also null!</returns>
        internal static IBLTag GetTagBusinessLogicFromTagCoreObject(ICoreObject coreObject)
        {
            IBusinessLogicConnector blc = coreObject as IBusinessLogicConnector;
            if (blc == null)
            {
                return null;
            }
            // The business logic is looked up by the tag service name. If the connector has none,
            // or it is not an IBLTag, the result is null.
            IBLTag tag = blc.GetBusinessLogic("Siemens.Automation.DomainServices.TagService") as IBLTag;
            return tag;
        }

        #endregion

        #region static GetIdListFromCoreArray() (CoreArrayInt32)

        /// <summary>
        /// Copies the core array into a new list. A null array gives null, not an empty list, so
        /// the caller can tell "nothing stored" apart from "empty".
        /// </summary>
        internal static System.Collections.Generic.List<int> GetIdListFromCoreArray(CoreArrayInt32 coreArray)
        {
            if (null == coreArray)
                return null;
            var _idList = new System.Collections.Generic.List<int>(coreArray.Count);
            foreach (int _localID in coreArray)
            {
                _idList.Add(_localID);
            }
            return _idList;
        }

        /// <summary>
        /// The reverse of GetIdListFromCoreArray, with the same rule that null maps to null.
        /// </summary>
        internal static CoreArrayInt32 GetCoreArrayFromIdList(System.Collections.Generic.List<int> idList)
        {
            if (null == idList)
                return null;
            var _coreArray = new CoreArrayInt32(idList.Count);
            foreach (int _localID in idList)
            {
                _coreArray.Add(_localID);
            }
            return _coreArray;
        }

        #endregion

        #region static IsMemberWithoutMemoryInDB() (IIdent)

        /// <summary>
        /// Returns true, if the given ident is member, to which no memory in DB is assigned, i.e.
        /// for accesses the MemberAccess.Member.MemoryLayout is null.
        /// </summary>
        /// <param name="ident">Given ident containing the member instance.</param>
        /// <returns>True, if given ident contains a Member without associated DB memory (MemoryLayout == null), false otherwise.</returns>
        internal static bool IsMemberWithoutMemoryInDB(IIdent ident)
        {
            if (null == ident)
                return false;
            IGlobalAccess glbAccess = ident as IGlobalAccess;
            if (null == glbAccess)
                return false;
            Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember member = glbAccess.GetMember();
            if (null == member || member.MemoryLayout == null)
                return false;
            // Variables with ReferenceFreeAccess == true have no memory assigned (IGlobalAccess.MemoryLayout == null).
            // see issue CheckReferenceFreeAccess: "optimized" DataBlocks have access IMember.MemoryLayout.IsReferenceFreeAccess == true
            // It must be ensured, that no variables are created for these "memberNodes"
            //  => Variables can not be saved => set columns StartValue (and probably OM, MR) to Invalid
			//  Retain values would also not be available in case of proxy datablock.
            if (!(member.MemoryLayout.IsReferenceFreeAccess))
            {
                return true;
            }
            return false;
        }
        #endregion

        /// <summary>
        /// Converts the given OperandRange from BLIdent to TIS representation.
        /// Means that there are some more natural enum values in case of simple access variables,
        ///  which have internally no SimAccessModifier.
        /// </summary>
        /// <param name="range">Domainmodel operand range.</param>
        /// <param name="sam">Domainmodel AccessModifier.</param>
        /// <returns>Tis representation of the given parameter.</returns>    
        public static OperandRange GetTisOperandRange(OperandRange range, SimpleAccessModifier sam)
        {
            // Only bit and byte ranges get a SIMACCMODIFIER variant. All other ranges pass through
            // unchanged even when a modifier is set.
            if (SimpleAccessModifier.None != sam)
            {
                if (OperandRange.MEMBER_BIT == range)
                {
                    range = OperandRange.MEMBER_BIT_SIMACCMODIFIER;
                } 
                else if (OperandRange.MEMBER_BYTE == range)
                {
                    range = OperandRange.MEMBER_BYTE_SIMACCMODIFIER;
                }
                 

            }
            return range;
        }

        /// <summary>
        /// Gets the tis operand range.
        /// </summary>
        /// <param name="operand">The operand.</param>
        /// <returns>The Siemens.Simatic.Lang.TIS OperandRange.</returns>
        public static OperandRange GetTisOperandRange(ISimaticStorage operand)
        {
            OperandRange range = VatValidationHelper.GetOperandRange(operand);
            SimpleAccessModifier sam = VatUtilities.GetSimpleAccessModifier(operand);
            return GetTisOperandRange(range, sam);
        }
        /// <summary>
        /// Retrieves the SimpleAccessModifier from the given operand.
        /// </summary>
        /// <param name="operand">Operand for which to retrieve the SimpleAccessModifier. May be null.</param>
        /// <returns>SimpleAccessModifier of operand or SimpleAccessModifier.None</returns>
        public static SimpleAccessModifier GetSimpleAccessModifier(ISimaticStorage operand)
        {
            if (null == operand)
                return SimpleAccessModifier.None;
            if (operand is ISimpleAccess)
                return ((ISimpleAccess)operand).SimAccModifier;
            return SimpleAccessModifier.None;
        }

        /// <summary>
        /// Throws ArgumentException when the table has no open view or its grid is not loaded, so
        /// callers must open the table first. The cast assumes the grid is a concrete DomainGrid.
        /// </summary>
        public static IViewFrame GetViewFrameFrom(IVarTableInternal table)
        {
            if (null == table)
            {
                throw new ArgumentNullException("table");
            }
            if (null == table.VarTableView)
            {
                throw new ArgumentException("Table is not open!", "table");
            }
            if (null == table.VarTableView.DomainGrid)
            {
                throw new ArgumentException("Grid not loaded.", "table");
            }
            Siemens.Automation.DomainServices.DomainGrid.DomainGrid grid = (Siemens.Automation.DomainServices.DomainGrid.DomainGrid)table.VarTableView.DomainGrid;
            return grid.ViewFrame;
        }
    }
}
