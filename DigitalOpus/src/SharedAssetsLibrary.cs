/*
 * Builds a hidden display layer from the shared assets library clip and registers it with the GUI
 * manager at depth 99, with true as the third argument, before running the base page load.
 */
using UnityEngine;
using pumpkin.events;
using pumpkin.text;
using pumpkin.display;
using pumpkin.tweener;

public class SharedAssetsLibrary : GuiUniSWF
{
	private const string m_sharedAssetLibraryClipName = "Swf/Shared/SharedAssets_Common.swf:SharedAssetsLibrary";
	
	public SharedAssetsLibrary()
	{
	}
	
	public override UniSWFPageId GetUniSWFPageId()
	{
		return UniSWFPageId.SharedAssetsLibrary;
	}
	
	public override void Load ()
	{
		CreateUI();
		base.Load();
	}
	
	private void CreateUI()
	{
		m_root = new WBMovieClipOptimized(m_sharedAssetLibraryClipName);
		GUIManager.Instance.AddDisplayObject(m_root,99,true);
		m_root.visible = false;
	}
}
