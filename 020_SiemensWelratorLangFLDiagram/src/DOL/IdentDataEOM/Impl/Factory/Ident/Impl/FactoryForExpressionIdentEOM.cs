using System;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.IdentDataEOM.Impl.Factory.Ident.Impl
{
	internal class FactoryForExpressionIdentEOM : FactoryForIdentEOMBase
	{
		public FactoryForExpressionIdentEOM(FactoryForIdentsEOMDependency dependency, Func<IIdentDataEOM, CrossRefLocation?, IIdentFactoryResult> tryCreateIdent) :
			base(dependency, tryCreateIdent)
		{
		}

		/// <summary>
		/// Creates nothing when the source has no BRIVOBEX UID; the result then stays untouched.
		/// </summary>
		public void TryCreateExpression(IdentFactoryResult result, CrossRefLocation? location)
		{
			int? brivobexUId = result?.IdentDataSource?.Expression?.BRIVOBEX_UID;
			if (brivobexUId != null)
			{
				IIdent? ident = IdentManager.IdentFactory.CreateExpression(location, brivobexUId!.Value);

				// A null ident from the factory means the UID was not resolvable and is reported
				// as a missing BRIVOBEX UID.
				if (ident == null)
				{
					result!.ErrorKind = ErrorKindIdentData.ExpressionMissingBrivobexUId;
				}
				else
				{
					result!.Ident = ident;
				}

				// A constant value from the source is copied onto the expression ident only when
				// one is present, so an existing value is not cleared.
				if (ident is IExpression)
				{
					if (result?.IdentDataSource?.Expression?.ConstantValue != null)
					{
						((IExpression)ident).ConstantValue = result.IdentDataSource.Expression.ConstantValue;
					}
				}
			}
		}
	}
}
