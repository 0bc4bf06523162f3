/*
 * Generic parent-child relation: look up children or a parent, or set a parent, with a bool
 * result.
 */
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Hwcn.UI.UserControls.Grids.FAddressAssignment.Relation
{
	internal interface IGenericRelation<TRelation> : IDisposable
	{
		IList<TRelation> GetChildrenOf(TRelation parent);
		TRelation GetParentOf(TRelation child);
		bool SetParentOf(TRelation child, TRelation parent);
	}
}
