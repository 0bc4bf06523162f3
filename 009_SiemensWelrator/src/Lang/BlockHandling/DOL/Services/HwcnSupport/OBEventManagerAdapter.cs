/*
 * Gives one code block access to the OB event manager. It resolves the language service once, at
 * construction, and forwards checks for that block to it.
 */
using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.BlockHandling.DOL.Services.HwcnSupport{internal class OBEventManagerAdapter:IOBEventManagerUtilities{readonly IOBEventManager m_OBEventManager;
/// <summary>
/// The service lookup may yield null. CheckAndAdaptOBInstance guards against that.
/// </summary>
public OBEventManagerAdapter(IPlusCodeBlock codeBlock){this.PlusCodeBlock=codeBlock;this.m_OBEventManager=InternalUtilities.GetLanguageService<IOBEventManager>(codeBlock);}
#region IOBEventManagerUtilities Members
/// <summary>
/// Also used by HwcnIsoInfo to find the block's core object.
/// </summary>
public IPlusCodeBlock PlusCodeBlock{get;}
/// <summary>
/// With no event manager service, no adaptation happens and false is returned.
/// </summary>
public bool CheckAndAdaptOBInstance(bool withinCompile){if(this.m_OBEventManager==null)return false;return this.m_OBEventManager.CheckAndAdaptOBInstance(this.PlusCodeBlock,withinCompile);}
#endregion
}}
