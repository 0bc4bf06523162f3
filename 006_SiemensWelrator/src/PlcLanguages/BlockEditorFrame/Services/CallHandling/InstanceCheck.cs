/*
 * Validates a proposed instance name for a call from a caller block to a callee, and checks
 * whether an existing block matches the type the call needs. The abstract base stores the caller,
 * callee, required type, block service and library service at construction and leaves
 * CheckInstanceName to derived classes, which combine the protected helpers. The two name checks
 * report problems through their out parameter. CheckDataType compares a block's original part name
 * with the required type's name. CheckMultiFBSFB matches a block against the callee, either
 * directly or through its IsDerivedFrom link. InstanceCheckMessage carries a resource id plus
 * optional format arguments.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.CallHandling
{
    abstract class InstanceCheck
    {
        private readonly ICoreObject m_Caller;
        private readonly ICoreObject m_Callee;
        private readonly ICoreObject m_RequiredType;
        private readonly IBlockService m_BlockService;
        private readonly VELVOTROLibraryService m_PlcLibraryService;

        protected ICoreObject Caller { get { return m_Caller; } }
        protected ICoreObject Callee { get { return m_Callee; } }
        protected ICoreObject RequiredType { get { return m_RequiredType; } }
        protected IBlockService BlockService { get { return m_BlockService; } }
        protected VELVOTROLibraryService PLCLibraryService { get { return m_PlcLibraryService; } }


        /// <summary>
        /// Derived classes return the outcome and, when the name is rejected, a message saying why.
        /// </summary>
        public abstract InstanceCheckResult CheckInstanceName(string instanceName, out InstanceCheckMessage message);

        /// <summary>
        /// Only caller, block service and library service are required. Callee and required type
        /// may be null; a null callee makes CheckMultiFBSFB return false, and a null required type
        /// makes CheckDataType return false.
        /// </summary>
        protected InstanceCheck(ICoreObject caller, ICoreObject callee, ICoreObject requiredType,
            IBlockService blockService, VELVOTROLibraryService plcLibraryService)
        {
            if (caller == null)
                throw new ArgumentNullException("caller");
            if (blockService == null)
                throw new ArgumentNullException("blockService");
            if (plcLibraryService == null)
                throw new ArgumentNullException("plcLibraryService");

            m_Caller = caller;
            m_Callee = callee;
            m_RequiredType = requiredType;
            m_BlockService = blockService;
            m_PlcLibraryService = plcLibraryService;
        }

        /// <summary>
        /// Expects a non-null name, since Length is read first. The length test runs before the
        /// form test, so a 126-character name that also contains a quote gets BL_STRING_TOO_LONG
        /// rather than BL_INVALID_BLOCKNAME. On success message is null.
        /// </summary>
        protected bool Check4ValidBlockname(string instancename, out InstanceCheckMessage message)
        {
            if (instancename.Length > 125)
            {
                message = new InstanceCheckMessage("BL_STRING_TOO_LONG", true);
                return false;
            }
            // An empty string passes both space tests, so the Length == 0 test is what rejects it.
            if (instancename.StartsWith(" ") ||
                instancename.EndsWith(" ") ||
                instancename.IndexOf('"') >= 0 ||
                instancename.Length == 0)
            {
                message = new InstanceCheckMessage("BL_INVALID_BLOCKNAME", true);
                return false;
            }

            message = null;
            return true;
        }

        /// <summary>
        /// Same as the block-name check except that double quotes are allowed, so a"b passes here
        /// but not in Check4ValidBlockname; a rejection still uses BL_INVALID_BLOCKNAME.
        /// </summary>
        protected bool Check4ValidMembername(string instancename, out InstanceCheckMessage message)
        {
            if (instancename.Length > 125)
            {
                message = new InstanceCheckMessage("BL_STRING_TOO_LONG", true);
                return false;
            }
            if (instancename.StartsWith(" ") || instancename.EndsWith(" ") || instancename.Length == 0)
            {
                message = new InstanceCheckMessage("BL_INVALID_BLOCKNAME", true);
                return false;
            }

            message = null;
            return true;
        }

        /// <summary>
        /// Returns true only when the block carries source data whose OriginalPartName equals the
        /// required type's name exactly. A null required type, null block or absent source data
        /// gives false.
        /// </summary>
        protected bool CheckDataType(ICoreObject externalType)
        {
            if (RequiredType == null)
                return false;
            if (externalType == null)
                return false;

            var sourcedata = externalType.GetAttributeSet<IGeneralBlockSourceData>();
            if (sourcedata == null)
                return false;

            string targetName = RequiredType.GetName();
            return sourcedata.OriginalPartName == targetName;
        }

        protected bool CheckMultiFBSFB(ICoreObject externalType)
        {
            if (Callee == null)
                return false;
            if (externalType == null)
                return false;

            // A block with no IsDerivedFrom link matches only if it is the callee itself, compared
            // by Id.
            var proxyCodeblock = externalType.GetLinkedObject(CoreObject.IsDerivedFrom);
            if (proxyCodeblock == null)
            {
                return externalType.Id == Callee.Id;
            }

            // Only proxies of IECPL instructions are followed further; a derived block whose link
            // target is anything else returns false at the end.
            if (proxyCodeblock.IsTypeOf(IECPLInstructionProxyData.FullName))
            {
                var sourcedata = externalType.GetAttributeSet<IGeneralBlockSourceData>();
                if (sourcedata == null)
                    return false;

                var basedonLibElement = proxyCodeblock.GetLinkedObject(CoreObject.IsDerivedFrom);
                if (basedonLibElement == null)
                    return false;
                // Resolves the part named by the block's OriginalPartName on the block's target,
                // starting from the library element the proxy is based on.
                var RefPart = PLCLibraryService.GetPartFromIECPLInstruction(basedonLibElement,
                    sourcedata.OriginalPartName, externalType.GetTarget());
                if (RefPart == null)
                    return false;

                // Reference instance does exist
                if (RefPart.Id == Callee.Id)
                    return true;

                // Reference instance does exist (probably there is a bdn-Block available)
                var calleeBasedOn = Callee.GetLinkedObject(CoreObject.IsDerivedFrom);
                if (calleeBasedOn == null)
                    return false;
                return calleeBasedOn.Id == proxyCodeblock.Id;
            }
            return false;
        }
    }

    /// <summary>
    /// Message holds a resource id or a text; IsDefinedResource tells which of the two it is.
    /// </summary>
    class InstanceCheckMessage
    {
        public string Message { get; }
        public object[] Arguments { get; }
        public bool IsDefinedResource { get; set; }

        /// <summary>
        /// Used when format arguments are passed, as NumberValidator does with range bounds;
        /// IsDefinedResource is always true here.
        /// </summary>
        public InstanceCheckMessage(string messageId, params object[] arguments)
        {
            Message = messageId;
            Arguments = arguments;
            IsDefinedResource = true;
        }

        /// <summary>
        /// A call such as ("BL_STRING_TOO_LONG", true) binds to this overload rather than the
        /// params one, so Arguments stays null.
        /// </summary>
        public InstanceCheckMessage(string message, bool isDefinedResource = true)
        {
            Message = message;
            IsDefinedResource = isDefinedResource;
        }
    }
}
