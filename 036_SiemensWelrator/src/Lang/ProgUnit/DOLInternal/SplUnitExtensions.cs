using System;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Automation.ObjectFrame.Versioning;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

namespace Siemens.Welrator.Lang.ProgUnit.DOLInternal
{
#pragma warning disable SA1649 // File name should match first type name
    /// <summary>
    /// Extension Methods for SplUnitCodeElements
    /// </summary>
    public static class SplUnitExtensions
    {
        /// <summary>
        /// The facade instance is captured once, when the type is first used, and used for every
        /// unit service lookup below.
        /// </summary>
        private static ICoreExtensionFacade m_CoreExtensionFacade = CoreExtensionFacade.Instance;

        /// <summary>
        /// Gets the base core object of a coreobject.
        /// For all coreobjects with units.
        /// the base coreobject is the standard coreobject which is
        /// behind the unit wrapper / unit element.
        /// For all other coreobjects, the coreobject itself is returned.
        /// </summary>
        /// <param name="coreObject">The core object.</param>
        /// <exception cref="ArgumentNullException"><paramref name="coreObject"/> is <see langword="null" /> (<see langword="Nothing" /> in Visual Basic).</exception>
        /// <returns>
        /// ICoreObject
        /// </returns>
        public static ICoreObject GetBaseUnitData(this ICoreObject coreObject)
        {
            // Null is rejected here, while the IBrowsable overload returns null when it cannot
            // find a core object.
            if (coreObject == null)
            {
                throw new ArgumentNullException(nameof(coreObject));
            }

            // The unit manager is looked up on the resolved target, but the code-element and unit
            // checks below use the original object.
            ICoreObject result = coreObject.GetTarget();

            // find unit manager
            ISplSwUnitManager unitManager = m_CoreExtensionFacade.GetUnitService<ISplSwUnitManager>(result);
            // Without a unit manager the object is not in a unit-aware context, so the resolved
            // target is returned unchanged.
            if (unitManager == null)
            {
                return result;
            }

            // maybe it is an plcprogram (body alone)! Return this programs object!
            ISplSwUnitCodeElement unitCodeElement = m_CoreExtensionFacade.GetUnitService<ISplSwUnitCodeElement>(coreObject);
            // A code element maps to its owning unit's core object.
            if (unitCodeElement != null)
            {
                return unitCodeElement.Unit.CoreObject;
            }

            // maybe it is a unit, then do nothing
            ISplSwUnit unit = m_CoreExtensionFacade.GetUnitService<ISplSwUnit>(coreObject);
            // A unit is its own base and is returned as it is.
            if (unit != null)
            {
                return unit.CoreObject;
            }

            // else it is a child coreobject of a program ... get a unit's object
            ICoreObject parentObject = coreObject.GetParent();
            // Other objects are resolved through their parent's containing unit; when there is no
            // such unit, the resolved target is returned.
            ICoreObject unitParentObject = unitManager.GetContainingUnit(parentObject)?.CoreObject;

            return unitParentObject ?? result;
        }

        /// <summary>
        /// Gets the base unit data.
        /// </summary>
        /// <param name="browsableObject">The browsable object.</param>
        /// <returns>returns the base unit data of a IBrowsable</returns>
        public static ICoreObject GetBaseUnitData(this IBrowsable browsableObject)
        {
            // The lookups are tried in order: direct cast, core object service, business logic
            // object, then the utilities facade; the first non-null result wins.
            ICoreObject coreObject = browsableObject as ICoreObject ?? browsableObject.GetService<ICoreObject>() ?? browsableObject.GetService<IBusinessLogicObject>()?.CoreObject ?? IecplUtilitiesFacade.Instance.GetCoreObjectFromBrowsable(browsableObject, true);

            // This overload returns null instead of throwing when no core object can be found.
            if (coreObject == null)
            {
                return null;
            }

            return coreObject.GetBaseUnitData();
        }

