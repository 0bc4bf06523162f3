/*
 * Orders breakpoints for sorting using a natural-order string comparer built with the culture
 * given at construction. Breakpoints in the same block are ordered by their location text.
 * Breakpoints in different blocks are ordered by block type, then by block name. GetEditingCulture
 * can supply that culture by asking the block's environment root object for an ICultureManager
 * service.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.PLDebug
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;

    using Siemens.Automation.Basics.Collections;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
    using Siemens.Welrator.PlcLanguages.Utilities;

    /// <summary>
    /// Breakpoint comparer
    /// </summary>
    public class BreakpointLocationComparer : IComparer<IBreakPoint>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BreakpointLocationComparer"/> class.
        /// </summary>
        /// <param name="cultureInfo">Culture info</param>
        public BreakpointLocationComparer(CultureInfo cultureInfo)
        {
            if (cultureInfo == null)
            {
                throw new ArgumentNullException(nameof(cultureInfo));
            }

            m_CultureInfo = cultureInfo;
        }

        /// <summary>
        /// As an explicit interface implementation, this method is reachable only through an
        /// IComparer&lt;IBreakPoint&gt; reference, such as when the comparer is passed to a sort.
        /// </summary>
        int IComparer<IBreakPoint>.Compare(IBreakPoint x, IBreakPoint y)
        {
            if (x == null)
            {
                throw new ArgumentNullException(nameof(x));
            }

            if (y == null)
            {
                throw new ArgumentNullException(nameof(y));
            }

            // Breakpoints in the same block with equal location strings return 0 before any
            // comparer is built. Two null locations count as equal here.
            if (x.BreakPointAddress.Block.Id == y.BreakPointAddress.Block.Id)
            {
                if (x.Location?.ToString() == y.Location?.ToString())
                {
                    return 0;
                }
            }

            // A new comparer is created on each call that gets past the equality check.
            NaturalOrderStringComparer natComparer = new NaturalOrderStringComparer(m_CultureInfo);
            if (x.BreakPointAddress.Block.Id == y.BreakPointAddress.Block.Id)
            {
                return natComparer.Compare(x.Location?.ToString(), y.Location?.ToString());
            }

            // Blocks are compared only after they are resolved to business-logic blocks. A
            // resolved block that is not an ICodeBlock makes the cast throw.
            ICodeBlock xBlock = (ICodeBlock)IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(x.BreakPointAddress.Block);
            ICodeBlock yBlock = (ICodeBlock)IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(y.BreakPointAddress.Block);

            BlockClass xType = xBlock.Blocktype;
            BlockClass yType = yBlock.Blocktype;

            if (xType == yType)
            {
                // Organization blocks are compared by their absolute name, and other block types
                // by their plain Name.
                return xType == BlockClass.en_Organization
                    ? natComparer.Compare(
                        IecplUtilities.GetAbsoluteName(xBlock),
                        IecplUtilities.GetAbsoluteName(yBlock))
                    : natComparer.Compare(xBlock.Name, yBlock.Name);
            }

            // The arguments are swapped, so blocks of different types sort in descending order of
            // their type name text.
            return natComparer.Compare(yType.ToString(), xType.ToString());
        }

        /// <summary>
        /// This method returns the culture info, beginning from a breakpoint.
        /// </summary>
        /// <param name="breakpoint">Breakpoint</param>
        /// <returns>Culture info</returns>
        public static CultureInfo GetEditingCulture(IBreakPoint breakpoint)
        {
            // get the (bl) block element
            ICoreObject target_block = breakpoint.BreakPointAddress.Block;
            // A missing Context, a missing root object or a root that is not an IServiceProvider
            // each leave the manager null, which then throws.
            ICultureManager cultureManager = null;
            if (target_block.Context != null)
            {
                if (target_block.Context.EnvironmentRootObject != null)
                {
                    if (target_block.Context.EnvironmentRootObject is IServiceProvider serviceProvider)
                    {
                        cultureManager = serviceProvider.GetService(typeof(ICultureManager)) as ICultureManager;
                    }
                }
            }

            if (cultureManager == null)
            {
                throw new InvalidOperationException(string.Format(
                    CultureInfo.InvariantCulture, "Unable to retrive a culture manager from {0}", target_block));
            }

            return cultureManager.EditingCulture;
        }

        /// <summary>
        /// Every comparer that Compare creates reuses this culture.
        /// </summary>
        private readonly CultureInfo m_CultureInfo;
    }
}
