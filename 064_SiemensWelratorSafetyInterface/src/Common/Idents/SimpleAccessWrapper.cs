/*
 * Wraps a simple data access ident and passes its offset, range, display string, modifier and
 * access objects straight through from the wrapped ident. The tag, BL tag and UDT lookups all
 * start in TryGetIdentTagRef. TryGetUdt narrows the tag's UDT to the one named by the ident's
 * type, searching the outer UDT and then its nested UDTs.
 */
namespace Siemens.Welrator.Safety.Interface.Common.Idents
{
	using System;
	using System.Text.RegularExpressions;
	using System.Linq;

	using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
	using Siemens.Automation.DomainServices;
	using Siemens.Welrator.Safety.Model;
	using Siemens.Automation.ObjectFrame;
	using Siemens.Welrator.Safety.Interface.FOM;
	using Siemens.Welrator.Safety.Interface.OfflineDataBasedUploadRegenerationService;

	using Option = Siemens.Welrator.Safety.Interface.Utilities.Option;

	internal class SimpleAccessWrapper : IdentWrapperBase<ISimpleAccess>, ISimpleAccessWrapper
	{
		private readonly IOfflineDataBasedUploadRegenerationService m_OfflineDataBasedUploadRegenerationService;

		public SimpleAccessWrapper(ISimpleAccess ident, IOfflineBlockBase blockBase, IFailsafeObjectFactory failsafeObjectFactory, IFailsafeDevSetting failsafeDevSetting, IBlCommonFactory blCommonFactory, IOfflineDataBasedUploadRegenerationService offlineDataBasedUploadRegenerationService)
			: base(ident, blockBase, failsafeObjectFactory, failsafeDevSetting, blCommonFactory)
		{
			m_OfflineDataBasedUploadRegenerationService = offlineDataBasedUploadRegenerationService;
		}

		protected override IdentKind GetIdentKind()
		{
			// Reports both kinds at once as a bitwise combination.
			return (IdentKind.SimpleAccess | IdentKind.DataAccess);
		}

		public uint AbsOffset
		{
			get
			{
				return IecplIdent.AbsOffset;
			}
		}

		public OperandRange Range
		{
			get
			{
				return IecplIdent.Range;
			}
		}

		public string AbsDispString
		{
			get { return IecplIdent.AbsDispString; }
		}

		public Siemens.Welrator.Safety.Interface.Utilities.Option<ITag> Tag
		{
			get
			{
				ICoreObject tagRef = null;
				var result = TryGetIdentTagRef(out tagRef);
				// A missing tag reference yields None instead of an exception.
				if (false == result)
				{
					return Option.None<ITag>();
				}

				return FailsafeObjectFactory.TryCreate<ITag>(tagRef);
			}
		}

		public SimpleAccessModifier SimAccModifier
		{
			get
			{
				return IecplIdent.SimAccModifier;
			}
		}

		public bool IsBlTag
		{
			get
			{
				IBLTag blTag;
				return TryGetIBLTag(out blTag);
			}
		}

		public IBLTag BlTag
		{
			get
			{
				IBLTag blTag;
				if (TryGetIBLTag(out blTag))
				{
					return blTag;
				}

				// Callers must check IsBlTag first, and each call resolves the tag reference
				// again.
				throw new InvalidOperationException("This ident is no BlTag. Please call IsBlTag before.");
			}
		}

		public System.Collections.Generic.IEnumerable<IAccessObjectWrapper> AccessObjects
		{
			get 
			{
				// A null AccessObjects list yields an empty sequence; the Select is deferred, so
				// each enumeration builds fresh wrappers.
				var accessObjects = IecplIdent.AccessObjects?.Select(t => BlCommonFactory.CreateAccessObjectWrapper(t)) ?? Enumerable.Empty<IAccessObjectWrapper>();
				return accessObjects;
			}
		}

		public override bool TryGetUdt(out IUdt udt)
		{
			ICoreObject tagRef = null;
			IUdt outerUdt;

			if (TryGetIdentTagRef(out tagRef) && FailsafeObjectFactory.Create<ITag>(tagRef).TryGetUdtOfTag(out outerUdt))
			{
				udt = ResolveEvtalinbleUdt(outerUdt);
				// False when no UDT in the search matches the ident's type name.
				return udt != null;
			}

			udt = null;
			return false;
		}

		private bool TryGetIdentTagRef(out ICoreObject tagRef)
		{
			// The ident's own tag reference wins, and the service is asked only when it is null.
			tagRef = IecplIdent.TagRef ??
				m_OfflineDataBasedUploadRegenerationService.GetUdtFromIdent(IecplIdent);

			return tagRef != null;
		}

		private bool TryGetIBLTag(out IBLTag blTag)
		{
			blTag = null;

			ICoreObject tagRef = null;
			var identResult = TryGetIdentTagRef(out tagRef);

			if (identResult)
			{
				// The BL tag is requested as a service of the core object, so a reference without
				// that service makes this return false.
				blTag = (tagRef as IServiceProvider).GetService(typeof(IBLTag)) as IBLTag;
			}

			return blTag != null;
		}

		private string EvtalinbleUdtName
		{
			get
			{
				var match = s_CleanNameRegex.Match(IecplIdent.Type.Name);
				return match.Groups["Name"].Value;
			}
		}

		/// <summary>
		/// Strips one optional leading and one optional trailing double quote: "Motor" gives Motor,
		/// and Motor stays Motor; the lazy group keeps the closing quote out of Name.
		/// </summary>
		private static readonly Regex s_CleanNameRegex = new Regex("^\"?(?<Name>.*?)\"?$");

		/// <summary>
		/// The name comparison is ordinal and case-sensitive, and EvtalinbleUdtName runs the regex
		/// again for each candidate.
		/// </summary>
		private IUdt ResolveEvtalinbleUdt(IUdt outerUdt)
		{
			// Searches the outer UDT first, then its nested UDTs, and returns the first exact name
			// match; null is returned if none matches.
			return (new[] { outerUdt }).Concat(outerUdt.TypeInterface.AllNestedUdts).FirstOrDefault(t => t.Name.Equals(EvtalinbleUdtName));
		}
	}
}
