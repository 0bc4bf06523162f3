/*
 * Serializable dictionary that maps one AccessPath to another.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident
{
	[Serializable]
	[PublicUse]
	public class BmcV3V4UpgradeDictionary : Dictionary<AccessPath, AccessPath>
	{
		public BmcV3V4UpgradeDictionary()
		{
		}

		/// <summary>
		/// Serialization constructor that lets the base dictionary restore its entries during
		/// deserialization.
		/// </summary>
		protected BmcV3V4UpgradeDictionary(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
