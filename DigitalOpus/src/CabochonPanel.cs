/*
 * Builds one selectable tile for a battle and tracks press-and-drag gestures on it, so the owning
 * BattleChoicePanel can tell a tap from a drag. A press on the tile image or its lower light clip
 * starts a click and records the time. A move during that press, once the owner reports movement,
 * reverts the image and marks a drag. A release on the tile without a drag passes the tile's
 * position to the owner, and a release anywhere on the stage ends the press. The owner reads this
 * state through the properties.
 */
using System;
using pumpkin.display;
using pumpkin.events;
using pumpkin.text;
using pumpkin.geom;
using pumpkin.tweenUtils;
using UnityEngine;

public class CabochonPanel : WBMovieClipOptimized {
	private BattleChoicePanel	m_battleChoicePanelRef;
	/// <summary>
	/// Index passed back to the owner when the tile is released without a drag.
	/// </summary>
	private int					m_position;
	private string				m_battleNum;
	private bool 				m_active;
	private bool 				m_hasMoved;
	private bool 				m_isClicking;
	private bool 				m_isOutClicking;
	/// <summary>
	/// Real time since startup at the last press, or at the last release that selected the tile.
	/// </summary>
	private float				m_timer;
	/// <summary>
	/// True while the on image is loaded, so HighLight and NormalLight swap the image only when the
	/// state changes.
	/// </summary>
	private bool 				m_imgOn;

	public CabochonPanel(string cabochonPanelClipName, BattleChoicePanel battleChoicePanelRef, int position, string battleNum, bool active, string shortBattleNum) : base(cabochonPanelClipName) {
		this.m_battleChoicePanelRef = battleChoicePanelRef;
		this.m_position = position;
		m_battleNum = battleNum;
		this.m_active = active;
		this.m_isClicking = false;
		this.m_isOutClicking = false;
		this.m_imgOn = false;
		this.m_hasMoved = false;

		MovieClip spacingMovie = getChildByName("spacingBox") as MovieClip;
		spacingMovie.alpha = 0f;

		MovieClip imgCabochon = getChildByName("imgCabochon") as MovieClip;
		imgCabochon.addEventListener(MouseEvent.MOUSE_UP, CabochonMouseUp);
		imgCabochon.addEventListener(MouseEvent.MOUSE_DOWN, CabochonMouseDown);
		imgCabochon.addEventListener(MouseEvent.MOUSE_MOVE, CabochonMouseMove);
		ImgContainer img = new ImgContainer(imgCabochon);
		img.AddImage("WB000/" + m_battleNum + "/", "cabochon");
		
		MovieClip downLight = getChildByName("downLight") as MovieClip;
		downLight.addEventListener(MouseEvent.MOUSE_UP, CabochonMouseUp);
		downLight.addEventListener(MouseEvent.MOUSE_DOWN, CabochonMouseDown);
		downLight.addEventListener(MouseEvent.MOUSE_MOVE, CabochonMouseMove);
		ImgContainer img2 = new ImgContainer(downLight);
		img2.AddImage("WB000/" + m_battleNum + "/", "cabochon_off");

		// Listening on the stage catches releases outside the tile, so the click flag is cleared
		// even when the pointer has left it.
		m_battleChoicePanelRef.GetStage().addEventListener(MouseEvent.MOUSE_UP, MouseUp);
		
		
		
		//BannerNew
		
		MovieClip banner = getChildByName("soonBandeau") as MovieClip;
		banner.getChildByName<MovieClip>("bannerBackground").colorTransform = new UnityEngine.Color( 1.0f, 0.42f, 0f );

		banner.addEventListener(MouseEvent.MOUSE_UP, CabochonMouseUp);
		banner.addEventListener(MouseEvent.MOUSE_DOWN, CabochonMouseDown);
		
		//Get only usefull localstring for current battle
		if(m_active) {
			LocalstringManager.Instance.LoadLocalStringFile("Localization/",
			                                                       m_battleNum + "_GeneralLoca",
			                                                       0, 1);
		}
		
		banner.visible = false;
		
		TextField title = getChildByName("title") as TextField;
		title.text = LocalstringManager.Instance.GetLocalstring("WB000POR" + shortBattleNum + "001").ToUpper();
		TextField date = getChildByName("date") as TextField;
		date.text = LocalstringManager.Instance.GetLocalstring("WB000POR" + shortBattleNum + "002");
	}

