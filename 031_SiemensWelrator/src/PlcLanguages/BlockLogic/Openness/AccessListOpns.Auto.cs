/*
 * Holds the optional list of index accesses for one symbol path element and moves it between three
 * forms: XML read entry by entry through AddAccess, ident data read through Fill, and ident data
 * written back through CreateIndexedPathElement. A null AccessList means no list is defined, and
 * Equals, GetHashCode and the copy constructor keep that apart from a defined list, which may be
 * empty. Copying builds new AccessOpns objects for each entry instead of sharing them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM;
using IdentData = Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
	public class AccessListOpns
	{
		public IList<AccessOpns> AccessList { get; set; }

		public bool IsAccessListDefined
		{
			get
			{
				return this.AccessList != null;
			}
		}

		public AccessListOpns()
		{
		}

		/// <summary>
		/// A source without a list leaves this copy undefined as well. Otherwise each entry goes
		/// through its own copy constructor, so later edits to either list or its entries do not
		/// reach the other.
		/// </summary>
		public AccessListOpns(AccessListOpns accessListOpns)
		{
			if (accessListOpns == null)
			{
				throw new ArgumentNullException("accessListOpns");
			}
			if (accessListOpns.AccessList == null)
			{
				return;
			}
			this.AccessList = new List<AccessOpns>();
			foreach (AccessOpns accessOpns in accessListOpns.AccessList)
			{
				this.AccessList.Add(new AccessOpns(accessOpns));
			}
		}

		/// <summary>
		/// AccessList is set only when IndexData has at least one entry; with none, the result
		/// stays undefined instead of holding an empty list. IndexData is enumerated here, so it
		/// must not be null.
		/// </summary>
		internal static AccessListOpns Fill(CreateDependency dependency, IdentData.ISymbolPathData accessObject)
		{
			AccessListOpns accessListOpns = new AccessListOpns();
			if (accessObject.IndexData.Any<IdentData.IIdentDataEOM>())
			{
				accessListOpns.AccessList = new List<AccessOpns>();
				accessListOpns.AccessList = AccessListOpns.FillAccessList(dependency, accessObject);
			}
			return accessListOpns;
		}

		/// <summary>
		/// Converts each stored access into index ident data and appends one path element named
		/// name. With a null or empty list, indexList stays null and isIndexed false, so the
		/// element has no indices. With two accesses, both go through CreateIndexAccess, and a null
		/// result is dropped while isIndexed stays true. The dereference kind is mapped together
		/// with isIndexed, so one dereferenceKind can give different EOM kinds for indexed and
		/// plain elements.
		/// </summary>
		internal static void CreateIndexedPathElement(AccessListOpns accessList, IdentData.ISymbolPathDataEOM symbolPathDataEOM, Siemens.Welrator.PlcLanguages.BlockLogic.Openness.CreateParameters createParams, ProgrammingLanguage language, string name, DereferenceKindOPNS dereferenceKind)
		{
			IList<IdentData.IIdentDataEOM> indexList = null;
			bool isIndexed = false;
			if (accessList != null && accessList.AccessList != null)
			{
				int? count = accessList.AccessList?.Count;
				if (count.GetValueOrDefault() > 0 && count != null)
				{
					isIndexed = true;
					indexList = new List<IdentData.IIdentDataEOM>();
					foreach (AccessOpns indiceAccess in accessList.AccessList)
					{
						IdentData.IIdentDataEOM identData = AccessListOpns.CreateIndexAccess(createParams, language, indiceAccess);
						if (identData != null)
						{
							indexList.Add(identData);
						}
					}
				}
			}
			symbolPathDataEOM.AppendSymbolPathElement(name, indexList, DereferenceKindOPNSMapper.GetDereferenceKindEOM(dereferenceKind, isIndexed));
		}

		/// <summary>
		/// Reads one access from the reader's current element and appends it, creating the list on
		/// first use. The V15 access logic is the default; a reader whose schema is version 1 gets
		/// the V14 SP1 logic instead.
		/// </summary>
		public virtual void AddAccess(XmlReader xmlReader, ProgrammingLanguage language, string parentUId, int accessCount)
		{
			if (xmlReader == null)
			{
				throw new ArgumentNullException("xmlReader");
			}
			if (!this.IsAccessListDefined)
			{
				this.AccessList = new List<AccessOpns>();
			}
			ICalculateInterface calculate = new OtherLanguageAccessLogicV15();
			if (GeneralAttributesOpns.IsSchemaVersionV1(xmlReader))
			{
				calculate = new OtherLanguageAccessLogicV14SP1();
			}
			AccessOpns accessOpns = new AccessOpns(calculate, xmlReader, language, parentUId, accessCount);
			if (accessOpns != null)
			{
				this.AccessList.Add(accessOpns);
			}
		}

		private static IdentData.IIdentDataEOM CreateIndexAccess(Siemens.Welrator.PlcLanguages.BlockLogic.Openness.CreateParameters createParams, ProgrammingLanguage language, AccessOpns indiceAccess)
		{
			if (createParams == null)
			{
				throw new ArgumentNullException("createParams");
			}
			if (createParams.Dependency == null)
			{
				throw new ArgumentException("createParams.Dependency == null", "createParams");
			}
			if (createParams.Dependency.CompileUnit == null)
			{
				throw new ArgumentException("createParams.Dependency.CompileUnit == null", "createParams");
			}
			// Index accesses get their own parameters: dependency, operation and parent UId are
			// shared, ActPosition restarts at 1 and IsIndexCreating is set. A UId is carried over
			// only when the caller set one.
			Siemens.Welrator.PlcLanguages.BlockLogic.Openness.CreateParameters createParams2 = new CreateParameters
			{
				Dependency = createParams.Dependency,
				ActPosition = 1,
				OperationID = createParams.OperationID,
				ParentUid = createParams.ParentUid
			};
			if (!createParams2.IsSetUid && createParams.IsSetUid)
			{
				createParams2.Uid = createParams.Uid;
			}
			createParams2.IsIndexCreating = true;
			// In STL and KOP/FUP an index may not be a label, call info, instruction, indirect,
			// status word or expression access. When several kinds are defined, the last matching
			// check names the error, so an access with both Indirect and Expression reports
			// Expression.
			if (language == ProgrammingLanguage.STL || OpnsStaticHelper2.IsKopFup(language))
			{
				if (indiceAccess.IsLabelDefined || indiceAccess.IsCallInfoDefined || indiceAccess.IsInstructionDefined || indiceAccess.IsIndirectDefined || indiceAccess.IsStatuswordDefined || indiceAccess.IsExpressionDefined)
				{
					string argument = null;
					if (indiceAccess.IsLabelDefined)
					{
						argument = "Label";
					}
					if (indiceAccess.IsCallInfoDefined)
					{
						argument = "CallInfo";
					}
					if (indiceAccess.IsInstructionDefined)
					{
						argument = "Instruction";
					}
					if (indiceAccess.IsIndirectDefined)
					{
						argument = "Indirect";
					}
					if (indiceAccess.IsStatuswordDefined)
					{
						argument = "Statusword";
					}
					if (indiceAccess.IsExpressionDefined)
					{
						argument = "Expression";
					}
					throw new UserException("FeedbackOpenness", "Opns_Fbk_InvalidIndexElement", new global::Siemens.Automation.Basics.MultilingualText[]
					{
						argument,
						createParams.ParentUid
					});
				}
			}
			return AccessOpns.Create(indiceAccess, createParams2, language);
		}

		private static IList<AccessOpns> FillAccessList(CreateDependency dependency, IdentData.ISymbolPathData accessObject)
		{
			if (dependency == null)
			{
				throw new ArgumentNullException("dependency");
			}
			if (dependency.IdentManager == null)
			{
				throw new ArgumentException("dependency.IdentManager == null", "dependency");
			}
			IList<AccessOpns> list = new List<AccessOpns>();
			if (accessObject.IndexData != null)
			{
				foreach (IdentData.IIdentDataEOM data in accessObject.IndexData)
				{
					// The token number starts at 1 for each index; only the returned access is kept.
					int arrayIndex = 1;
					// Each index entry yields one access, filled at position 0 with no language.
					AccessOpns item = AccessOpns.Fill(dependency, 0, data, ref arrayIndex, null, true, ProgrammingLanguage.None);
					list.Add(item);
				}
			}
			return list;
		}

		public override bool Equals(object obj)
		{
			AccessListOpns accessListOpns = obj as AccessListOpns;
			if (accessListOpns == null)
			{
				return false;
			}
			// A second list that is undefined when this one is defined, or the reverse, fails the
			// flag check before AreObjectsEquals compares the entries.
			return this.IsAccessListDefined == accessListOpns.IsAccessListDefined && this.AccessList.AreObjectsEquals(accessListOpns.AccessList);
		}

		public override int GetHashCode()
		{
			// Only the defined flag feeds the hash, so two objects that Equals treats as equal
			// always share it.
			return this.IsAccessListDefined ? 1 : 0;
		}

		public virtual object Clone()
		{
			return new AccessListOpns(this);
		}
	}
}
