/*
 * Runs the opening logo sequence. CreateUI builds a hidden root holding two centred, clickable
 * logos, and callers then step through DisplayTorletixLogo, DisplayDorlaDorLogo and
 * HideDorlaDorLogo, each of which starts alpha tweens with easeInOutQuint easing. A click on a
 * logo only sets a public skip flag, and each flag is cleared when that logo's display step
 * starts; nothing in this class reads the flags. TorletixHideComplete makes the first logo
 * invisible once its fade-out ends.
 */
using UnityEngine;
using System.Collections;
using pumpkin.events;
using pumpkin.text;
using pumpkin.display;
using pumpkin.tweener;

public class SplashScreen : GuiUniSWF
{
	private const string m_splashScreenClipName = "Swf/SplashScreen/SplashScreen.swf:SplashScreen";

			
    /// <summary>
    /// Set by a click on the bfLogo clip and cleared at the start of DisplayDorlaDorLogo.
    /// </summary>
    public bool m_skipBfLogoRequested;
    /// <summary>
    /// Set by a click on the torletixLogo clip and cleared at the start of DisplayTorletixLogo.
    /// </summary>
    public bool m_skipTorletixLogoRequested;
	
	public SplashScreen()
	{
	}
	
	public override UniSWFPageId GetUniSWFPageId()
	{
		return UniSWFPageId.SplashScreen;
	}
	
	public override void Load ()
	{
		CreateUI();
		base.Load();
	}
	
	public override void Unload()
	{
	}
	
	private void CreateUI()
	{
		m_root = new WBMovieClipOptimized(m_splashScreenClipName);
		
		GUIManager.Instance.AddDisplayObject(m_root, 50, false);
        // The root stays hidden until DisplayTorletixLogo shows it. Logos are centred on the stage,
        // so a width of 1280 gives x = 640.
        m_root.visible = false;
        
        MovieClip torletixLogo = m_root.getChildByName("torletixLogo") as MovieClip;
        torletixLogo.visible = true;
        torletixLogo.addEventListener(MouseEvent.CLICK, SkipTorletixLogo);
        torletixLogo.x = GetStage().stageWidth/2;
        torletixLogo.y = GetStage().stageHeight/2;
		
		MovieClip BFlogo = m_root.getChildByName("bfLogo") as MovieClip;
        BFlogo.visible = true;
        BFlogo.addEventListener(MouseEvent.CLICK, SkipBfLogo);
        BFlogo.x = GetStage().stageWidth / 2;
        BFlogo.y = GetStage().stageHeight / 2;
	}
	
	
    protected virtual void SkipTorletixLogo(CEvent mouseEvent)
    {
        m_skipTorletixLogoRequested = true;
    }

    protected virtual void SkipBfLogo(CEvent mouseEvent)
    {
        m_skipBfLogoRequested = true;
    }
	
	public void DisplayTorletixLogo( float fadeTime  )
    {
        m_skipTorletixLogoRequested = false;

        MovieClip torletixLogo = m_root.getChildByName("torletixLogo") as MovieClip;
        torletixLogo.visible = true;
        torletixLogo.alpha = 0.0f;
		
		// Second Logo Alpha = 0
		MovieClip cydanorLogo = m_root.getChildByName("bfLogo") as MovieClip;
        // Both logos start transparent. The second stays so until DisplayDorlaDorLogo fades it in.
        cydanorLogo.visible = true;
        cydanorLogo.alpha = 0.0f;
		
		// black screen fade in
        m_root.visible = true;
        m_root.alpha = 1.0f;
		
		// Only the first logo is tweened here, from alpha 0 to 1 over fadeTime.
		Hashtable args = new Hashtable();
        args.Add("time", fadeTime);
        args.Add("alpha", 1);
        args.Add("transition", "easeInOutQuint");
        GUIManager.AddTween(torletixLogo, args);
    }
	
	/// <summary>
	/// Cross-fades the two logos: the first fades to 0 over hideTime while the second fades from 0
	/// to 1 over fadeTime. Both tweens start in the same call, so they overlap.
	/// </summary>
	public void DisplayDorlaDorLogo( float fadeTime , float hideTime  )
    {
		MovieClip torletixLogo = m_root.getChildByName("torletixLogo") as MovieClip;
		// then the first logo fades out
		Hashtable args = new Hashtable();
        args.Add("time", hideTime);
        args.Add("alpha", 0);
        args.Add("transition", "easeInOutQuint");
        // The completion callback also sets the faded clip invisible, not just transparent.
        GUIManager.AddTween(torletixLogo, args) .OnComplete((TweenerObj.Callback)TorletixHideComplete);
		
		m_skipBfLogoRequested = false;
        MovieClip cydanorLogo = m_root.getChildByName("bfLogo") as MovieClip;
       // Alpha is forced back to 0 so the fade-in always starts from transparent, even if an
       // earlier tween left the logo partly visible.
       cydanorLogo.alpha = 0.0f;
		
		// and the second logo fades in
		args = new Hashtable();
        args.Add("time", fadeTime);
        args.Add("alpha", 1);
        args.Add("transition", "easeInOutQuint");
        GUIManager.AddTween(cydanorLogo, args);
    }
	
	/// <summary>
	/// Runs as the OnComplete callback of the fade-out started in DisplayDorlaDorLogo.
	/// </summary>
	public void TorletixHideComplete()
	{
		MovieClip torletixLogo = m_root.getChildByName("torletixLogo") as MovieClip;
        torletixLogo.visible = false;
	}
	
	// fade out the second logo
	public void HideDorlaDorLogo( float fadeTime )
	{
		// Only fades alpha to 0. Unlike the first logo, this clip and the root stay visible
		// afterwards.
		MovieClip cydanorLogo = m_root.getChildByName("bfLogo") as MovieClip;
        Hashtable args = new Hashtable();
        args.Add("time", fadeTime);
        args.Add("alpha", 0);
        args.Add("transition", "easeInOutQuint");
		
        GUIManager.AddTween(cydanorLogo, args);
	}
}
