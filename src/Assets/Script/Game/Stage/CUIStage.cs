/*
 * Base for one HUD screen whose lifecycle is Launch, then Update each frame, then Shutdown. Launch
 * runs _Enter, loads the prefab from Resources under HUD/, attaches a black fade overlay, points
 * every UIAnchor at the NGUICamera camera and hands the root to _HudCreated. Update runs the
 * subclass _Update and then every binder queued by the Set* helpers, which copy provider values
 * into NGUI widgets each frame. Launch and Shutdown both clear that queue, the input helpers
 * toggle BoxCollider children, and the fade methods drive a TweenColor on the overlay.
 */
using System;
using UnityEngine;

public abstract class CUIStage
{
	protected delegate void UIUpdateHandler();
	
	protected GameObject _Hud = null;
	protected GameObject m_BlackBoardAnchor = null;
	private GameObject m_Black = null;
	private bool m_bNeedTween = true;

	protected CUIStage()
	{
	}
	
 	protected event UIUpdateHandler _UIUpdate;
	
 	public bool Initialed { get { return this.m_Initialed; } }
	public string Name { get { return this._GetPrefabName(); } }
 	public GameObject gameobject { get { return this._Hud; } }
	public bool NeedTween 
	{
		get { return m_bNeedTween; }
		set { m_bNeedTween = value; }
	}
	
 	public void Update()
 	{
 		this._Update();
		
 		// Update custom property
 		if (this._UIUpdate != null)
 		{
 			this._UIUpdate();
 		}
 	}
	
 	public void Launch()
 	{
 		// Binders queued before Launch are dropped here, so subclasses must register them in
 		// _HudCreated, which runs afterwards.
 		this._UIUpdate = null;
 		
		// _Enter runs before the HUD exists, so it cannot touch any widget.
		this._Enter();

        string prefabName = this._GetPrefabName();

		try
         {
            this._Hud = GameObject.Instantiate(Resources.Load("HUD/" + prefabName)) as GameObject;
            this._Hud.name = prefabName;
            this.m_BlackBoardAnchor = NGUITools.AddChild(this._Hud, Resources.Load("GameUIComponment/Anchor_black") as GameObject);
            this.m_BlackBoardAnchor.name = "Anchor_black";
            // Find with this path works only because the root was just renamed to the bare prefab
            // name.
            this.m_Black = GameObject.Find(prefabName + "/Anchor_black/black");
            if (!NeedTween)
            {
                NGUITools.SetActive(this.m_Black, false);
            }
       }
         catch (Exception e)
         {
             // If loading throws, an object already in the scene under the prefab name is reused,
             // and m_Black may stay null, in which case the fade methods do nothing.
             this._Hud = GameObject.Find(prefabName);
             Debug.LogError(e.Message);
         }
 		// Unity treats a missing or destroyed object as false, so m_Initialed stays false when no
 		// HUD was found.
 		if (this._Hud)
 		{
			GameObject go = GameObject.Find("NGUICamera"); 
			Camera c = go.GetComponent<Camera>();
 			UIAnchor[] ancs = this._Hud.GetComponentsInChildren<UIAnchor>();
 			foreach (UIAnchor anc in ancs)
 			{
 				anc.uiCamera = c;
 			}
			
 			this._HudCreated( this._Hud);
			this.m_BoxColliders = this._Hud.GetComponentsInChildren<BoxCollider>();
			this.m_Initialed = true;
 		}
 	}
	
 	public void Escape()
 	{
 		this._Escape();
 	}
	
 	public void Shutdown()
 	{
 		// _Hud is already null when _Leave runs, so _Leave cannot reach the widgets through it.
 		GameObject.Destroy(this._Hud);
 		this._Hud = null;
		
		this._Leave();
 		this._UIUpdate = null;
 	}
	
 	protected void _PushUpdateQueue(UIUpdateHandler handler)
 	{
 		this._UIUpdate += handler;
 	}
	
	/// <summary>
	/// Each Set* binder captures the widget and provider and reevaluates the provider on every
	/// Update until the queue is cleared.
	/// </summary>
	public void SetLabel(UILabel text, Func<string> provider)
    {
		this._PushUpdateQueue(new UIUpdateHandler(delegate() {
			text.text = provider();
		}));
	}
	
	public void SetLabelUpdater(UILabel text, Func<UILabel, string> provider)
    {
		this._PushUpdateQueue(new UIUpdateHandler(delegate() {
			provider(text);
		}));
	}
	
	public void SetProgressbar(UISlider ui, Func<float> provider)
    {
		this._PushUpdateQueue(new UIUpdateHandler(delegate() {
			ui.sliderValue = provider();
		}));
	}

