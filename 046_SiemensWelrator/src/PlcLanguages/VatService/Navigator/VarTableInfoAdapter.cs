/*
 * Wraps an ITableInfo as an IVarTableInfo domain object. The constructor creates the entity id
 * once, from the table's core object id bytes under the VAT domain entity provider name, and
 * DomainToCoreObjectSupport parses those bytes back into an ObjectId. Name, Comment, Lines and
 * IsConsistent read through to the wrapped table on each access.
 */
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainObject;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Acf.Devices.Vat;
using Siemens.Welrator.PlcLanguages.VatService.Navigator;

namespace Siemens.Welrator.PlcLanguages.VatService.Navigator
{
    internal class VarTableInfoAdapter : IVarTableInfo, IDomainObject
    {
        public VarTableInfoAdapter(ITableInfo tableInfo, IDomainEntityIdFactory domainEntityIdFactory, IWorkingContext workingContext)
        {
            this.TableInfo = tableInfo;

            this.EntityId = domainEntityIdFactory.Create(workingContext, "Siemens.Welrator.Lang.VAT.DomainEntityProvider", this.TableInfo.CoreobjectId.ToByteArray());
        }

        private ITableInfo TableInfo { get; }

        public DomainEntityId EntityId { get; }

        public string Name => this.TableInfo.Name;

        public VarTableType TableType
        {
            get
            {
                // Matching is exact and case-sensitive: "Watch" gives Watch and "Force" gives
                // Force, while "watch", null or any other text gives Undefined.
                switch (this.TableInfo.TableType)
                {
                    case "Watch":
                        return VarTableType.Watch;
                    case "Force":
                        return VarTableType.Force;
                    default:
                        return VarTableType.Undefined;
                }
            }
        }

        public string Comment => this.TableInfo.Comment;

        /// <summary>
        /// Gets the lines in this table.
        /// </summary>
        public IEnumerable<IVarLineInfo> Lines => this.TableInfo.Lines;

        /// <summary>
        /// Gets whether the table is consistent.
        /// </summary>
        public bool IsConsistent => this.TableInfo.IsConsistent;
    }
}
