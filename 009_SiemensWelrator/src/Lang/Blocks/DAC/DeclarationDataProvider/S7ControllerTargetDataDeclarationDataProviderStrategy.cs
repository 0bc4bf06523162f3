/*
 * Reads declaration data for every live block-like object under an S7 controller target with a
 * single value query. GetDeclarationData builds the query text from the target's object type and
 * runs it with the target as the only start object. Each result row goes to the result value
 * reader, which gives one DeclarationDataInfo per row.
 */
using System.Collections.Generic;
using System.Text;

using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Filter;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.Lang.Blocks.DACPrivate.DeclarationDataProvider;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.OOP;

namespace Siemens.Welrator.Lang.Blocks.DAC.DeclarationDataProvider {

	internal class S7ControllerTargetDataDeclarationDataProviderStrategy : IDeclarationDataProviderStrategy {
		
		#region Private fields

		readonly ICoreObject m_Target;
		
		IResultValueReader m_ResultValueReader;

		#endregion
		
		#region Private properties

		/// <summary>
		/// Created lazily and reused for all rows of every query this instance runs.
		/// </summary>
		IResultValueReader ResultValueReader => m_ResultValueReader ?? (m_ResultValueReader = new ResultValueReader());
		
		#endregion
		
		#region Construction and destruction

		internal S7ControllerTargetDataDeclarationDataProviderStrategy(ICoreObject target) {
			if (target == null) {
				throw new System.ArgumentNullException("target");
			}
			if (!target.IsTypeOf(typeof(S7ControllerTargetData).FullName)) {
				throw new System.ArgumentException("Unexpected objectType: " + target.GetObjectType().FullName + " instead of 'Siemens.Simatic.HwConfiguration.Model.S7ControllerTargetData'");
			}			      
			m_Target = target;
		}

		#endregion
		
		#region Methods

		public IReadOnlyList<DeclarationDataInfo> GetDeclarationData() {
			List<DeclarationDataInfo> result = new List<DeclarationDataInfo>();
			var queryExpressionString = BuildValueQuery(m_Target.GetObjectType());
			var queryExpression = m_Target.Context.CreateQuery(queryExpressionString);
			// The using block disposes the reader even when a row fails to convert, so an invalid
			// row ends the call with an exception and no partial list is returned.
			using (IResultReader queryResult = m_Target.Context.ExecuteValueQuery(queryExpression, new List<ICoreObject> { m_Target }, GenericAccessMode.Default, ReaderBehavior.ObjectOriented)) {
				while (queryResult.Read() == true) {
					DeclarationDataInfo declarationDataInfo = ResultValueReader.ReadValue(queryResult);
					result.Add(declarationDataInfo);
				}				
			}
			return result;
		}
		
		private static string BuildValueQuery(IObjectTypeInfo targetObjectType) {
			StringBuilder queryStringBuilder = new StringBuilder();
			// DERIVED also matches subtypes of the target type, and the navigation is limited to
			// the six listed kinds. The SELECT list must give exactly the four values
			// ResultValueReader knows, because any extra column would make every row throw.
			queryStringBuilder
				.Append("USING Siemens.Automation.DomainModel ")
				.Append("USING Siemens.Automation.ObjectFrame ")
				.Append("USING Siemens.Simatic.Lang.Model.Blocks ")
				.Append("SELECT o.INamespaceElementAttributes.HasNamespace, o.ICoreAttributes.Name, o.IGeneralBlockSourceData.BlockType, o.ID FROM OBJECTS(DERIVED(")
				.Append(targetObjectType.FullName)
				.Append(")) t, ")
				.Append("t->SWObjectsBelongingToMe<")
				.Append(CodeBlockData.FullName + "," + ClassData.FullName + "," + DataBlockData.FullName + "," + UserTypeData.FullName + "," + SystemDatatypeData.FullName + "," + FunctionBlockTemplateData.FullName)
				.Append("> o ")
				.Append("WHERE o.ICoreAttributes.IsDeleting = false ")
				.Append("AND o.ICoreAttributes.IsDeleted = false ");
			return queryStringBuilder.ToString();
		}

		#endregion
	}
}
