/*
 * Collects safety extensions from every non-null ISafetyProductExtension resolved when the service
 * is attached. Get<T> asks each product extension in turn for T and flattens the answers. A single
 * extension is yielded as it is, an enumerable of extensions is yielded element by element, and
 * any other result, null included, is skipped. ProductExtensions is set only in OnPostAttach, so
 * Get must not be enumerated before attachment.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.BlockInterface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;

namespace Siemens.Welrator.Safety.Common
{
    public class ProductExtender : AbstractDlc, IProductExtender
    {
        private IReadOnlyList<ISafetyProductExtension> ProductExtensions { get; set; }

        private ProductExtender() { }

        protected override void OnPostAttach()
        {
            // Filtering nulls here lets Get call p.Get<T> without checks, and ToList fixes the set
            // of product extensions at attach time.
            ProductExtensions = ResolveMultiple<ISafetyProductExtension>().Where(p => p != null).ToList();
        }

        /// <summary>
        /// Each of these factory properties calls Resolve on every access; nothing is stored in
        /// this class.
        /// </summary>
        protected IFailsafeCoreObjectFactory FailsafeCoreObjectFactory
        {
            get { return Resolve<IFailsafeCoreObjectFactory>(); }
        }

        protected IInterfaceCommonFactory InterfaceCommonFactory
        {
            get { return Resolve<IInterfaceCommonFactory>(); }
        }

        protected ISupplementCachingFailsafeObjectFactory SupplementCachingFailsafeObjectFactory
        {
            get { return Resolve<ISupplementCachingFailsafeObjectFactory>(); }
        }

        protected IBlockInterfaceFactory BlockInterfaceFactory
        {
            get { return Resolve<IBlockInterfaceFactory>(); }
        }

        public IEnumerable<T> Get<T>(object input = null) where T : class, ISafetyExtension
        {
            // Casting each answer to object lets one loop test it for both the single and the
            // enumerable shape; because the method uses yield, product extensions are queried only
            // as the caller enumerates.
            foreach (object result in ProductExtensions.Select(p => (object)p.Get<T>(input)))
            {
                var extension = result as ISafetyExtension;
                if (extension != null)
                {
                    // The cast to T throws InvalidCastException if a product extension returns an
                    // ISafetyExtension that is not a T.
                    yield return (T)extension;
                }
                else
                {
                    if(result is IEnumerable<ISafetyExtension> enumerable)
                        foreach (var e in enumerable)
                        {
                            yield return (T)e;
                        }                }
            }
        }
    }
}
