/*
 * Builds the interface signature of a document holding named value types (NVTs). The document's
 * INamedValueType navigator is resolved lazily into one NvtInterfaceSignatureSupplement per item,
 * and that cached list is used twice: it feeds the signature strings and answers whether any NVT
 * was used by the failsafe program. Only Create builds instances, so the signature is always
 * computed after the CPU is stored.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.Compare.DOLExternal;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects;
using Siemens.Welrator.Lang.Platform.DOLExternal.Navigation;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface.SignatureService
{
    public class NvtDocumentInterfaceSignatureSupplement : InterfaceSignatureSupplementBase<ISplDocumentCompareEntity>,
        INvtDocumentInterfaceSignatureSupplement
    {
        private IEnumerable<INvtSignatureSupplement> m_Nvts;
        private readonly IFCpu m_FCpu;

        private NvtDocumentInterfaceSignatureSupplement(ISplDocumentCompareEntity splDocument, IFCpu fCpu)
            : base(splDocument)
        {
            m_FCpu = fCpu;
        }

        /// <summary>
        /// Initialize runs here and not in the base constructor, so m_FCpu is set before the NVTs
        /// are resolved. A document without the navigator therefore throws from Create.
        /// </summary>
        public static INvtDocumentInterfaceSignatureSupplement Create(ISplDocumentCompareEntity splDocument,
            IFCpu fCpu)
        {
            var supplement = new NvtDocumentInterfaceSignatureSupplement(splDocument, fCpu);
            supplement.Initialize();
            return supplement;
        }

        /// <summary>
        /// False when the document holds no NVTs.
        /// </summary>
        public bool UsedInFProgram => Nvts.Any(nvt => nvt.UsedInFProgram);


        /// <summary>
        /// Resolved on first access and then cached. The list is materialized, so each NVT
        /// supplement and its used-name snapshot is created only once.
        /// </summary>
        public IEnumerable<INvtSignatureSupplement> Nvts => m_Nvts ?? (m_Nvts = ResolveNvts());


        private IEnumerable<INvtSignatureSupplement> ResolveNvts()
        {
            if (!Object.TryGetNavigator<INamedValueType>(out var navigator))
            {
                // Thrown when the wrapped document offers no INamedValueType navigator.
                throw new System.ArgumentException("Try get navigator does not exist.", nameof(Object));
            }

            return navigator.GetItems()
                .Select(nvt => NvtInterfaceSignatureSupplement.Create(nvt, m_FCpu))
                .ToList();
        }

        protected override ICollection<string> BuildInterfaceInfo()
        {
            IEnumerable<string> BuildNamedValuesInfo(INamedValue namedValue)
            {
                return new[] { namedValue.Name, namedValue.Value.ValueString };
            }

            ICollection<string> BuildNvtInterfaceInfo(INvtSignatureSupplement nvt)
            {
                return new[] { nvt.FullyQualifiedName, nvt.Object.Type.Source, nvt.Object.DefaultValue.Source }
                    .Concat(nvt.Object.NamedValues.SelectMany(BuildNamedValuesInfo))
                    .ToList();
            }
            // For each NVT this emits its fully qualified name, type source and default value
            // source, then the name and value string of every named value. Items follow navigator
            // order, so reordering NVTs or values changes the signature.
            return Nvts.SelectMany(BuildNvtInterfaceInfo).ToList();
        }
    }
}
