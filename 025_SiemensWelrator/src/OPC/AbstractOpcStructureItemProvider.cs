/*
 * Keeps the root browsable that a structure-item collector starts from. The constructor rejects
 * null, so RootBrowsable is never null in subclasses, and each subclass supplies Collect to walk
 * from that root and gather items.
 */
using Siemens.Automation.Basics.Browsing;
using System;

namespace Siemens.Welrator.OPC
{
    /// <summary>
    /// Basic implementation to collect the structure items for the OPC UA.
    /// </summary>
    internal abstract class AbstractOpcStructureItemProvider
    {
        readonly IBrowsable m_RootBrowsable;

        protected IBrowsable RootBrowsable
        {
            get
            {
                return m_RootBrowsable;
            }
        }

        public AbstractOpcStructureItemProvider(IBrowsable rootBrowsable)
        {
            if (rootBrowsable == null)
            {
                throw new ArgumentNullException("rootBrowsable");
            }
            this.m_RootBrowsable = rootBrowsable;
        }

        public abstract void Collect();
    }
}
