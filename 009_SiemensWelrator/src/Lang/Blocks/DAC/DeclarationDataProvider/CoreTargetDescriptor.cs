/*
 * Wraps a core object and tells whether it is a controller target or a card-reader slot by
 * checking its object type, so the strategy selector needs no type tests of its own.
 */
using System;

using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Model;

namespace Siemens.Welrator.Lang.Blocks.DAC.DeclarationDataProvider {
	internal class CoreTargetDescriptor : ICoreTargetDescriptor {
		
		private ICoreObject m_CoreObject;
				
		internal CoreTargetDescriptor(ICoreObject coreObject) {
			if (coreObject == null) {
				throw new ArgumentNullException("coreObject");
			}
			m_CoreObject = coreObject;
		}

		#region Implementation of ICoreTargetDescriptor

		public bool IsControllerTarget => m_CoreObject.IsTypeOf(typeof(S7ControllerTargetData).FullName);

		public bool IsCardReader => m_CoreObject.IsTypeOf(typeof(CardReaderSlotData).FullName);

		#endregion

	}
}
