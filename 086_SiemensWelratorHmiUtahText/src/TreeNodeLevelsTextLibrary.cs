namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// Defines the levelnumbers for treenodes of the textlibrary tab,
	/// and for items dragged from the drawingpalette to screens.
	/// </summary>
    public enum TreeNodeLevelsTextLibrary
	{
		/// <summary>
		/// Levels are spaced by 100 so they can be told apart; LastTreeNodeLevel 999 marks the end.
		/// </summary>
		Languages		= 100,
		Images			= 200,
		Texts			= 300,
		UITexts			= 400,
		SystemMessageTexts 	= 500,
		TextImageLists		= 600,
		Glossaries		= 700,
		LastTreeNodeLevel	= 999
	}
}
