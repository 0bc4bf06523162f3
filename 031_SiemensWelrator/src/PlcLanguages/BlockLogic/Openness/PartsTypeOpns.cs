#region using
using System;
using System.Xml;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Exchange;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;
#endregion

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness {
    /// <summary>
    /// Class encapsulating parts type.
    /// </summary>
    internal class PartsTypeOpns {
        /// <summary>
        /// Gets or sets a member whose attributes contains information to be provided for all kind of access.
        /// </summary>
        public AccessOpns Access { get; set; }

        /// <summary>
        /// Whether the access is defined or not.
        /// </summary>
        public bool IsAccessDefined { get; set; }

        /// <summary>
        /// Gets or sets the parts having a inner network.
        /// </summary>
        public PartOpns Part { get; set; }

        /// <summary>
        /// Whether the part is defined or not.
        /// </summary>
        public bool IsPartDefined { get; set; }

        /// <summary>
        /// Gets or sets the call
        /// </summary>
        public CallOpns Call { get; set; }

        /// <summary>
        /// Whether the call is defined or not.
        /// </summary>
        public bool IsCallDefined { get; set; }

        /// <summary>
        /// Imports a sequence of Part Type
        /// </summary>
        /// <param name="xmlReader">Xml reader</param>
        /// <param name="language">Programming language</param>
        /// <param name="parentUId">Parent UId</param>
        /// <returns>
        /// Returns the imported object.
        /// </returns>
        internal static PartsTypeOpns Import(XmlReader xmlReader, ProgrammingLanguage language = default(ProgrammingLanguage), string parentUId = "") {
            if(xmlReader == null) {
                throw new ArgumentNullException("xmlReader");
            }
            // The subtree is taken before the switch, so Part and Call read only inside their own
            // element. Access is read through the outer reader instead.
            XmlReader subTreeReader = xmlReader.ReadSubtree();
            subTreeReader.MoveToContent();
            PartsTypeOpns partsType = new PartsTypeOpns();

            switch(xmlReader.Name) {
                case "Access":
                    ICalculateInterface opnsLogic = new OtherLanguageAccessLogicV15();
                    // The schema version decides how an Access is read; V1 files use the older
                    // logic.
                    if(GeneralAttributesOpns.IsSchemaVersionV1(xmlReader)) {
                        opnsLogic = new OtherLanguageAccessLogicV14SP1();
                    }
                    partsType.Access = new AccessOpns(opnsLogic, xmlReader, language, parentUId);
                    partsType.IsAccessDefined = true;
                    break;

                case "Part":
                    partsType.Part = PartOpns.Import(subTreeReader, language, parentUId);
                    partsType.IsPartDefined = true;
                    break;

                case "Call":
                    partsType.Call = CallOpns.Import(subTreeReader, parentUId, language);
                    partsType.IsCallDefined = true;
                    break;
            }

            // Skip moves past the whole element, so the caller is on the next sibling whatever the
            // element was. Unknown element names yield an entry with no kind set.
            xmlReader.Skip();
            return partsType;
        }

        /// <summary>
        /// Creates the part type.
        /// </summary>
        /// <param name="createDependency">Create dependency object.</param>
        /// <param name="item">Parts type</param>
        /// <param name="eomNetWriter">Net eom writer</param>
        internal static void Create(CreateDependency createDependency, PartsTypeOpns item, IExchangeNetEOM eomNetWriter) {
            if(createDependency == null) {
                throw new ArgumentNullException("createDependency");
            }
            if(createDependency.CompileUnit == null) {
                throw new ArgumentException("createDependency.CompileUnit == null", "createDependency");
            }
            if(createDependency.FactoryForIdentData == null) {
                throw new ArgumentException("createDependency.FactoryForIdentData == null", "createDependency");
            }
            if(item == null) {
                throw new ArgumentNullException("item");
            }
            if(eomNetWriter == null) {
                throw new ArgumentNullException("eomNetWriter");
            }
            // Only one kind is created, with Access first; an entry with no kind set creates
            // nothing.
            if(item.IsAccessDefined) {
                IIdentDataEOM identData = AccessOpns.Create(item.Access, new CreateParameters() {
                    OperationID = CreateOperationID.None,
                    Dependency = createDependency,
                    ParentUid = createDependency.parentUId
                },
                createDependency.CompileUnit.ProgrammingLanguage);
                // An access becomes a reference in the network, carrying its identification data
                // and its own UId.
                IExchangeReferenceEOM reference = eomNetWriter.AddReference();
                reference.AddIdentData(identData);
                reference.AddUId(item.Access.Attributes.UId);
            } else if(item.IsCallDefined) {
                CallOpns.Create(createDependency, item.Call, eomNetWriter);
            } else if(item.IsPartDefined) {
                PartOpns.Create(createDependency, item.Part, eomNetWriter);
            }
        }

        /// <summary>
        /// Exports the parts type.
        /// </summary>
        /// <param name="writer">Xml writer</param>
        /// <param name="flags">Export flags</param>
        /// <param name="partsType">Part Type</param>
        /// <param name="language">Programming language</param>
        public static void Export(XmlWriter writer, CompileUnitExportFlags flags, PartsTypeOpns partsType, ProgrammingLanguage language = default(ProgrammingLanguage)) {
            if(writer == null) {
                throw new ArgumentNullException("writer");
            }
            if(partsType == null) {
                throw new ArgumentNullException("partsType");
            }
            // The export order Access, Part, Call differs from creation's Access, Call, Part; it
            // only matters if more than one flag is set.
            if(partsType.IsAccessDefined) {
                partsType.Access.Export(writer, flags);
            } else if(partsType.IsPartDefined) {
                PartOpns.Export(writer, flags, partsType.Part, language);
            } else if(partsType.IsCallDefined) {
                CallOpns.Export(writer, flags, partsType.Call, language);
            }
        }

		/// <summary>
		/// Checks parts type on Opns Import
		/// </summary>
		/// <param name="item">Parts Opns object</param>
		internal static void CheckOnOpnsImport(PartsTypeOpns item) {
			if(item == null) {
				throw new ArgumentNullException("item");
			}

			// Accesses get no check here; only calls and parts are checked.
			if(!item.IsAccessDefined) {
				if(item.IsCallDefined) {
					CallOpns.CheckOnOpnsImport(item.Call);
				} else if(item.IsPartDefined) {
					PartOpns.CheckOnOpnsImport(item.Part);
				}
			}
		}
    }
}
