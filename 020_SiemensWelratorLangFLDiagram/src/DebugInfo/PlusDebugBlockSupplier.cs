using System;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Runtime = Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Runtime;


namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
    /// <summary>
    /// Debug block supplier based on the plus debugging services.
    /// </summary>
    internal class PlusDebugBlockSupplier : IDebugBlockSupplier,
        IDebugBreakPointSupplier
    {

        /// <summary>
        /// Gets the reverse lookup service.
        /// </summary>
        private Runtime.IReverseLookupService ReverseLookupService { get; }

        /// <summary>
        /// Gets the call path service.
        /// </summary>
        private Runtime.ICallPathService CallPathService { get; }

        /// <summary>
        /// Gets the breakpoints service.
        /// </summary>
        private Runtime.IBreakPointsService BreakPointsService { get; }

        /// <summary>
        /// Gets the block.
        /// </summary>
        private IBlock Block { get; set; }





        /// <summary>
        /// Initializes a new instance of the <see cref="PlusDebugBlockSupplier"/> class.
        /// </summary>
        /// <param name="reverseLookupService">IReverseLookupService</param>
        /// <param name="callPathService">ICallPathService</param>
        /// <param name="breakPointsService">IBreakPointService</param>
        public PlusDebugBlockSupplier(Runtime.IReverseLookupService reverseLookupService,
            Runtime.ICallPathService callPathService, Runtime.IBreakPointsService breakPointsService)
        {
            // The services are not checked for null; a null service fails only when the method
            // that uses it is called.
            ReverseLookupService   = reverseLookupService;
            CallPathService        = callPathService;
            BreakPointsService     = breakPointsService;
        }


        #region IDebugBlockSupplier Members

        /// <summary>
        /// Gets a value indicating whether the block is attached to code block.
        /// </summary>
        /// <value></value>
        public bool IsAttachedToCodeBlock {
            get {
                // Attachment is tracked only by the block reference; no method here reads it
                // beyond this flag.
                return Block != null;
            }
        }

        /// <summary>
        /// Attaches the accociation to the compile unit.
        /// </summary>
        /// <param name="codeBlock">The code block.</param>
        public void AttachCodeBlock(ICodeBlock codeBlock)
        {
            if (codeBlock == null)
                throw new ArgumentNullException("codeBlock");

            Block = codeBlock;
        }

        /// <summary>
        /// Deteches the accociation.
        /// </summary>
        public void DetachCodeBlock()
        {
            Block = null;
        }

        /// <summary>
        /// Gets the language element tuple referenced by statement at the given SAC address.
        /// </summary>
        /// <param name="sac">The sac.</param>
        /// <param name="compileUnitRefId">Identifies the compile unit.</param>
        /// <param name="uId">Identifies the instruction within the compile unit.</param>
        /// <returns>true if <paramref name="compileUnitRefId"/> and <paramref name="uId"/> are defined, false otherwise.</returns>
        public bool GetLanguageElementFromSac(long sac, out int compileUnitRefId, out int uId)
        {
            // Check whether the sac is a break point location
            var languageElement = BreakPointsService.GetBreakableElementForSac(sac);

            // If not, check if it is an operand (usually the case for write operands)
            languageElement = languageElement ?? ReverseLookupService.LookupOperand((uint) sac, uint.MaxValue);

            if (languageElement != null) {
                compileUnitRefId = languageElement.CompileUnitId;
                uId = languageElement.ElementId;
                return true;
            }
            else {
                // -1 marks both ids as undefined when no element was found.
                compileUnitRefId = -1;
                uId = -1;
                return false;
            }
        }

        /// <summary>
        /// Gets the language element tuple referencing the call statement at the given SAC address.
        /// </summary>
        /// <param name="sac">The sac.</param>
        /// <param name="compileUnitRefId">Identifies the compile unit.</param>
        /// <param name="uId">Identifies the instruction within the compile unit.</param>
        /// <returns>true if <paramref name="compileUnitRefId"/> and <paramref name="uId"/> are defined, false otherwise.</returns>
        public bool GetCallFromSac(long sac, out int compileUnitRefId, out int uId)
        {
            // Call paths are resolved only through the reverse operand lookup, never through the
            // breakpoint service.
            var languageElement = ReverseLookupService.LookupOperand((uint) sac, uint.MaxValue);

            if (languageElement != null) {
                compileUnitRefId = languageElement.CompileUnitId;
                uId = languageElement.ElementId;
                return true;
            }
            else {
                compileUnitRefId = -1;
                uId = -1;
                return false;
            }
        }

        /// <summary>
        /// Gets the ident's xml representation.
        /// </summary>
        /// <returns></returns>
        public string GetIdentXml()
        {
            return string.Empty;
        }

        /// <summary>
        /// This function will clean ob ressourceas allocated for the job before.
        /// </summary>
        /// <param name="debugJob">The current debug job.</param>
        public void CleanUp(IDebugJob debugJob)
        {
            if (debugJob == null)
                throw new ArgumentNullException("debugJob");
        }

        /// <summary>
        /// Updates debug information for the supplied job.
        /// </summary>
        /// <param name="debugJob">The current debug job.</param>
        public void Recalculate(IDebugJob debugJob)
        {
            if (debugJob == null)
                throw new ArgumentNullException("debugJob");
        }

        #endregion


        /// <summary>
        /// Calculates the sac for a call path trigger
        /// </summary>
        /// <param name="cuId">The uid of the compile unit containing the call</param>
        /// <param name="callUId">The uid of the call instruction</param>
        /// <returns>The sac returned by the call path service.</returns>
        public long GetSACForCallPathTrigger(int cuId, int callUId)
        {
            return CallPathService.GetSacForCallPathTrigger(new LanguageElement(cuId, callUId));
        }

        /// <summary>
        /// Gets the sac for the given element.
        /// </summary>
        /// <param name="netId">Identifies the compile unit.</param>
        /// <param name="uId">Identifies the element within the compile unit.</param>
        /// <param name="sac">Upon successful return the sac of the given language element.</param>
        /// <param name="statementLength">Upon successful return the corresponding statement length</param>
        /// <returns>True upon success, false otherwise</returns>
        public bool GetSacFromId(int netId, int uId, out long sac, out int statementLength)
        {
            // The statement length is always reported as -1.
            statementLength = -1;
            sac = BreakPointsService.GetSacForBreakableElement(new LanguageElement(netId, uId));
            // Success means the service returned a non-negative sac; any negative value counts as
            // not found.
            return sac > -1;
        }

        /// <summary>
        /// Converts a sac to an identifier tuple, taking into account that the actual sac is located in global area which doesn't make a difference with regard to language elements. 
        /// </summary>
        /// <param name="sac">The absolute address of the breakable element.</param>
        /// <param name="netId">Identifies the compile unit containing the breakable element.</param>
        /// <param name="uId">Identifies the element within the compile unit.</param>
        /// <returns>True if the sac is associated with a breakable element, false otherwise. If false netId and uId are undefined.</returns>
        public bool GetIdFromSac(long sac, out int netId, out int uId)
        {
            var languageElement = BreakPointsService.GetBreakableElementForSac(sac);
            // On a miss both ids become -1 even though the documentation calls them undefined.
            netId = languageElement?.CompileUnitId ?? -1;
            uId = languageElement?.ElementId ?? -1;
            return languageElement != null;
        }

        /// <summary>
        /// Finds the next position
        /// </summary>
        /// <param name="sac">source sac</param>
        /// <param name="includedAddress">flags wether or not given sac is included</param>
        /// <param name="stepInto">true: stepInto, false: stepOver</param>
        /// <param name="isVisible">flags if next statement is visible</param>
        /// <param name="triggerAfterAddress"></param>
        /// <param name="nextBreakPointSac">sac of breakable element found</param>
        /// <param name="statementLength"></param>
        /// <param name="netId">flags netId of breakable element</param>
        /// <param name="uId">flags uId of breakable element</param>
        /// <returns>always false</returns>
        public bool CalcNextBreakPointAddress(long sac, bool includedAddress, bool stepInto, out bool isVisible, out bool triggerAfterAddress, out long nextBreakPointSac, out int statementLength, out int netId, out int uId)
        {
            // All outputs are zeroed and false is returned, so callers never get a next breakpoint
            // from this supplier.
            isVisible = false;
            triggerAfterAddress = false;
            nextBreakPointSac = 0;
            statementLength = 0;
            netId = 0;
            uId = 0;
            return false;
        }

    }
}
