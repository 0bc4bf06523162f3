/*
 * Collects declaration data for the blocks under a card-reader slot object through an online block
 * service, which is loaded from the object's working context on first use. GetDeclarationData
 * connects the service to the target and asks it for the block objects. It turns each block into a
 * DeclarationDataInfo with a lazily created result value reader, then disconnects in a finally
 * block.
 */
using System.Collections.Generic;

using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Blocks.DACPrivate.DeclarationDataProvider;
using Siemens.Welrator.Lang.Model.OOP;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Blocks.DAC.DeclarationDataProvider {

	internal class CardReaderSlotDataDeclarationDataProviderStrategy : IDeclarationDataProviderStrategy {

		#region Private fields

		ICoreObject m_Target;
		IResultValueReader m_ResultValueReader;
		
		IOnlineBlockService m_LegacyOnlineBlockService;

		#endregion
		
		#region Private properties

		/// <summary>
		/// Created on first access and then reused, so every block read in GetDeclarationData goes
		/// through this one instance.
		/// </summary>
		IResultValueReader ResultValueReader => m_ResultValueReader ?? (m_ResultValueReader = new ResultValueReader());

		/// <summary>
		/// Loaded through the DLC manager on first access; a null result is not stored, so the next
		/// access tries loading again.
		/// </summary>
		IOnlineBlockService LegacyOnlineBlockService => m_LegacyOnlineBlockService ?? (m_LegacyOnlineBlockService = GetLegacyOnlineBlockService());
		
		#endregion
		
		#region Construction and destruction

		internal CardReaderSlotDataDeclarationDataProviderStrategy(ICoreObject target) {
			if (target == null) {
				throw new System.ArgumentNullException("target");
			}
			// Only CardReaderSlotData objects are accepted, so the service calls in
			// GetDeclarationData are made for a card-reader slot.
			if (!target.IsTypeOf(typeof(CardReaderSlotData).FullName)) {
				throw new System.ArgumentException("Unexpected objectType: " + target.GetObjectType().FullName + " instead of 'Siemens.Automation.DomainModel.CardReaderSlotData'");
			}			      
			m_Target = target;
		}

		#endregion
		
		#region Methods

		public IReadOnlyList<DeclarationDataInfo> GetDeclarationData() {
			List<DeclarationDataInfo> result = new List<DeclarationDataInfo>();
			// If no service can be loaded, the result is an empty list, not null.
			if (LegacyOnlineBlockService != null) {
				try {
					LegacyOnlineBlockService.Connect(m_Target);
					IReadOnlyCollection<ICoreObject> blocks = LegacyOnlineBlockService.GetBlockObjects(m_Target);
					if (blocks != null) {
						foreach (ICoreObject block in blocks) {
							DeclarationDataInfo declarationDataInfo = ResultValueReader.ReadValue(block);
							result.Add(declarationDataInfo);
						}						
					}
				} finally {
					// This runs even when Connect, GetBlockObjects or a block read throws, so the
					// target is disconnected on every path out of the try.
					LegacyOnlineBlockService.Disconnect(m_Target);
				}				
			}
			return result;
		}

		IOnlineBlockService GetLegacyOnlineBlockService() {
			return (IOnlineBlockService) m_Target.GetWorkingContext().DlcManager.Load("PlcLanguages.BlockLogic.OnlineBlockService");
		}

		#endregion
	}
}
