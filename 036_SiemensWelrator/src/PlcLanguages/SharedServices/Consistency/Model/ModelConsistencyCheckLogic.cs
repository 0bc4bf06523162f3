/*
 * Finds persisted model objects whose stored business logic number marks them as obsolete.
 * GetObsoleteModelInstances queries the persistence for every object derived from IdentBaseData.
 * It reads each object's "IdentBL" expando attribute through GetStoredBusinessLogic and keeps the
 * objects whose value appears in the given set.
 */
namespace Siemens.Welrator.PlcLanguages.SharedServices.Consistency.Model
{
	using System.Collections.Generic;
	using Siemens.Automation.Basics.Collections.Generic;
	using Siemens.Automation.ObjectFrame;
	using Siemens.Welrator.Lang.Model.Idents;

	/// <summary>
	/// Implements logic to check the model consistency.
	/// </summary>
	public class ModelConsistencyCheckLogic
	{
		private readonly ICorePersistence m_CorePersistence;
		private readonly ICoreContext m_CoreContext;
		
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="persistence">ObjectFrame persistence.</param>
		/// <param name="contex">Objectframe Context.</param>
		public ModelConsistencyCheckLogic(ICorePersistence persistence, ICoreContext contex)
		{
			if (persistence == null) 
				throw new System.ArgumentNullException("persistence");
			if (contex == null)
				throw new System.ArgumentNullException("contex");
			
			m_CorePersistence = persistence;
			m_CoreContext = contex;
		}

		/// <summary>
		/// Returns the instances of an old model type.
		/// </summary>
		public IList<ICoreObject> GetObsoleteModelInstances(ISet<int> obsoleteModelTypes)
		{
			// DERIVED takes the full type name of IdentBaseData, so objects of derived types match
			// too.
			var baseQuery = string.Format(@"USING Siemens.Automation.DomainModel
                                                 USING Siemens.Welrator.Lang.Model.Blocks
                                                 USING Siemens.Welrator.Lang.Model.Idents
                                                 USING Siemens.Welrator.Lang.Model.Libraries
                                                 USING Siemens.Welrator.Lang.Model.Structures
                                                 USING Siemens.Welrator.Lang.Model.Debugging
                                                 USING Siemens.Automation.ObjectFrame
                                                 SELECT splObject.OBJECTS
                                                 FROM DERIVED({0}) splObject",
				typeof (IdentBaseData).FullName); 
			var query = m_CorePersistence.CreateQuery(baseQuery);
			var result = new PEList<ICoreObject>();
			// The collection is disposed when the loop ends, so matches are gathered in a separate
			// list that can still be returned.
			using (var collection = m_CoreContext.GetCoreObjectCollection(query))
			{
				foreach (ICoreObject obj in collection)
				{
					var businessLogic = GetStoredBusinessLogic(obj);
					// With obsoleteModelTypes {1, 2}, an object storing 2 is kept and one storing
					// 3 is skipped. An object without the attribute counts as 0 and is kept only
					// if the set contains 0.
					if (obsoleteModelTypes.Contains(businessLogic))
						result.Add(obj);
				}
			}

			return result;
		}

		/// <summary>
		/// Returns 0 when the object has no expando attribute set or no "IdentBL" value. A stored
		/// value that is not a boxed int throws InvalidCastException at the cast.
		/// </summary>
		private static int GetStoredBusinessLogic(ICoreObject obj)
		{
			int businessLogic = 0;
			var attributeSet = obj.GetAttributeSet(typeof(ICoreExpandoAttributes)) as IGenericAttributeSet;
			object businessLogicObj = attributeSet != null ? attributeSet.GetAttribute("IdentBL") : null;
			if (null != businessLogicObj)
			{
				businessLogic = (int)businessLogicObj;
			}

			return businessLogic;
		}
	}
}
