/*
 * Shared helpers for the type changers. One disposes an extension if it implements IDisposable,
 * the other fetches an extension of a requested type from its block, and callers run them in that
 * order.
 */
using System;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.Additionals
{
    internal abstract class ConcreteTypeChangerBase
    {
        protected ConcreteTypeChangerBase()
        {
        }

        protected void DisposeExtension(IFBlockExtension block)
        {
            if (block == null)
            {
                throw new ArgumentNullException("block");
            }
            // An extension that is not disposable is left as it is, and no error is raised.
            if (block is IDisposable disposable)
            {
                disposable.Dispose();
            }
        }

        protected T UpdateBlockExtension<T>(IFBlock block) where T : class, IFBlockExtension
        {
            if (block == null)
            {
                throw new ArgumentNullException("block");
            }
            return block.GetFBlockExtension<T>();
        }
    }
}
