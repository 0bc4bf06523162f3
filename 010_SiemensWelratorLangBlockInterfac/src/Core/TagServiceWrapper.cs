/*
 * Creates constant tags in the target's default tag table through the platform tag service. The
 * service and the table are both resolved on first use and cached for the wrapper's lifetime. When
 * several default tables come back, the first one is used.
 */
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Automation.Basics.Collections.Generic;

namespace Siemens.Welrator.Lang.BlockInterface.Core {
    internal sealed class TagServiceWrapper {
        private readonly ICoreObject m_Target;
        private ITagService m_TagService;
        private ICoreObject m_TagTable;

        public TagServiceWrapper(ICoreObject target) {
            m_Target = target;
        }

        /// <summary>
        /// Fetched from the target only once, on the first access.
        /// </summary>
        private ITagService TagService => m_TagService ??= m_Target.GetCommonService<ITagService>();

        private ICoreObject DefaultTagTable {
            get {
                if (m_TagTable == null) {
                    var defaultTagTables = TagService.GetDefaultTagTables(m_Target, null, true);
                    // Nothing is cached when no table is found, so each later access asks the
                    // service again and throws again.
                    if (defaultTagTables == null || defaultTagTables.Count == 0) {
                        throw new BlockInterfaceException("Default tag table not found.");
                    }

                    m_TagTable = defaultTagTables[0];
                }

                return m_TagTable;
            }
        }

        public void CreateConstant(string name, TypeClass type, string value) {
            // Name, type and value are passed under the full IBLTag attribute keys, the type as
            // its AsString() text and the value as a string.
            var attributes = new PEDictionary<string, object> {
                {"Siemens.Automation.DomainServices.IBLTag.Name", name},
                {"Siemens.Automation.DomainServices.IBLTag.DataTypeName", type.AsString()},
                {"Siemens.Automation.DomainServices.IBLTag.Value", value},
            };
            var objectType = m_Target.Context.Meta.GetObjectType(SimaticConstantTagData.TypeId);
            // Reading DefaultTagTable here is what first resolves the table, so this call throws
            // BlockInterfaceException when no default tag table exists.
            TagService.CreateRootTag(DefaultTagTable, objectType, attributes);
        }
    }
}