	public bool HasMoved {
		get { return m_hasMoved; }
	}

	public bool Clicking {
		get { return m_isClicking; }
	}

	public bool OutClicking {
		get { return m_isOutClicking; }
		set { m_isOutClicking = value; }
	}

	public float Timer {
		get { return m_timer; }
	}

	public bool ImgOn {
		get { return m_imgOn; }
	}
	
	//Unload unitilized references to avoid performance loss
	//Remove listeners
	public override void Unload() {
		MovieClip imgCabochon = getChildByName("imgCabochon") as MovieClip;
		imgCabochon.removeEventListener(MouseEvent.MOUSE_UP, CabochonMouseUp);
		imgCabochon.removeEventListener(MouseEvent.MOUSE_DOWN, CabochonMouseDown);
		imgCabochon.removeEventListener(MouseEvent.MOUSE_MOVE, CabochonMouseMove);

		MovieClip downLight = getChildByName("downLight") as MovieClip;
		downLight.removeEventListener(MouseEvent.MOUSE_UP, CabochonMouseUp);
		downLight.removeEventListener(MouseEvent.MOUSE_DOWN, CabochonMouseDown);
		downLight.removeEventListener(MouseEvent.MOUSE_MOVE, CabochonMouseMove);

		// Removed before the owner reference is cleared, because the stage is reached through it.
		m_battleChoicePanelRef.GetStage().removeEventListener(MouseEvent.MOUSE_UP, MouseUp);

		m_battleChoicePanelRef = null;
		base.Unload();
	}

	private void CabochonMouseUp(CEvent mouseEvent) {
		if(!m_hasMoved) {
			//Unlit icon and show details panel
			m_battleChoicePanelRef.CabochonMouseUp(m_position);
			
			// Marks a finished selection for the owner, which can reset it through the OutClicking
			// setter.
			m_isOutClicking = true;
			m_timer = Time.realtimeSinceStartup;
		}
		
	}
	
	private void CabochonMouseDown(CEvent mouseEvent) {
		m_battleChoicePanelRef.ButtonMouseDown();
		m_isClicking = true;
		m_timer = Time.realtimeSinceStartup;
		m_hasMoved = false;
	}
	
	private void CabochonMouseMove(CEvent mouseEvent) {
		// A move counts as a drag only during a press and only once the owner's didntMove()
		// returns false.
		if(m_isClicking && !m_battleChoicePanelRef.didntMove()) {
			NormalLight();
			m_hasMoved = true;
		}
	}
	
	public void MouseUp(CEvent mouseEvent) {
		NormalLight();
		m_isClicking = false;
	}

	//Change image to on state
	public void HighLight() {
		if(!m_imgOn) {
			MovieClip imgCabochon = getChildByName("imgCabochon") as MovieClip;
			// Each swap wraps the clip in a new ImgContainer and adds the other image to it.
			ImgContainer img = new ImgContainer(imgCabochon);
			img.AddImage("WB000/" + m_battleNum + "/", "cabochon_on");
			m_imgOn = true;
		}
	}

	//Change image to off state
	public void NormalLight() {
		if(m_imgOn) {
			MovieClip imgCabochon = getChildByName("imgCabochon") as MovieClip;
			ImgContainer img = new ImgContainer(imgCabochon);
			img.AddImage("WB000/" + m_battleNum + "/", "cabochon");
			m_imgOn = false;
		}
	}
}
