/*
 * Builds IIMConstant wrappers for global constants from a core object, an IGlobalConstant or an
 * IBLTag. A constant that the tag service can resolve is wrapped by
 * ImConstantUsingIGlobalConstant. A reference object, an object with no target, or an object that
 * cannot be converted falls back to ImConstantUsingName, which keeps only the name and the core
 * object. The IBLTag overload looks up the tag service from the object's target and then takes the
 * same path as the core object overload.
 */
using System;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Tags.DOLExternal;
using Siemens.Welrator.Lang.Tags.DOLExternal.Tag;
using Siemens.Welrator.Lang.Tags.LegacySupport;
using Siemens.Welrator.AlarmServices.Helper;
using Siemens.Welrator.Lang.Tags.DOLExternal.GlobalConst;
using static Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.GlobalConstant.ConstantsSubsystem;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.PlcLanguages.Extensions;
using Siemens.Automation.DomainServices;
using ITagService = Siemens.Welrator.Lang.Tags.DOLExternal.ITagService;


namespace Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.SplGlobalConstants
{
    internal static class ImConstantFactory
    {
        internal static IIMConstant GetImConstant(ICoreObject coreObjectOfConstant, ITagService tagService)
        {
            if (coreObjectOfConstant == null)
            {
                throw new ArgumentNullException("coreObjectOfConstant");
            }

            return GetImConstantInternal(coreObjectOfConstant, tagService);
        }

        internal static IIMConstant GetImConstant(IGlobalConstant constant)
        {
            if (constant == null)
            {
                throw new ArgumentNullException("constant");
            }

            return new ImConstantUsingIGlobalConstant(constant);
        }

        /// <summary>
        /// No tag service can be looked up without a target, so a reference object or an object
        /// with no target is wrapped by name only.
        /// </summary>
        internal static IIMConstant GetImConstant(IBLTag blConstant)
        {
            ICoreObject coreObject = blConstant.GetCoreObject();
            ICoreObject target = coreObject.GetTarget();
            if (coreObject.IsTRef || target == null)
            {
                return ImConstantUsingName.Create(ObjectFrameHelper.GetCoreAttributes(coreObject).Name, coreObject);
            }

            var tagService = IdentManagerInternalHelper.GetTagService(target);
            return GetImConstant(coreObject, tagService);
        }

        private static IIMConstant GetImConstantInternal(ICoreObject constantCoreObject, ITagService splTagService)
        {
            // A null result means the tag service could not resolve the object as a global
            // constant, so ImConstantUsingName.Create is used, and its constructor throws
            // ArgumentException unless the object is a reference or deleted.
            IGlobalConstant tagSystemConstant = constantCoreObject.ToGlobalConstant(splTagService);
            if (tagSystemConstant != null)
            {
                IIMConstant constant = new ImConstantUsingIGlobalConstant(tagSystemConstant);
                return constant;
            }
            return ImConstantUsingName.Create(ObjectFrameHelper.GetCoreAttributes(constantCoreObject).Name, constantCoreObject);
        }
    }
}
