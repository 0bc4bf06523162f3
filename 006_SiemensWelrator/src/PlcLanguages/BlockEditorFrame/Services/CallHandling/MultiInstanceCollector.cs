/*
 * Lists the caller's Static interface members that can serve as multi instances of the called
 * block. The search matches either the callee block's name or, when there is no callee, the
 * required type's name. FindInstances returns the plain members first and then one entry per index
 * of one-dimensional arrays of that type. Both searches re-read the caller's code block, so either
 * one finds nothing when the caller is not a code block, has no Static section or the callee name
 * resolves to empty.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.CallHandling
{
	/// <summary>
	/// Defines which instances are found for multi instance calls.
	/// </summary>
	internal class MultiInstanceCollector : InstanceCollector
	{
		public MultiInstanceCollector(ICoreObject caller, ICoreObject callee, ICoreObject requiredType)
			: base(caller, callee, requiredType)
		{
		}

		public override IEnumerable<ISelectableInstance> FindInstances()
		{
			// Plain members come before array elements in the result, e.g. "m1" then "arr[0]",
			// "arr[1]".
			return FindAllMultiInstances().Concat(FindAllSingleArrayOfMultiInstancesOfFB());
		}

		/// <summary>
		/// If you change the method, you may have to change FindAllInstances()
		/// of <see cref="Siemens.Welrator.PlcLanguages.TypeEditorFrame.Services.LibraryInstanceCollector"/>, too!
		/// </summary>
		/// <returns>the found multi instances</returns>
		private IEnumerable<ISelectableInstance> FindAllSingleArrayOfMultiInstancesOfFB()
		{
			// Each element of a matching array becomes its own entry, indexed over the declared
			// bounds of the first dimension.
			List<ISelectableInstance> singleInstancesOfMultiFB = new List<ISelectableInstance>();
			var unit = IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(Caller) as ICodeBlock;
			if (unit == null)
			{
				return Enumerable.Empty<ISelectableInstance>();
			}
			var input = MemberViewUtils.GetBlockInterfaceSection(unit, Section.Static);
			if (input == null)
			{
				return Enumerable.Empty<ISelectableInstance>();
			}
			if (input.Children == null)
			{
				return Enumerable.Empty<ISelectableInstance>();
			}
			// An empty name would otherwise match members whose type name also comes out empty.
			string calleeName = GetCalleeName();
			if (calleeName == string.Empty)
			{
				return Enumerable.Empty<ISelectableInstance>();
			}
			foreach (IMember parameter in input.Children)
			{
				var td = parameter.TypeData;
				// Typedata may be an array. If so, the flag is set and the firstline of the element type ist determined.
				if (td.IsArray)
				{
					td = td.ElementType;
					// Check for multi dimensional arrays.
					if (td != null && !td.IsArray)
					{
						string tdSimpleName = GetTypeName(td);
						if (calleeName == tdSimpleName)
						{
							// Unlike the non-array search, the element type must also be an FB or
							// instance type, not just carry the same name.
							if (td.IsType(TypeClass.Fb) || td.IsType(TypeClass.Instance))
							{
								IDimension firstDimension = parameter.TypeData.ArrayDimensions.FirstOrDefault();
								// The bounds are inclusive, so Array[1..3] of the callee type
								// named "motors" yields "motors[1]", "motors[2]" and "motors[3]".
								for (long j = firstDimension.LowerBound; j <= firstDimension.UpperBound; j++)
								{
									singleInstancesOfMultiFB.Add(new SelectableSimpleInstance(parameter.Name + "[" + j.ToString() + "]"));
								}
							}
						}
					}
				}
			}
			return singleInstancesOfMultiFB;
		}

		/// <summary>
		/// If you change the method, you may have to change FindAllInstances()
		/// of <see cref="Siemens.Welrator.PlcLanguages.TypeEditorFrame.Services.LibraryInstanceCollector"/>, too!
		/// </summary>
		/// <returns>the found multi instances</returns>
		private IEnumerable<ISelectableInstance> FindAllMultiInstances()
		{
			var unit = IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(Caller) as ICodeBlock;
			if (unit == null)
			{
				return Enumerable.Empty<ISelectableInstance>();
			}
			var input = MemberViewUtils.GetBlockInterfaceSection(unit, Section.Static);
			if (input == null)
			{
				return Enumerable.Empty<ISelectableInstance>();
			}
			if (input.Children == null)
			{
				return Enumerable.Empty<ISelectableInstance>();
			}
			string calleeName = GetCalleeName();
			if (calleeName == string.Empty)
			{
				return Enumerable.Empty<ISelectableInstance>();
			}

			List<ISelectableInstance> multiInstances = new List<ISelectableInstance>();

			foreach (IMember parameter in input.Children)
			{
				ITypeData td = parameter.TypeData;
				string tdSimpleName = GetTypeName(td);
				// Arrays are left to the other search; here only the type name is compared, with
				// no check of the type class.
				if ((!td.IsArray) && (tdSimpleName == calleeName))
				{
					multiInstances.Add(new SelectableSimpleInstance(parameter.Name));
				}
			}

			return multiInstances;
		}

		/// <summary>
		/// The callee takes precedence: when it is set but is not a code block, the result stays
		/// empty and RequiredType is not consulted.
		/// </summary>
		private string GetCalleeName()
		{
			string calleeName = string.Empty;
			if (Callee != null)
			{
				var blockLogic = IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(Callee) as ICodeBlock;
				if (blockLogic != null)
				{
					calleeName = blockLogic.Name;
				}
			}
			else if (RequiredType != null)
			{
				ICoreAttributes attributes = RequiredType.GetAttributeSet<ICoreAttributes>();
				calleeName = attributes.Name;
			}
			return calleeName;
		}

		/// <summary>
		/// Strips the quotes from a quoted display name so it can be compared with the plain block
		/// name; a null type gives an empty name.
		/// </summary>
		private string GetTypeName(ITypeData typedata)
		{
			string name = string.Empty;
			if (typedata != null)
			{
				string displayName = typedata.DisplayName;
				// Only names both starting and ending with a quote are stripped, e.g.
				// "\"A\".\"B\"" splits into "", "A", ".", "B", "" and joins to "A.B".
				if (displayName.Length > 0 && displayName[0] == '\"' && displayName[displayName.Length - 1] == '\"')
				{
					string[] items = displayName.Split('\"');
					foreach (string item in items)
					{
						if (!string.IsNullOrEmpty(item))
						{
							name += item;
						}
					}
				}
				else
				{
					name = displayName;
				}
			}
			return name;
		}
	}
}