        /// <summary>
        /// returns the name of the unit from the initialvalues (Library-Dialog)
        /// </summary>
        /// <param name="initialValues">initial values given by the handler service</param>
        /// <param name="getDefaultValue">a delegate to return a value if it is not defined in initialValues</param>
        /// <returns>unit (name) or default unit if not available</returns>
        public static string GetUnit(this NameObjectCollection initialValues, Func<string> getDefaultValue = null)
        {
            // A null collection or a value under "Unit" that is not a string both count as
            // missing.
            string unitName = initialValues?["Unit"] as string;
            if (unitName == null)
            {
                // Without a default delegate a missing unit comes back as null.
                if (getDefaultValue == null)
                {
                    return null;
                }

                // The delegate runs only when no unit is stored, and its result may itself be
                // null.
                unitName = getDefaultValue();
            }

            return unitName;
        }

        /// <summary>
        /// Adds the name of the unit to the initialvalues (Library-Dialog)
        /// </summary>
        /// <param name="initialValues">initial values given by the handler service</param>
        /// <param name="unitName">unit</param>
        public static void SetUnit(this NameObjectCollection initialValues, string unitName)
        {
            // update / add unit.
            if (initialValues.HasKeys && initialValues.AllKeys.Contains("Unit"))
            {
                // Setting an existing key replaces its value, while Add on an existing key would
                // store a second value under "Unit".
                initialValues["Unit"] = unitName;
            }
            else
            {
                initialValues.Add("Unit", unitName);
            }
        }

        /// <summary>
        ///     returns the access class of the unit from the initialvalues (Library-Dialog)
        /// </summary>
        /// <param name="initialValues">initial values given by the handler service</param>
        /// <param name="getDefaultValue">a delegate to return a value if it is not defined in initialValues</param>
        /// <returns>
        ///     the access class or <see cref="UnitElementAccess.None" />
        /// </returns>
        public static UnitElementAccess GetAccess(this NameObjectCollection initialValues, Func<UnitElementAccess> getDefaultValue = null)
        {
            var accessClass = UnitElementAccess.None;
            // A null collection or a missing "Published" key falls back to the delegate, and then
            // to None.
            if (initialValues != null && initialValues.HasKeys && initialValues.AllKeys.Contains("Published"))
            {
                // A stored value of another type makes this unboxing cast throw.
                accessClass = (UnitElementAccess)initialValues["Published"];
            }
            else if (getDefaultValue != null)
            {
                accessClass = getDefaultValue();
            }

            return accessClass;
        }

        /// <summary>Adds the accesClass to the <paramref name="initialValues" />.</summary>
        /// <param name="initialValues">The initial values.</param>
        /// <param name="unit"></param>
        /// <param name="access"></param>
        public static void SetAccess(this NameObjectCollection initialValues, ISplSwUnit unit, UnitElementAccess access)
        {
            // The unit parameter is not used; only the access value is stored.
            if (initialValues.HasKeys && initialValues.AllKeys.Contains("Published"))
            {
                // The existing key is updated in place so that only one "Published" entry exists.
                initialValues["Published"] = access;
            }
            else
            {
                initialValues.Add("Published", access);
            }
        }

        /// <summary>
        /// Gets the ISplSwUnitServiceFactory from the given workingcontext.
        /// </summary>
        /// <param name="wc">The wc.</param>
        /// <returns>ISplSwUnitServiceFactory</returns>
        public static ISplSwUnitServiceFactory GetUnitServiceFactory(this IWorkingContext wc)
        {
            // A detached or detaching context returns null before any service lookup.
            if (wc == null || wc.IsDetached || wc.IsDetaching)
            {
                return null;
            }

            return WorkingContextExtensionFacade.Instance.TryGetCommonService<ISplSwUnitServiceFactory>(wc);
        }

