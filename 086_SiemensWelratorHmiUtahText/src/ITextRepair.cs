/*
 * Repairs a text: by culture mapping, by repairing its text type and by removing null characters.
 */
using Siemens.Welrator.Hmi.Utah.Common.Services;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	public interface ITextRepair
	{
		void Repair(ICultureMappingService cultureMappingService);

		bool RepairTextType();
		bool RemoveNullCharacters();
		string TextType { get; }
	}
}