 	public void SetSprite(UISprite sprite, Func<string> provider)
 	{
 		this._PushUpdateQueue( delegate() {
 			sprite.spriteName = provider();
 		});
 	}
	
 	public void SetSpritePos(UISprite sprite, Func<float> provider)
 	{
 		this._PushUpdateQueue( delegate() {
 			sprite.transform.localPosition = new Vector3(provider(), 0, 0);
 		});
 	}
	
 	public void SetButtonSprite(GameObject button, string normal, string press)
 	{
 		CGameButton bt = button.GetComponent<CGameButton>();
 		bt.NormalSprite = normal;
 		bt.PressSprite = press;
 	}

 	public void SetButtonMessage(UIButtonMessage bm, GameObject go, string functionName)
 	{
 		bm.target = go;
 		bm.functionName = functionName;
 	}

	public void EnableAllInput()
	{
		BoxCollider[] bcs = this._Hud.GetComponentsInChildren<BoxCollider>();
		foreach( BoxCollider bc in bcs )
		{
			bc.enabled = true;
		}
	}

	public void DisableAllInput()
	{
		BoxCollider[] bcs = this._Hud.GetComponentsInChildren<BoxCollider>();
		foreach( BoxCollider bc in bcs )
		{
			bc.enabled = false;
		}
	}

	public void HideInput( string obj )
	{
		// Only active colliders are searched, and only the first object with the matching name is
		// deactivated.
		BoxCollider[] bcs = this._Hud.GetComponentsInChildren<BoxCollider>();
		foreach( BoxCollider bc in bcs )
		{
			if( bc.gameObject.name == obj )
			{
				bc.gameObject.active = false;
				break;
			}
		}
	}

	public void ShowInput( string obj )
	{
		// Passing true includes inactive children, which is what lets objects hidden by HideInput
		// be found again.
		BoxCollider[] bcs = this._Hud.transform.GetComponentsInChildren<BoxCollider>(true);
		foreach( BoxCollider bc in bcs )
		{
			if( bc.gameObject.name == obj )
			{
				bc.gameObject.active = true;
				break;
			}
		}
	}

	public void HideAllInput()
	{
		BoxCollider[] bcs = this._Hud.GetComponentsInChildren<BoxCollider>();
		foreach (BoxCollider bc in bcs)
		{
			bc.gameObject.active = false;
		}
	}

	public void ShowAllInput()
	{
		BoxCollider[] bcs = this._Hud.transform.GetComponentsInChildren<BoxCollider>(true);
		foreach (BoxCollider bc in bcs)
		{
			bc.gameObject.active = true;
		}
	}

	public void SetDepth(int depth)
	{
		if(this._Hud != null)
		{
			UIAnchor[] ancs = this._Hud.GetComponentsInChildren<UIAnchor>();
			foreach (UIAnchor anc in ancs)
			{
				// The offset accumulates: calling SetDepth(2) twice on an anchor starting at 0
				// leaves it at 4.
				anc.depthOffset += depth;
			}
		}
	}

	public void FadeIn()
	{
		if (this.m_Black != null)
		{
			NGUITools.SetActive(this.m_Black, true);
			TweenColor tc = this.m_Black.GetComponent<TweenColor>();
			tc.Reset();
			tc.Play(true);
		}
	}

    public void FadeIn(float second)
    {
        if (this.m_Black != null)
        {
            NGUITools.SetActive(this.m_Black, true);
            TweenColor tc = this.m_Black.GetComponent<TweenColor>();
            // The duration stays set, so a later FadeIn() without a value reuses it, while FadeOut
            // replaces it with 0.5.
            tc.duration = second;
            tc.Reset();
			tc.Play(true);
        }
    }
	
	public void FadeOut()
	{
		if (this.m_Black != null)
		{
			NGUITools.SetActive(this.m_Black, true);
			TweenColor tc = this.m_Black.GetComponent<TweenColor>();
			// Plays the same tween backwards from wherever it currently is, without a reset, over
			// a fixed half second; the overlay stays active afterwards.
			tc.duration = 0.5f;
			tc.Play(false);
		}
	}

	protected abstract void _Escape();
	protected abstract void _Enter();
	protected abstract void _Leave();
	protected abstract void _Update();
	
 	protected bool m_Initialed = false;
	protected abstract string _GetPrefabName();
	protected BoxCollider[] m_BoxColliders;
	protected abstract void _HudCreated(GameObject hud);
	
	public abstract void RestoreStatus();
}
