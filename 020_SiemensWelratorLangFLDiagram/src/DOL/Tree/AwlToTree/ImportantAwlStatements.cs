/*
 * Stores, for each StatementsVectorType, one IAwlStatement and one IReference side by side in a
 * private DataContainer kept in a dictionary. The Add methods create the container on first use
 * and overwrite any earlier value of their kind while keeping the other one. The Get methods
 * return null when the type has no container or when that value was never set, and RemoveTag
 * discards both values for a type.
 */
using System.Collections.Generic;

using Siemens.Welrator.Lang.FLDiagram.DebugInfo;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Tree.AwlToTree
{
	public class ImportantAwlStatements
	{
        private class DataContainer
        {
			public IReference AwlReference
            {
                get;
                set;
            }

            public IAwlStatement AwlStatement
            {
                get;
                set;
            }
        }

		/// <summary>
		/// Command to retrieve a <see cref="DataContainer"/> - and create it if necessary.
		/// </summary>
		private DataContainer GetOrCreateDataContainer(StatementsVectorType type)
		{
			DataContainer container = null;

			// The new container is stored in the dictionary, so later Add calls for the same type
			// fill the other field of this same object.
			if(!this.m_Data.TryGetValue(type, out container))
			{
				container = new DataContainer();
				this.m_Data.Add(new KeyValuePair<StatementsVectorType, DataContainer>(type, container));
			}

			return container;
		}

		/// <summary>
		/// Command to retrieve a <see cref="DataContainer"/> - without create it if it doesn't exist.
		/// </summary>
		private DataContainer GetExistingDataContainer(StatementsVectorType type)
		{
			DataContainer container = null;
			this.m_Data.TryGetValue(type, out container);
            return container;
		}

        /// <summary>
        /// Always returns true; a second call for the same type replaces the earlier statement but
        /// leaves any reference in place.
        /// </summary>
        public bool AddAwlStatement(StatementsVectorType type, IAwlStatement awlStatement)
        {
			this.GetOrCreateDataContainer(type).AwlStatement = awlStatement;
			
			return true;
        }

        /// <summary>
        /// Gives null both for an unknown type and for a type that so far has only a reference.
        /// </summary>
        public IAwlStatement GetAwlStatement(StatementsVectorType type)
        {
			IAwlStatement res = null;
			var value = this.GetExistingDataContainer(type);

			if(value != null)
			{
				res = value.AwlStatement;
			}
            
			return res;
        }

        public bool AddAwlReference(StatementsVectorType type, IReference awlReference)
        {
			this.GetOrCreateDataContainer(type).AwlReference = awlReference;

			return true;
        }

        public IReference GetAwlReference(StatementsVectorType type)
        {
			IReference res = null;
			var value = this.GetExistingDataContainer(type);

			if(value != null)
			{
				res = value.AwlReference;
			}
			
			return res;
        }

        /// <summary>
        /// Dropping the entry clears the statement and the reference together; a type with no entry
        /// is ignored.
        /// </summary>
        public void RemoveTag(StatementsVectorType type)
        {
            if(this.m_Data.ContainsKey(type))
            {
                this.m_Data.Remove(type);
            }
        }

        private IDictionary<StatementsVectorType, DataContainer> m_Data = new Siemens.Automation.Basics.Collections.Generic.PEDictionary<StatementsVectorType, DataContainer>();
	}
}
