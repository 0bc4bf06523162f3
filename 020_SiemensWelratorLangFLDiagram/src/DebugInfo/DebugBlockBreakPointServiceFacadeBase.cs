using System;

using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;


namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
    /// <summary>
    /// Base class for the breakpoint service facades.
    /// </summary>
    internal abstract class DebugBlockBreakPointServiceFacadeBase : IDebugBreakPointSupplier
    {
        #region member

        /// <summary>
        /// Required from construction on. Gives the code-block attachment and the supplier that the
        /// breakpoint service is taken from.
        /// </summary>
        DebugBlockSupplierFacadeBase m_DebugBlockSupplierFacadeBase;

        /// <summary>
        /// Stays null until first needed, and also stays null when the block supplier gives no
        /// breakpoint service.
        /// </summary>
        IDebugBreakPointSupplier? m_AttachedDebugBreakPointSupplier;

        #endregion

        #region Constructor

        public DebugBlockBreakPointServiceFacadeBase(DebugBlockSupplierFacadeBase debugBlockSupplierFacadeBase)
        {
            if (debugBlockSupplierFacadeBase is null)
            {
                throw new ArgumentNullException(nameof(debugBlockSupplierFacadeBase));
            }

            m_DebugBlockSupplierFacadeBase = debugBlockSupplierFacadeBase;
        }

        #endregion

        #region IDebugBreakPointSupplier
        /// <summary>
        /// Calculates the next breakpoint address.
        /// </summary>
        /// <param name="sac">The current offset from the beginning of the function.</param>
        /// <param name="includedAddress">If <value>true</value> then sac is included as possible breakpoint, otherwise it calculates 
        /// on increment of the sac.</param>
        /// <param name="stepInto">If <value>true</value> then the next break point is calulated behind 
        /// a "CALL" or a "FC" instruction. If <value>false</value> then the step is skiped after the instruction.</param>
        /// <param name="isVisible">(out) If <value>true</value> then the nextBreakPointSac is a visible breakpoint, otherwise it is not visible.</param>
        /// <param name="triggerAfterAddress">(out)If <value>true</value> then the next visible breakpoint is after
        /// nextBreakPointSac address, but not directly.
        /// Called instructions might cause, in this case the address does NOT belong to a displayed edx line. It belongs to the enclosing network.</param>
        /// <param name="nextBreakPointSac">(out) the sac location of the next break point
        /// If there is no next break point then -1 will be set.</param>
        /// <param name="statementLength">(out) the length of the statement.
        /// It is the number of instructions and call paramters with a mapping to the given network and
        /// line from the edx file. The implementation knows that the statement will be ignored if the caller
        /// tries to set a breakpoint inside this area.</param>
        /// <param name="netId">(out)The network that belongs to the nextBreakPointSac. If there is no next break point then 0 will be set.</param>
        /// <returns><value>true</value> if successful, otherwise if there is no break point after the sac then false.
        /// Don't confuse with <value>isVisible</value> or isTriggerInstruction.
        /// A break after the return address.</returns>
        public virtual bool CalcNextBreakPointAddress(long sac, bool includedAddress, bool stepInto, out bool isVisible, out bool triggerAfterAddress,
            out long nextBreakPointSac, out int statementLength, out int netId, out int uId)
        {
            // All out values are set to their "not found" values first, so every early return
            // leaves them defined: -1 for the address and length, 0 for the ids.
            isVisible = false;
            triggerAfterAddress = false;
            nextBreakPointSac = -1;
            statementLength = -1;
            netId = 0;
            uId = 0;

            // All three lookups use the same order: they check the block is attached, check the
            // input, resolve the supplier, then forward the call. An unattached block or a missing
            // supplier returns false and keeps the defaults.
            if (!DebugBlockSupplierFacadeBase.IsAttachedToCodeBlock)
                return false;
            // A negative sac has no position in the block, so it is rejected before the supplier
            // is touched.
            if (sac < 0)
                return false;
            CheckAttachedDebugBreakPointSupplierExists();

            if (AttachedDebugBreakPointSupplier is null)
                return false;

            return AttachedDebugBreakPointSupplier.CalcNextBreakPointAddress(sac, includedAddress, stepInto, out isVisible, out triggerAfterAddress,
                out nextBreakPointSac, out statementLength, out netId, out uId);
        }

        /// <summary>
        /// Get ids from given sac position. 
        /// </summary>
        /// <param name="sac">Provided location.</param>
        /// <param name="netId">The network at the given sac location.</param>
        /// <param name="uId">This is the id of the top object at the sac location, that has an id. 
        /// In most cases it is the instruction id. But it can be e.g. also a network jump with condition.
        /// </param>
        /// <returns><value>true</value> if successful, otherwise the sac belongs to thje function but can't be mapped to a net or line from the edx-file. 
        /// That cause happens while compiling a LAD function (no edx-file is then generated) and leads to a warning in your log.</returns>
        public virtual bool GetIdFromSac(long sac, out int netId, out int uId)
        {
            netId = 0;
            uId = 0;

            if (!DebugBlockSupplierFacadeBase.IsAttachedToCodeBlock)
                return false;
            if (sac < 0)
                return false;
            CheckAttachedDebugBreakPointSupplierExists();

            if (AttachedDebugBreakPointSupplier is null)
                return false;

            return AttachedDebugBreakPointSupplier.GetIdFromSac(sac, out netId, out uId);
        }

        /// <summary>
        /// Get sac location from the given network and line id. 
        /// If there are multiple sac locations that belongs to a network and an id, 
        /// then the location with the smallest offset will be returned.
        /// </summary>
        /// <param name="netId">The network number.</param>
        /// <param name="uId">This is the id of the top object, that has an id.
        /// In most cases it is the instruction id. But it can be e.g. also a network jump with condition.
        /// The network and id can't be mapped exactly on your input, cause FBDs and SCLs are mapped to the edx file one by one line.
        /// You instruction chains and parameters are mapped to the enclosing net and line id.</param>
        /// <param name="sac">The result sac location. In cases (e.g. when a toplevel instruction is C_JMP) the statement (e.g. AWL)
        /// might contain more than one sac location. The implementation returns the smallest sac location.
        /// The smallest sac location ensures, that a jump instruction will be included.</param>
        /// <param name="statementLength">The sac-length of the network and id. As described below the sac address 
        /// of a network and id might cover more than one sac location.
        /// Then the returned sac location is the smallest of them,
        /// and the statementLength is the sum of bytes of the sac-locations (shown in 'sac')</param>
        /// <returns><value>true</value>  if successful otherwise the sac can't be determined.
        /// Maybe the function was compiled without debug info or the network and id does not belong to this function.</returns>
        public virtual bool GetSacFromId(int netId, int uId, out long sac, out int statementLength)
        {
            sac = -1;
            statementLength = -1;

            if (!DebugBlockSupplierFacadeBase.IsAttachedToCodeBlock)
                return false;
            // Ids of 0 are the "none" value returned by the other lookups, so they never reach the
            // supplier.
            if (netId == 0 || uId == 0)
                return false;
            CheckAttachedDebugBreakPointSupplierExists();

            if (AttachedDebugBreakPointSupplier is null)
                return false;

            return AttachedDebugBreakPointSupplier.GetSacFromId(netId, uId, out sac, out statementLength);
        }
        #endregion

        #region Internal properties
        /// <summary>
        /// Geter for the debug block supplier facade.
        /// </summary>
        internal DebugBlockSupplierFacadeBase DebugBlockSupplierFacadeBase
        {
            get { return m_DebugBlockSupplierFacadeBase; }
        }
        #endregion 

        #region Extended methods for internal use

        /// <summary>
        /// Returns the reference to the attached IDebugBreakPointSupplier.
        /// </summary>
        internal IDebugBreakPointSupplier? AttachedDebugBreakPointSupplier
        {
            get { return m_AttachedDebugBreakPointSupplier; }
        }

        /// <summary>
        /// Check if the reference to the attached IDebugBreakPointSupplier already exists. If not it will be created.
        /// </summary>
        protected void CheckAttachedDebugBreakPointSupplierExists()
        {
            // Resolved once and then kept. If the lookup returns null, it is tried again on the
            // next call. The block supplier is prepared first, because the breakpoint service is
            // only obtained through its IServiceProvider.
            if ((m_AttachedDebugBreakPointSupplier is null) && (m_DebugBlockSupplierFacadeBase is not null))
            {
                m_DebugBlockSupplierFacadeBase.CheckAttachedDebugBlockSupplierExists();
                // A block supplier that is not an IServiceProvider, or that gives no
                // IDebugBreakPointSupplier, leaves the reference null. The callers then return
                // false.
                if (m_DebugBlockSupplierFacadeBase.AttachedDebugBlockSupplier is IServiceProvider)
                    m_AttachedDebugBreakPointSupplier = ((IServiceProvider)m_DebugBlockSupplierFacadeBase.AttachedDebugBlockSupplier).
                        GetService(typeof(IDebugBreakPointSupplier)) as IDebugBreakPointSupplier;
            }
        }
        #endregion
    }
}
