/*
 * Serves the constants subsystem interface from the SPL tag service's global constants. Name
 * lookups filter all global constants and wrap the first match in ImConstantUsingIGlobalConstant,
 * returning null when nothing matches. Conversions from core objects and substitutes go through
 * ImConstantFactory. Creating constants is not supported.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using static Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.GlobalConstant.ConstantsSubsystem;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Tools;
using Siemens.Welrator.Lang.Tags.DOLExternal.GlobalConst;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.SplGlobalConstants
{
	internal class ImSplConstantSubsystem : IIMConstantsSubsystem
	{
		private readonly IRequiredServices m_RequiredServices;

		internal ImSplConstantSubsystem(IRequiredServices requiredServices)
		{
			if (requiredServices == null)
			{
				throw new ArgumentNullException("requiredServices");
			}
			m_RequiredServices = requiredServices;
		}

		/// <summary>
		/// If several global constants share the name, only the first one returned by the filter is
		/// used.
		/// </summary>
		public IIMConstant ByName(string constantName)
		{
			IGlobalConstant globalConstant = m_RequiredServices.SplTagService.GetGlobalConstants().FilterByName(constantName).FirstOrDefault();
			if (globalConstant != null)
			{
				return new ImConstantUsingIGlobalConstant(globalConstant);
			}
			return null;
		}

		public IIMConstant CreateConstant(string name, TypeClass type, string value)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Only the tag's name is used for the lookup, and a null tag throws
		/// NullReferenceException.
		/// </summary>
		public IIMConstant FromImTag(IImTag imTag)
		{
			IGlobalConstant globalConstant = m_RequiredServices.SplTagService.GetGlobalConstants().FilterByName(imTag.Name).FirstOrDefault();
			if (globalConstant != null)
			{
				return new ImConstantUsingIGlobalConstant(globalConstant);
			}
			return null;
		}

		public IIMConstant FromCoreObject(ICoreObject coreObject)
		{
			return ImConstantFactory.GetImConstant(coreObject, m_RequiredServices.SplTagService);
		}

		/// <summary>
		/// Builds a textual reference core object for the name, then converts it like any other
		/// core object.
		/// </summary>
		public IIMConstant CreateSubstitute(string name)
		{
			return ImConstantFactory.GetImConstant(CreateTRefForConstantFromName(name), m_RequiredServices.SplTagService);
		}

		/// <summary>
		/// Creates a WelratorConstantTagData textual reference under the parent of the context
		/// object. Its Name is set to the given name and its Subtype to an empty string. MakeUnique
		/// is false, so the name is kept as given, and the reference is transient when the block is
		/// online or transient.
		/// </summary>
		private ICoreObject CreateTRefForConstantFromName(string name)
		{
			ICreateParams initializerParameter = new CreateParams();
			IDictionary<object, object> initializer = new PEDictionary<object, object>();
			IDictionary<object, object> coreAttributeValues = new PEDictionary<object, object>();
			Type key = typeof(ICoreAttributes);
			initializer.Add(key, coreAttributeValues);
			coreAttributeValues.Add("Subtype", "");
			coreAttributeValues.Add("Name", name);
			initializerParameter.Initializer = (IDictionary)initializer;
			initializerParameter.MakeUnique = false;
			initializerParameter.Transient = m_RequiredServices.Context.Block.IsOnlineOrTransient;
			ICoreContext context = m_RequiredServices.Context.Block.BlockCoreObject.Context;
			IObjectTypeInfo objectType = context.Meta.GetObjectType(WelratorConstantTagData.TypeId);
			return context.CreateTextualReference(m_RequiredServices.Context.ContextObject.GetParent(), objectType, initializerParameter);
		}
	}
}