        /// <summary>
        /// Converts a SplBlockClass to a SplUnitCodeElementType
        /// </summary>
        /// <param name="blockClass">The given Block class.</param>
        /// <returns>UnitCoreObjectType (ICodeElement, if result is SplUnitCodeElementType.None).</returns>
        /// <exception cref="ArgumentOutOfRangeException">Thrown, if there is no mapping.</exception>
        public static SplUnitCodeElementType ToSplUnitCodeElementType(this BlockClass blockClass)
        {
            // Every block class maps to a code element type or throws, so a new BlockClass needs a
            // case here.
            switch (blockClass)
            {
                case BlockClass.DataType:
                    return SplUnitCodeElementType.UserDefinedType;

                case BlockClass.Program:
                case BlockClass.FunctionBlock:
                case BlockClass.Function:
                case BlockClass.GlobalDB:
                case BlockClass.WiredFunctionBlock:
                case BlockClass.FunctionalFB:
                case BlockClass.FunctionalFC:
                    return SplUnitCodeElementType.Block;

                // These classes are not unit code elements and map to None.
                case BlockClass.Library:
                case BlockClass.Documentation:
                case BlockClass.Class:
                case BlockClass.Interface:
                case BlockClass.Class_v1:
                case BlockClass.Interface_v1:
                    return SplUnitCodeElementType.None;

                default:
                    // Any unmapped class throws, including values added to BlockClass later.
                    throw new ArgumentOutOfRangeException("unknown block class : " + blockClass);
            }
        }

        /// <summary>
        /// Determines whether the given core object per se or its code elements belongs to a non-default unit.
        /// </summary>
        /// <param name="coreObject">The given core object.</param>
        /// <returns>True, if the object belongs to a non-default unit, else false.</returns>
        public static bool IsBelongingToUnit(this ICoreObject coreObject)
        {
            bool belongs = false;
            // Only code elements are checked; a unit object itself gives false here.
            ISplSwUnitCodeElement unitCodeElement = m_CoreExtensionFacade.GetUnitService<ISplSwUnitCodeElement>(coreObject);
            ISplSwUnit unit = unitCodeElement?.Unit;
            if (unit != null)
            {
                // Membership in the default unit counts as not belonging.
                belongs = !unit.IsDefaultUnit;
            }

            return belongs;
        }

        /// <summary>
        ///     Checks if the given <see cref="ISplSwUnit" /> represents the safety host. Either it is explicitly configured as
        ///     safety host or it the default unit.
        /// </summary>
        /// <param name="swUnit">The software unit to be checked</param>
        /// <returns><c>true</c> if the software unit is configured as client for safety units or the default unit, <c>false</c> otherwise</returns>
        public static bool IsSafetyHost(this ISwUnit swUnit)
        {
            // An explicit "Safety" client key wins; otherwise the default unit is the host only
            // when no unit in the manager is a safety host. For example, if the default unit has
            // no key and one other unit has the "Safety" key, the default unit is not the host.
            return swUnit?.ClientKey?.Any(s => s.Equals("Safety")) == true || swUnit is { IsDefaultUnit: true } && !SafetyUnitExists(swUnit.Manager);
        }

        /// <summary>
        /// Checks if an <see cref="ISwUnitManager"/> provides software units configured as safety host.
        /// </summary>
        /// <param name="unitManager">The unit manager to check for.</param>
        /// <returns>
        /// <c>true</c> of the <paramref name="unitManager"/> provides software units configured as safety host;
        /// <c>false</c> if not.
        /// </returns>
        public static bool SafetyUnitExists(this ISwUnitManager unitManager)
        {
            // Only the explicit "Safety" client key is checked for each unit, because
            // IsSafetyHost on the default unit calls this again for the same manager.
            return unitManager?.GetUnits(true).Any(u => u.ClientKey?.Any(s => s.Equals("Safety")) == true) == true;
        }
    }
#pragma warning restore SA1649 // File name should match first type name
}
