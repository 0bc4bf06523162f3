/*
 * Read-only switches that steer a call update, such as forcing it, deleting or adding actual
 * values, deleting automatically and updating the instance DB.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.FldNetUpdate.CallUpdateConfiguration.Interface
{
	internal interface ICallUpdateConfiguration
	{
		bool Force                                     {get;}
		bool DeleteActualValues                        {get;}
		bool AutoDelete                                {get;}
		bool UpdateInstanceDB                          {get;}
		bool ProcessCallUpdateRequest                  {get;}
		bool AddActualValues                           {get;}
		bool ModifyTemplateValuesDisplayedToTheUser    {get;}     
	}
}
