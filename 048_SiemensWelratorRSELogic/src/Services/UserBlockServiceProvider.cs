/*
 * Reads the input/output interface of an FB and creates new FBs in the appropriate folder, using
 * block and folder services obtained in Init, which must therefore be called first. Parameter
 * reading finds the FB by number below a parent object, takes the first match and converts each
 * interface member with a known operand type into a SingleUserBlockParameterData. FB creation
 * resolves the target folder through the folder service and creates the block there with
 * ProgrammingLanguage.Awl. The static helpers fetch the block business logic of a core object or
 * map a type name to a TypeClass, throwing RseException instead of returning null.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.DomainServices.FolderService;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Public.BlockHandling;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Rse.Interfaces.Exceptions;
using Siemens.Welrator.Rse.Interfaces.Logic.Services;
using Siemens.Welrator.Rse.Interfaces.StlStructures;
using Siemens.Welrator.RSE.Interfaces;
using System;
using System.Collections.Generic;
using System.Globalization;
using static Siemens.Welrator.Rse.Logic.Services.RSECoreObject;

namespace Siemens.Welrator.Rse.Logic.Services
{
	/// <summary>
	/// Provides services for user blocks.
	/// </summary>
	public class UserBlockServiceProvider : IUserBlockServiceProvider
	{
		private IBlockService m_BlockService;
		private IFolderService m_FolderService;
				
		/// <summary>Init the service.</summary>
		/// <param name="serviceProvider">Provider, to use.</param>
		public void Init(IServiceProvider serviceProvider)
		{
			if (serviceProvider == null)
			{
				throw new ArgumentNullException("serviceProvider");
			}
						
			// Either service is stored as returned; nothing here checks that the provider supplied
			// it.
			this.m_BlockService = (IBlockService)serviceProvider.GetService(typeof(IBlockService));
			this.m_FolderService = (IFolderService)serviceProvider.GetService(typeof(IFolderService));
		}
		
		/// <inheritdoc />
		public List<SingleUserBlockParameterData> GetFBParameterInfoDataInformation(IRSECoreObject parent, int fbNumber)
		{
			if (parent == null)
			{
				throw new ArgumentNullException("parent");
			}

			IRSECoreObject[] objects = (parent == null) ? null : parent.FindBlockByAddress(m_BlockService, RseBlockClassType.FB, fbNumber);
			if ((objects == null) || (objects.Length == 0))
			{
				// An unknown FB number is reported as RseException, not as an empty list.
				throw new RseException(string.Format(CultureInfo.InvariantCulture, "No FB with the number {0} found.", fbNumber));
			}

			// Only the first match is used when several blocks share the number.
			IRSECoreObject iRSECoreObject = objects[0];
			List<SingleUserBlockParameterData> singleUserBlockParameterDataList = new List<SingleUserBlockParameterData>();						
			// A null first match yields an empty list rather than an exception.
			if (iRSECoreObject != null)
			{
				IMemberContainer blockInterfaceSection = iRSECoreObject.GetBlockInterfaceSection(Section.InputOutput);
				if (blockInterfaceSection != null)
				{
					foreach (IMember member in blockInterfaceSection)
					{
						string operandTypeAsString = GetOperandTypeAsString(member);
						// Members whose operand type cannot be expressed as a string are skipped,
						// so the list may hold fewer entries than the section has members.
						if (operandTypeAsString != null)
						{
							SingleUserBlockParameterData singleUserBlockParameterData = new SingleUserBlockParameterData();
							singleUserBlockParameterData.VariableName = member.Name;
							singleUserBlockParameterData.VariableType = operandTypeAsString;
							singleUserBlockParameterData.Comment = member.Comment;
							singleUserBlockParameterDataList.Add(singleUserBlockParameterData);							
						}
					}
				}
			}

			return singleUserBlockParameterDataList;
		}

		/// <inheritdoc />
		public ICodeBlock CreateFB(IRSECoreObject parent, List<SingleUserBlockParameterData> singleUserBlockParameterDatas, string fbName, int fbNumber, NameObjectCollection initialValues)
		{
			if (parent == null)
			{
				throw new ArgumentNullException("parent");
			}
			if (singleUserBlockParameterDatas == null)
			{
				throw new ArgumentNullException("singleUserBlockParameterDatas");
			}
			if (fbName == null)
			{
				throw new ArgumentNullException("fbName");
			}

			// The folder is resolved from the parent through the folder service before creation.
			IRSECoreObject blockCOParent = this.GetParentForBlockCreation(parent);			
			ICodeBlock codeBlockInstance;
			if (blockCOParent != null)
			{
				// The block is created with the given name, number and initial values, always as
				// ProgrammingLanguage.Awl.
				codeBlockInstance = blockCOParent.CreateCodeblock(m_BlockService, fbName, RseBlockClassType.FB, fbNumber, ProgrammingLanguage.Awl, initialValues);
			}
			else
			{
				// No folder for the parent means the FB cannot be created, reported as
				// RseException.
				throw new RseException(string.Format(CultureInfo.InvariantCulture, "Could not create the FB with the name '{0}' and number '{1}'.", fbName, fbNumber));
			}

			return codeBlockInstance;
		}

		public bool IsDBInstanceDBOfFB(IRSECoreObject dbBlock, IRSECoreObject fbBlock)
		{
			if (dbBlock == null)
			{
				throw new ArgumentNullException("dbBlock");
			}
			if (fbBlock == null)
			{
				throw new ArgumentNullException("fbBlock");
			}

			bool isInstanceDB = false;
			
			return isInstanceDB;
		}

		/// <summary>
		/// Exact, case-sensitive match on five names: "INT" gives TypeClass.Int, while "int", any
		/// other text or null throws RseException.
		/// </summary>
		static TypeClass MapStringToOperandType(string argumentType)
		{
			TypeClass typeClass;

			if (argumentType == "BOOL")
				{
				typeClass = TypeClass.Bool;
			}
			else if (argumentType == "BYTE")
			{
				typeClass = TypeClass.Byte;
			}
			else if (argumentType == "DWORD")
			{
				typeClass = TypeClass.DWord;
			}
			else if (argumentType == "INT")
			{
				typeClass = TypeClass.Int;
			}
			else if (argumentType == "WORD")
			{
				typeClass = TypeClass.Word;
			}
			else
			{
				throw new RseException(string.Format(CultureInfo.InvariantCulture, "Could not handle the gicen string '{0}' as a valid operator type.", argumentType));
			}

			return typeClass;
		}

		/// <summary>Gets the ICodeBlock from an IRSECoreObject.</summary>
		/// <param name="blockCoreObject">The block core object.</param>
		/// <returns>The ICodeBlock from the IRSECoreObject. Never returns null.</returns>
		/// <remarks>This method throws an RseException, when the ICodeBlock could not be retrieved.</remarks>
		static ICodeBlock GetCodeBlock(IRSECoreObject blockCoreObject)
		{
			// Both block helpers request the same business logic key and differ only in the final
			// cast; each of the three failure points throws RseException, so the result is never
			// null, and a null blockCoreObject throws NullReferenceException here.
			IBusinessLogicConnector businessLogicConnector = blockCoreObject.IBusinessLogicConnector;
			if (businessLogicConnector == null)
			{
				throw new RseException("Get not the IBusinessLogicConnector instance.");
			}

			IBusinessLogicObject blockInstance = businessLogicConnector.GetBusinessLogic("PlcLanguages.BlockLogic.BlockService");
			if (blockInstance == null)
			{
				throw new RseException("Get not the necessary IBusinessLogicObject instance.");
			}

			ICodeBlock codeBlock = blockInstance as ICodeBlock;
			if (codeBlock == null)
			{
				throw new RseException("Could not get the ICodeBlock for the given CoreObject.");
			}

			return codeBlock;
		}

		/// <summary>Gets the IDataBlock from an IRSECoreObject.</summary>
		/// <param name="blockCoreObject">The block core object.</param>
		/// <returns>The IDataBlock from the IRSECoreObject. Never returns null.</returns>
		/// <remarks>This method throws an RseException, when the IDataBlock could not be retrieved.</remarks>
		static IDataBlock GetDataBlock(IRSECoreObject blockCoreObject)
		{
			IBusinessLogicConnector businessLogicConnector = blockCoreObject.IBusinessLogicConnector;
			if (businessLogicConnector == null)
			{
				throw new RseException("Get not the IBusinessLogicConnector instance.");
			}

			IBusinessLogicObject blockInstance = businessLogicConnector.GetBusinessLogic("PlcLanguages.BlockLogic.BlockService");
			if (blockInstance == null)
			{
				throw new RseException("Get not the necessary IBusinessLogicObject instance.");
			}

			// A block whose business logic is only an ICodeBlock fails this cast and is reported
			// as RseException.
			IDataBlock codeBlock = blockInstance as IDataBlock;
			if (codeBlock == null)
			{
				throw new RseException("Could not get the IDataBlock for the given CoreObject.");
			}

			return codeBlock;
		}
				
		/// <summary>Gets the folder to insert new blocks into.</summary>
		/// <param name="controllerTarget">The controller target.</param>
		/// <returns>The folder to insert new blocks.</returns>
		IRSECoreObject GetParentForBlockCreation(IRSECoreObject controllerTarget)
		{
			if (controllerTarget == null)
			{
				throw new ArgumentNullException("controllerTarget");
			}

			// The folder is decided by the core object together with the folder service stored in
			// Init.
			return controllerTarget.GetAppropriateFolder(m_FolderService);
		}
	}
}
