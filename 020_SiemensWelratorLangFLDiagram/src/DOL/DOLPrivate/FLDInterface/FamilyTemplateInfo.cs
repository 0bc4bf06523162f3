using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface
{
	/// <summary>
	/// One template variable of a part family: its kind, where it stands and its name.
	/// </summary>
	internal sealed class FamilyTemplateInfo : IFamilyTemplateInfo
	{
		public FamilyTemplateInfo(TemplateType type, TemplatePos pos, string name)
		{
			Type = type;
			Pos = pos;
			Name = name;
		}

		public TemplateType Type { get; }

		public TemplatePos Pos { get; }

		public string Name { get; }
	}
}
