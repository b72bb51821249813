/*
 * Drives the fight-stage HUD. When the HUD prefab is created, `_HudCreated` wires the buttons to
 * message handlers on the app object or the HUD. It also registers label, sprite and progress-bar
 * callbacks that read live values from `CGameStage.Inst` on each refresh. Each `_Update` moves
 * every overhead health bar to follow its actor through the level camera, advances the Go blink
 * and time count, and hides the boss bar once its fill follower has finished. Movement and
 * line-change calls send input to whichever of two button sets `UpdateControlType` has left
 * active. The tutorial helpers switch box colliders on or off and fade their sprites to match.
 */
using System;
using UnityEngine;

public class CUIStageFight : CUIStage {
  /// <summary>
  /// Pairs one actor with its overhead bar object and keeps the bar drawn above that actor on
  /// screen.
  /// </summary>
  public class HealthBar {
    CPlayer _Actor;
    GameObject _UI; // 頭上のヘルスバー
    public HealthBar(CPlayer actor, GameObject ui) {
      _Actor = actor;
      _UI = ui;
    }
    /// <summary>
    /// Maps the actor's world position into HUD local units, taking the HUD as 320 units tall and
    /// 320 × aspect wide. On a 1280×720 screen graphic_width is about 568.9, so a projected point
    /// (640, 360) becomes local (284.4, 160).
    /// </summary>
    public void Update(Camera cam) {
      float screen_ratio = (float)Screen.width / (float)Screen.height;
      float graphic_width = 320f * screen_ratio;
      float x_offset = 0f;
      float y_offset = 120f;

      // An actor off the first line gets its bar scaled by `CGlobal.Line2ScaleValue` and placed
      // 110 units above it instead of 120.
      if (_Actor.AtFirstLine == false) {
        _UI.transform.localScale = new Vector3(CGlobal.Line2ScaleValue, CGlobal.Line2ScaleValue, 1f);
        y_offset = 110f;
      } else {
        _UI.transform.localScale = new Vector3(1f, 1f, 1f);
      }

      
      // The offsets are added in world units before projection, so their on-screen size depends on
      // the camera.
      Vector3 world_pos = new Vector3(_Actor.Position.x + x_offset, _Actor.Position.y + y_offset , _Actor.Position.z);
      Vector3 screen_pos = cam.WorldToScreenPoint(world_pos);
      float pos_x = screen_pos.x * graphic_width / Screen.width;
      float pos_y = screen_pos.y * 320f / Screen.height;
      // The existing z is kept so the bar's depth in the HUD does not change.
      _UI.transform.localPosition = new Vector3(pos_x, pos_y, _UI.transform.localPosition.z);
    }
  }
  private CPlayer _MainPlayer;
  /// <summary>
  /// One entry per bar made by `_AttachHealthBar`. `_Update` walks the list each frame and `_Leave`
  /// clears it.
  /// </summary>
  private BetterList<HealthBar> _HealthBars = new BetterList<HealthBar>();
  /// <summary>
  /// Set in `_HudCreated` from the level camera. `HealthBar.Update` projects through it.
  /// </summary>
  private Camera _Camera;

  /// <summary>
  /// Both button sets are cached in `_HudCreated`. The plain set is shown for sideways control and
  /// the B set otherwise, and the Press/IsHit methods use the plain button only while it is active.
  /// </summary>
  private GameObject m_MoveLeftBt;
  private GameObject m_MoveRightBt;
  private GameObject m_ChangeLineUpBt;
  private GameObject m_ChangeLineDownBt;
  private GameObject m_MoveLeftBBt;
  private GameObject m_MoveRightBBt;
  private GameObject m_ChangeLineBBt;
  private CBlink m_GoBlink;
  private FightComponents m_Comp;
  private CInvincibleTime m_InvincibleTime;
  private CUITimeCount m_TimeCount;

  /// <summary>
  /// Last ammo count shown. It is seeded with the current ammo in `_HudCreated` so the first
  /// refresh does not pulse the label.
  /// </summary>
  private int m_EnergyCheck;
  /// <summary>
  /// Last collection count shown. It starts at the int default of 0, so the first non-zero count
  /// pulses.
  /// </summary>
  private int m_CollectionCheck;
  private int m_PotionState;
  /// <summary>
  /// Fill follower on the boss health bar. `_Update` hides the bar when its finished flag is set.
  /// </summary>
  public SpriteFillFllow m_SpriteFillFllow;


  public CUIStageFight(CPlayer player) {
    _MainPlayer = player; 
  }

  public CBlink GoBlink
  {
    get {
      return m_GoBlink;
    }
  }

  /// <summary>
  /// Null before `_HudCreated` runs and again after `_Leave`.
  /// </summary>
  public CInvincibleTime InvincibleTime
  {
    get {
      if (m_InvincibleTime != null) {
        return m_InvincibleTime;
      }
      return null;
    }
  }


  public CUITimeCount TimeCount {
    get {
      if (m_TimeCount != null) {
        return m_TimeCount;
      }
      return null;
    }
  }
  /// <summary>
  /// Does nothing while `m_TimeCount` is null.
  /// </summary>
  public void TimeCount_Init() {
    if (m_TimeCount != null) {
      m_TimeCount.Init();
    }
  }
  public FightComponents Comp {
    get {
      return m_Comp;
    }
  }

  /// <summary>
  /// Instantiates the ActorHealthBar prefab under parent and registers it so `_Update` keeps it
  /// over the player. It returns the slider so the caller can bind an HP value to it.
  /// </summary>
  protected UISlider _AttachHealthBar(GameObject parent, CPlayer player) {
    GameObject bar = NGUITools.AddChild(parent, Resources.Load("GameUIComponment/ActorHealthBar") as GameObject);
    bar.transform.localScale = new Vector3(1f, 1f, 0f);
    _HealthBars.Add(new HealthBar(player, bar));
    return bar.GetComponent<UISlider>();
  }
  protected override string _GetPrefabName() {
    return "HUDFight";
  }
  /// <summary>
  /// Only `GetTimeString` calls this, and only in the last minute, so sec is 0..59. `Show` runs
  /// only at exactly 30. At 30 or below the digits are split, e.g. 27 gives `TimeCount_0` = 2 and
  /// `TimeCount_1` = 7, which the boss bonus sprites read as "CrossingName_2" and "CrossingName_7".
  /// Above 30 the countdown is hidden.
  /// </summary>
  public void ShowTimeWarning(int sec) {
	if(sec == 30){
		m_TimeCount.Show();
	} 
	if (sec <= 30) {
		m_TimeCount.TimeCount_0 = sec / 10;
     	m_TimeCount.TimeCount_1 = sec % 10;
    
    } else {
		m_TimeCount.Hide();
    }
  }

  /// <summary>
  /// Truncates the stage time in seconds into minutes and seconds: 95.7 gives "1:35", and 42.3
  /// gives "0:42" and also updates the countdown digits.
  /// </summary>
  private string GetTimeString() {
    float sec = CGameStage.Inst.GameStageInfo.Time;
    int min = (int)sec / 60;
    int displaySec = (int)sec % 60;
    if (min == 0) {
      ShowTimeWarning(displaySec);
    }
    // displaySec comes from % 60, so it is always at most 59. The colour tween therefore runs for
    // the whole last minute and is otherwise stopped with the label reset to white.
    if (min == 0 && displaySec <= 59) {
      TweenColor colorTween = m_Comp.TimeValue.gameObject.GetComponent<TweenColor>();
      if (colorTween.enabled == false) {
        colorTween.enabled = true;
      }
    } else {
      TweenColor colorTween = m_Comp.TimeValue.gameObject.GetComponent<TweenColor>();
      if (colorTween.enabled == true) {
        colorTween.enabled = false;
        m_Comp.TimeValue.color = Color.white;
      }
    }
    // The {1:00} format pads seconds to two digits, so 5 seconds shows as "0:05".
    return string.Format("{0}:{1:00}", min,displaySec);
  }
  /// <summary>
  /// State 0 shows the empty slot and hides the item. Any other value sets the pressed/normal
  /// sprites, resets the button and shows the item, with sprite 04 for state 1 and 05 for all other
  /// states. Assigning the same value again reapplies these visuals, which `ShowAllHUD` relies on.
  /// </summary>
  public int PotionState {
    get { return m_PotionState; }
    set {
      m_PotionState = value;
      if (m_PotionState == 0) {
        SetButtonSprite(m_Comp.PotionSlot.gameObject, "Blood_syrup_01", "Blood_syrup_01");
		NGUITools.SetActive(m_Comp.PotionItem.gameObject ,false);
      } else if (m_PotionState == 1) {
        SetButtonSprite(m_Comp.PotionSlot.gameObject, "Blood_syrup_02", "Blood_syrup_03");
        CGameButton button = m_Comp.PotionSlot.GetComponent<CGameButton>();
        button.Reset();
		NGUITools.SetActive(m_Comp.PotionItem.gameObject ,true);
        m_Comp.PotionItem.spriteName = "Blood_syrup_04";
      } else {
        SetButtonSprite(m_Comp.PotionSlot.gameObject, "Blood_syrup_02", "Blood_syrup_03");
        CGameButton button = m_Comp.PotionSlot.GetComponent<CGameButton>();
        button.Reset();
		NGUITools.SetActive(m_Comp.PotionItem.gameObject ,true);
        m_Comp.PotionItem.spriteName = "Blood_syrup_05";
      }
    }
  }

  /// <summary>
  /// Runs once the HUD prefab exists. Attack handlers go to the app object; pause, black, exit and
  /// potion handlers go to the HUD itself. All label and sprite callbacks read game state lazily on
  /// each refresh.
  /// </summary>
  protected override void _HudCreated(GameObject hud) {
    GameObject controller = CGameApp.App.gameObject;

    // Created before the callbacks below, because the boss bonus sprite lambdas read `m_TimeCount`
    // on every refresh.
    m_InvincibleTime = new CInvincibleTime();
    m_TimeCount = new CUITimeCount();

    if (controller != null) {
      FightComponents comp = hud.GetComponent("FightComponents") as FightComponents;
      if (comp != null) {
        m_Comp = comp;
        comp.Exit.gameObject.SetActiveRecursively(false);
        SetButtonMessage(comp.AttackShort, controller, "OnAttack1BtPress");
        SetButtonMessage(comp.AttackShortEnd, controller, "OnAttack1BtRelease");
        SetButtonMessage(comp.AttackLong, controller, "OnAttack2BtPress");
        SetButtonMessage(comp.AttackLongEnd, controller, "OnAttack2BtRelease");
        // The unique attack sends nothing on press and fires OnSpButtonClick on release.
        SetButtonMessage(comp.AttackUnique, controller, "");
        SetButtonMessage(comp.AttackUniqueEnd, controller, "OnSpButtonClick");
        SetButtonMessage(comp.Pause, hud, "PauseGame");
        SetButtonMessage(comp.Black,hud, "OnBlackPress");
        SetButtonMessage(comp.ExitBtn, hud, "OnExitClick");
        SetButtonMessage(m_Comp.PotionSlot, hud, "OnClickPotionSlot");
        _UpdateAttackBtImage(comp);
        UpdateControlType();
        SetLabel(comp.DiamondValue, () => { return CGameStage.Inst.GameStageInfo.Diamond.ToString(); });
        SetLabel(comp.Money, () => { return CGameStage.Inst.GameStageInfo.Money.ToString(); });
        SetLabel(comp.KillCount, () => { return CGameStage.Inst.GameStageInfo.KillCount.ToString(); });
        m_EnergyCheck = CGameStage.Inst.MainPlayer.FightAttr.AmmoNum;
        SetLabelUpdater(comp.Arrows, UpdateCount);
        // When the count's scale pulse finishes, TweenScale calls ArrowCountReset on gameobject.
        comp.Arrows.gameObject.GetComponent<TweenScale>().callWhenFinished = "ArrowCountReset";
        comp.Arrows.gameObject.GetComponent<TweenScale>().eventReceiver = gameobject;

        // "{0,-4}" left-aligns the maximum in four characters: 30 becomes "/30  ". Next to the
        // right-aligned count from `UpdateCount` this reads "  12/30  ".
        SetLabel(comp.ArrowsMax, () => {
          return string.Format("/{0,-4}", CGameStage.Inst.MainPlayer.FightAttr.MaxAmmoNum.ToString());
        });
        SetLabel(comp.Distance, GetDistance);
        SetSpritePos(comp.NowDistance, GetDistanceBarPos);

        SetLabel(comp.TimeValue, GetTimeString);

        SetLabel(comp.SpAttackValue, () => { return String.Format("{0}/{1}", CGameApp.App.gameinfo.CurrentJobSpAttack.ToString(), CGameApp.App.gameinfo.CurrentJobSpAttackMax.ToString()); });
        // The boss bar starts hidden. `_Update` hides it again once its fill follower reports
        // finished.
        m_SpriteFillFllow = comp.BossHealthBar.GetComponent<SpriteFillFllow>();
        NGUITools.SetActive(comp.BossHealthBar, false);

        // Must be set before the first `_Update`, which passes it to every `HealthBar`.
        _Camera = CGameStage.Inst.GameLevelCamera.tk2dCamera.camera;

        SetProgressbar(_AttachHealthBar(comp.ActorHealthSupplier, _MainPlayer), () => { return CGameStage.Inst.MainPlayer.FightAttr.HPPercent; });

        string spritePrefix = "CrossingName_";
        SetSprite(comp.BossBonusTimeCount_0, () => { return spritePrefix + m_TimeCount.TimeCount_0.ToString(); });
        SetSprite(comp.BossBonusTimeCount_1, () => { return spritePrefix + m_TimeCount.TimeCount_1.ToString(); });
        InvincibleTime.Init();

        // Level 0 takes the tutorial path, as in `GetDistanceBarPos`. There the level number and
        // the collection panel are hidden.
        if (CGameApp.App.gameinfo.CurrentLevel == 0) {
          comp.LevelNum.gameObject.active = false;
          comp.SubLevelNum1.gameObject.active = false;
          comp.SubLevelNum2.gameObject.active = false;
          comp.LevelDash.gameObject.active = false;
          comp.CollectionPanel.enabled = false;
        } else {
          comp.LevelNum.spriteName = "CrossingName_" + CGameStage.Inst.gamelevel.m_LevelID.ToString();
          // A sub level below `CGlobal.m_MaxStageSubLevel` shows one digit sprite and hides the
          // second. Otherwise both sub level sprites stay as the prefab set them.
          if (CGameStage.Inst.gamelevel.m_SubLevelID < CGlobal.m_MaxStageSubLevel) {
            comp.SubLevelNum1.spriteName = "CrossingName_" + CGameStage.Inst.gamelevel.m_SubLevelID.ToString();
            comp.SubLevelNum2.gameObject.active = false;
          }
          if (CGameStage.Inst.QuestSystem.getCollectionQuestData().m_Enable == true) {

            SetLabelUpdater(comp.CollectionItemCount, UpdateCollectionCount);
            comp.CollectionItemCount.gameObject.GetComponent<TweenScale>().callWhenFinished = "CollectionCountReset";
            comp.CollectionItemCount.gameObject.GetComponent<TweenScale>().eventReceiver = gameobject;

            SetLabel(comp.CollectionItemCountMax, () => {
              return string.Format("/{0,-4}", CGameStage.Inst.QuestSystem.getCollectionQuestData().m_ItemNum.ToString());
            });
            // Quest item ids outside ring, necklace and shoes keep the prefab's sprite.
            if (CGameStage.Inst.QuestSystem.getCollectionQuestData().m_ItemID == (int)CQuestSystem.eQuestItemType.ring) {//圖檔不符合規則 先用判斷寫死
              comp.CollectionItemSprite.spriteName = "Item_Ring";
            } else if (CGameStage.Inst.QuestSystem.getCollectionQuestData().m_ItemID == (int)CQuestSystem.eQuestItemType.necklace) {
              comp.CollectionItemSprite.spriteName = "Item_Necklace";
            } else if (CGameStage.Inst.QuestSystem.getCollectionQuestData().m_ItemID == (int)CQuestSystem.eQuestItemType.shoes) {
              comp.CollectionItemSprite.spriteName = "Item_High_heeledshoes";
            }
          } else {
            comp.CollectionPanel.enabled = false;
          }
        }

        m_MoveLeftBt = comp.Back.gameObject;
        m_MoveRightBt = comp.Forward.gameObject;
        m_ChangeLineUpBt = comp.ChangeLineUp.gameObject;
        m_ChangeLineDownBt = comp.ChangeLineDown.gameObject;
        m_MoveLeftBBt = comp.BackB.gameObject;
        m_MoveRightBBt = comp.ForwardB.gameObject;
        m_ChangeLineBBt = comp.ChangeLineB.gameObject;
      }
    }
    // Normal levels show the Go symbol for 5 seconds. The tutorial gives it a near-zero duration.
    if (CGameApp.App.gameinfo.CurrentLevel != 0) {
      ShowGoSymbol(5f);
    } else {
      ShowGoSymbol(0.001f);
    }

  }
  protected override void _Escape() {
  }

  protected override void _Enter() {

  }

  /// <summary>
  /// Called each frame.
  /// </summary>
  protected override void _Update() {
    foreach(HealthBar bar in _HealthBars) {
      bar.Update(_Camera);
    }
    if (m_GoBlink != null) {
      m_GoBlink.Update();
    }
    if (m_TimeCount != null) {
      m_TimeCount.Update();
    }
    // The finished flag is cleared after hiding, so the next time the bar is shown it can finish
    // and hide again.
    if (m_Comp.BossHealthBar.active) {
		if(	m_SpriteFillFllow.finished == true){
			NGUITools.SetActive(m_Comp.BossHealthBar, false);
			m_SpriteFillFllow.finished =false;
		}
    }
  }


  /// <summary>
  /// Clears the bar list and drops the player, invincible-time and time-count references.
  /// Afterwards `TimeCount` and `InvincibleTime` return null.
  /// </summary>
  protected override void _Leave() {
    _HealthBars.Clear();
    _MainPlayer = null;
    m_InvincibleTime = null;
    m_TimeCount = null;
  }

  /// <summary>
  /// Forwards the press to the plain left button while it is active. In every other case, including
  /// when `ShowAllHUD(false)` has hidden both sets, it goes to the B button.
  /// </summary>
  public void PressLeftButton(bool bPress) {
    if(m_MoveLeftBt.active)
    {
      CGameButton btn = m_MoveLeftBt.GetComponent<CGameButton>();
      btn.OnPress(bPress);
    }
    else
    {
      CGameButton btn = m_MoveLeftBBt.GetComponent<CGameButton>();
      btn.OnPress(bPress);
    }
  }

  public void PressRightButton(bool bPress) {
    if(m_MoveRightBt.active)
    {
      CGameButton btn = m_MoveRightBt.GetComponent<CGameButton>();
      btn.OnPress(bPress);
    }
    else
    {
      CGameButton btn = m_MoveRightBBt.GetComponent<CGameButton>();
      btn.OnPress(bPress);
    }    
  }

  public void PressChangeLineButton(bool bPress) {
    if(m_ChangeLineUpBt.active)
    {
      CGameButton btn = m_ChangeLineUpBt.GetComponent<CGameButton>();
      btn.OnPress(bPress);
    }
    else
    {
      CGameButton btn = m_ChangeLineBBt.GetComponent<CGameButton>();
      btn.OnPress(bPress);
    }  
  }

  /// <summary>
  /// The down button has no B counterpart, so it is always pressed directly.
  /// </summary>
  public void PressChangeLineDownButton(bool bPress) {
    CGameButton btn = m_ChangeLineDownBt.GetComponent<CGameButton>();
    btn.OnPress(bPress);
  }

  /// <summary>
  /// Tests the ray only against the collider of the left button in the active set and returns the
  /// hit through hitinfo.
  /// </summary>
  public bool IsHitMoveLeftBt(Ray ray, out RaycastHit hitinfo, float distance) {
    if(m_MoveLeftBt.active)
    {
      return m_MoveLeftBt.collider.Raycast(ray, out hitinfo, distance);
    }
    else
    {
      return m_MoveLeftBBt.collider.Raycast(ray, out hitinfo, distance);
    }
  }

  public bool IsHitMoveRightBt(Ray ray, out RaycastHit hitinfo, float distance) {
    if(m_MoveRightBt.active)
    {
      return m_MoveRightBt.collider.Raycast(ray, out hitinfo, distance);
    }
    else
    {
      return m_MoveRightBBt.collider.Raycast(ray, out hitinfo, distance);
    }
  }

  public bool IsHitChangeLineBt(Ray ray, out RaycastHit hitinfo, float distance) {
    if(m_ChangeLineUpBt.active)
    {
      return m_ChangeLineUpBt.collider.Raycast(ray, out hitinfo, distance);
    }
    else
    {
      return m_ChangeLineBBt.collider.Raycast(ray, out hitinfo, distance);
    }
  }

  /// <summary>
  /// There is no B variant, so the plain down button's collider is always used.
  /// </summary>
  public bool IsHitChangeLineDownBt(Ray ray, out RaycastHit hitinfo, float distance) {
    return m_ChangeLineDownBt.collider.Raycast(ray, out hitinfo, distance);
  }

  private string GetArrowCount() {
    return CGameStage.Inst.MainPlayer.FightAttr.AmmoNum.ToString();
  }
  /// <summary>
  /// Label updater: it writes the label text itself and also returns the count. Ammo at 9 or below
  /// runs the colour tween. Above 9 the tween stops and the text turns white, so dropping from 10
  /// to 9 starts the flashing.
  /// </summary>
  string UpdateCount(UILabel label) {
    int ammo = CGameStage.Inst.MainPlayer.FightAttr.AmmoNum;

    if (ammo > 9) {
      TweenColor colorTween = label.gameObject.GetComponent<TweenColor>();
      if (colorTween.enabled == true) {
        colorTween.enabled = false;
        label.color = Color.white;
      }
    } else {
      TweenColor colorTween = label.gameObject.GetComponent<TweenColor>();
      if (colorTween.enabled == false) {
        colorTween.enabled = true;
      }
    }

    // "{0,4}" right-aligns the count, so 7 becomes "   7".
    label.text = string.Format("{0,4}", ammo.ToString());
    // On any change the pulse restarts only if it is not already playing. `m_EnergyCheck` is
    // updated either way, so changes during a pulse do not queue another.
    if (m_EnergyCheck != ammo) {
      TweenScale scaleTween = label.gameObject.GetComponent<TweenScale>();
      if (scaleTween.enabled == false) {
        scaleTween.Reset();
        scaleTween.enabled = true;
      }

      m_EnergyCheck = ammo;
    }
    return ammo.ToString();
  }
  /// <summary>
  /// Quest item ids are 1-based: id 3 reads `CollectionItemNum[2]`. An id of 0 or one past the
  /// array's length falls back to index 0.
  /// </summary>
  string UpdateCollectionCount(UILabel label) {
    int itemIndex = CGameStage.Inst.QuestSystem.getCollectionQuestData().m_ItemID - 1;
    if (itemIndex < 0 || itemIndex >= CGameStage.Inst.QuestSystem.CollectionItemNum.Length)
      itemIndex = 0;
    int itemCount = CGameStage.Inst.QuestSystem.CollectionItemNum[itemIndex];

    label.text = string.Format("{0,4}", itemCount.ToString());
    // Pulses the label on a count change, following the same rule as `UpdateCount`.
    if (m_CollectionCheck != itemCount) {
      TweenScale scaleTween = label.gameObject.GetComponent<TweenScale>();
      if (scaleTween.enabled == false) {
        scaleTween.Reset();
        scaleTween.enabled = true;
      }

      m_CollectionCheck = itemCount;
    }
    return itemCount.ToString();
  }

  /// <summary>
  /// Returns the x position of the progress marker. The track is the DistanceBar x scale minus 11.
  /// With a scale of 211 the track is 200, so a full remaining distance returns -57 and zero
  /// remaining returns 143. A total distance of 0 leaves the marker at -57.
  /// </summary>
  private float GetDistanceBarPos() {
    float barLength = 0f;
    float CompleteRate = 0f;                    

    barLength = m_Comp.DistanceBar.gameObject.transform.localScale.x - 11;

    if (CGameApp.App.gameinfo.CurrentLevel == 0) {
      if (CGameStage.Inst.TutorialLevel.m_TutorialDistance != 0) {
        CompleteRate = barLength * (1 - CGameStage.Inst.LeftDistance.Value / CGameStage.Inst.TutorialLevel.m_TutorialDistance);
      }
    } else {
      if (CGameStage.Inst.gamelevel.m_Distance != 0) {
        CompleteRate = barLength * (1 - CGameStage.Inst.LeftDistance.Value / CGameStage.Inst.gamelevel.m_Distance);
      }
    }
    return -57 + CompleteRate;
  }

  /// <summary>
  /// Remaining distance is truncated, multiplied by 0.1 and truncated again, then clamped at 0. So
  /// 1234.8 shows "123 m" and -20 shows "0 m".
  /// </summary>
  private string GetDistance() {
    int dis = (int)CGameStage.Inst.LeftDistance.Value;
    dis = (int)(dis * 0.1);
    if (dis < 0) {
      dis = 0;
    }
    return dis.ToString() + " m";
  }
  /// <summary>
  /// Finds the components through `_Hud` and rebinds the boss progress bar on every enable. While
  /// `BossSystem` is null the bar reads 0.
  /// </summary>
  public void EnableBossHPBar(bool bEnable) {
    FightComponents comp = _Hud.GetComponent("FightComponents") as FightComponents;

    NGUITools.SetActive(comp.BossHealth.gameObject, bEnable);

    if (bEnable) {
      SetProgressbar(comp.BossHealth, () => { if (CGameStage.Inst.BossSystem != null) { return CGameStage.Inst.BossSystem.HPPercent; } else { return 0f; } });
    }
  }

  /// <summary>
  /// The blink on GoSymbol is created only on the first call. Later calls only reset its duration.
  /// </summary>
  public void ShowGoSymbol(float sec) {
    if (m_GoBlink == null) {
      FightComponents comp = _Hud.GetComponent<FightComponents>();
      m_GoBlink = new CBlink(comp.GoSymbol);
    }
    m_GoBlink.Duration = sec;
  }

  /// <summary>
  /// Sideways control shows the plain arrows, the line buttons and both circles, and hides the B
  /// set. Every other control type does the reverse. The Press and IsHit methods choose their
  /// target from these active flags.
  /// </summary>
  public void UpdateControlType() {
    FightComponents comp = _Hud.GetComponent<FightComponents>();

    CGameInfo info = CGameApp.App.gameinfo;
    if (info.ControlType == (int)ControlType.Sideways) {
      NGUITools.SetActive(comp.ChangeLineUp.gameObject, true);
      NGUITools.SetActive(comp.ChangeLineDown.gameObject, true);
      NGUITools.SetActive(comp.Forward.gameObject, true);
      NGUITools.SetActive(comp.Back.gameObject, true);
      NGUITools.SetActive(comp.Circle1.gameObject, true);
      NGUITools.SetActive(comp.Circle2.gameObject, true);
      NGUITools.SetActive(comp.ChangeLineB.gameObject, false);
      NGUITools.SetActive(comp.ForwardB.gameObject, false);
      NGUITools.SetActive(comp.BackB.gameObject, false);
    } else {
      NGUITools.SetActive(comp.ChangeLineUp.gameObject, false);
      NGUITools.SetActive(comp.ChangeLineDown.gameObject, false);
      NGUITools.SetActive(comp.Forward.gameObject, false);
      NGUITools.SetActive(comp.Back.gameObject, false);
      NGUITools.SetActive(comp.Circle1.gameObject, false);
      NGUITools.SetActive(comp.Circle2.gameObject, false);
      NGUITools.SetActive(comp.ChangeLineB.gameObject, true);
      NGUITools.SetActive(comp.ForwardB.gameObject, true);
      NGUITools.SetActive(comp.BackB.gameObject, true);
    }
  }

  /// <summary>
  /// A job with `m_ChargeButton` 0 gets the Power sprites on the short attack button. Any other
  /// value gets them on the long one.
  /// </summary>
  private void _UpdateAttackBtImage(FightComponents comp) {
    int jobIdx = (int)CGameApp.App.gameinfo.CurrentJob;
    // 是否為長按快放型
    if (CGlobal.PCJobTable.m_Job[jobIdx].m_ChargeButton == 0) {
      SetButtonSprite(comp.AttackShort.gameObject, "Button_AttackShort_FightPower1", "Button_AttackShort_FightPower2");
      SetButtonSprite(comp.AttackLong.gameObject, "Button_AttackLong_Fight1", "Button_AttackLong_Fight2");
    } else {
      SetButtonSprite(comp.AttackShort.gameObject, "Button_AttackShort_Fight1", "Button_AttackShort_Fight2");
      SetButtonSprite(comp.AttackLong.gameObject, "Button_AttackLong_FightPower1", "Button_AttackLong_FightPower2");
    }
  }

  public void AddMessage(string str) {
    m_Comp.HUDMessage.AddMessage(str);
  }

  public void ClearAllMessage() {
    m_Comp.HUDMessage.ClearAllMessage();
  }

  /// <summary>
  /// During an unfinished tutorial on level 0, the exit button is disabled and its ExitBt collider
  /// is switched off with a faded sprite.
  /// </summary>
  public override void RestoreStatus() {

    CGameApp.App.ShowAD(true, 0);

    if (CGameApp.App.gameinfo.CurrentLevel == 0 && CGameStage.Inst.TutorialLevel != null &&
      CGameStage.Inst.TutorialLevel.m_TutorialState != CTutorialLevel.eTutorialState.finish)
    {
      CGameStage.Inst.uifightstage.Comp.Exit.enabled = false;
      CGameStage.Inst.uifightstage.TutorialDisableInput("ExitBt");
    }
  }

  /// <summary>
  /// On enable, `UpdateControlType` shows the correct control set again and reassigning
  /// `PotionState` restores the potion item. On disable, both control sets, the potion slot and the
  /// potion item are hidden.
  /// </summary>
  public void ShowAllHUD(Boolean enable) {
    NGUITools.SetActive(m_Comp.SpAttackValue.gameObject, enable);
    NGUITools.SetActive(m_Comp.Money.gameObject, enable);
    NGUITools.SetActive(m_Comp.DiamondValue.gameObject, enable);
    NGUITools.SetActive(m_Comp.KillCount.gameObject, enable);
    NGUITools.SetActive(m_Comp.TimeValue.gameObject, enable);
    NGUITools.SetActive(m_Comp.Arrows.gameObject, enable);
    NGUITools.SetActive(m_Comp.ArrowsMax.gameObject, enable);
    NGUITools.SetActive(m_Comp.CollectionPanel.gameObject, enable);
    NGUITools.SetActive(m_Comp.DistanceBarPanel.gameObject, enable);
    NGUITools.SetActive(m_Comp.DiamondSprite.gameObject, enable);
    NGUITools.SetActive(m_Comp.EXPSprite.gameObject, enable);
    NGUITools.SetActive(m_Comp.TimeSprite.gameObject, enable);
    NGUITools.SetActive(m_Comp.KillSprite.gameObject, enable);
    NGUITools.SetActive(m_Comp.EnergySprite.gameObject, enable);
    NGUITools.SetActive(m_Comp.Pause.gameObject, enable);
    NGUITools.SetActive(m_Comp.ExitHint.gameObject, enable);
    NGUITools.SetActive(m_Comp.AttackLong.gameObject, enable);
    NGUITools.SetActive(m_Comp.AttackShort.gameObject, enable);
    NGUITools.SetActive(m_Comp.AttackUnique.gameObject, enable);
    NGUITools.SetActive(m_Comp.PotionSlot.gameObject, enable);
    if (enable == true) {
      UpdateControlType();
      PotionState = m_PotionState;
    } else {
      //對話50..55特規
      NGUITools.SetActive(m_Comp.ChangeLineUp.gameObject, false);
      NGUITools.SetActive(m_Comp.ChangeLineDown.gameObject, false);
      NGUITools.SetActive(m_Comp.Forward.gameObject, false);
      NGUITools.SetActive(m_Comp.Back.gameObject, false);
      NGUITools.SetActive(m_Comp.Circle1.gameObject, false);
      NGUITools.SetActive(m_Comp.Circle2.gameObject, false);
      NGUITools.SetActive(m_Comp.ChangeLineB.gameObject, false);
      NGUITools.SetActive(m_Comp.ForwardB.gameObject, false);
      NGUITools.SetActive(m_Comp.BackB.gameObject, false);
      NGUITools.SetActive(m_Comp.PotionItem.gameObject, enable);//對話後
      NGUITools.SetActive(m_Comp.PotionSlot.gameObject, enable);//對話後
    }
  }

  /// <summary>
  /// Switches on every collider in `m_BoxColliders`. It restores full alpha on their sliced
  /// sprites, except the one named Black, whose colour is left alone. Circle1 and Circle2 are
  /// restored separately after the loop.
  /// </summary>
  public void TutorialEnableAllInput() {
    foreach (BoxCollider bc in m_BoxColliders) {
      bc.enabled = true;
      if (bc.gameObject.name == "Black")
        continue;
      UISlicedSprite uiS = null;
      uiS = bc.gameObject.GetComponent<UISlicedSprite>();
      if (uiS) {
        uiS.color = new Color(uiS.color.r, uiS.color.g, uiS.color.b, 1.0f);
        if (uiS.gameObject.name == "PotionSlot") {
          // The potion item takes the slot's RGB together with the new alpha, not its own colour.
          m_Comp.PotionItem.color = new Color(uiS.color.r, uiS.color.g, uiS.color.b, 1.0f);
        }
      }
    }
    UISprite circle1 = null;
    circle1 = CGameStage.Inst.uifightstage.Comp.Circle1.GetComponent<UISprite>();
    if (circle1) {
      circle1.color = new Color(circle1.color.r, circle1.color.g, circle1.color.b, 1.0f);
    }
    UISprite circle2 = null;
    circle2 = CGameStage.Inst.uifightstage.Comp.Circle2.GetComponent<UISprite>();
    if (circle2) {
      circle2.color = new Color(circle2.color.r, circle2.color.g, circle2.color.b, 1.0f);
    }
  }

  /// <summary>
  /// Mirrors `TutorialEnableAllInput` but disables the colliders and fades the sprites to 0.1
  /// alpha.
  /// </summary>
  public void TutorialDisableAllInput() {
    foreach (BoxCollider bc in m_BoxColliders) {
      bc.enabled = false;
      if (bc.gameObject.name == "Black")
        continue;
      UISlicedSprite uiS = null;
      uiS = bc.gameObject.GetComponent<UISlicedSprite>();
      if (uiS) {
        uiS.color = new Color(uiS.color.r, uiS.color.g, uiS.color.b, 0.1f);
        if (uiS.gameObject.name == "PotionSlot") {
          m_Comp.PotionItem.color = new Color(uiS.color.r, uiS.color.g, uiS.color.b, 0.1f);
        }
      }
    }
    UISprite circle1 = null;
    circle1 = CGameStage.Inst.uifightstage.Comp.Circle1.GetComponent<UISprite>();
    if (circle1) {
      circle1.color = new Color(circle1.color.r, circle1.color.g, circle1.color.b, 0.1f);
    }
    UISprite circle2 = null;
    circle2 = CGameStage.Inst.uifightstage.Comp.Circle2.GetComponent<UISprite>();
    if (circle2) {
      circle2.color = new Color(circle2.color.r, circle2.color.g, circle2.color.b, 0.1f);
    }
  }

  /// <summary>
  /// Only the first collider whose name matches is changed, because of the break below. For Black,
  /// continue skips that break, so later colliders also named Black are enabled too. A name with no
  /// match does nothing.
  /// </summary>
  public void TutorialEnableInput(String obj) {
    foreach (BoxCollider bc in m_BoxColliders) {
      if (bc.gameObject.name == obj) {
        bc.enabled = true;
        if (bc.gameObject.name == "Black")
          continue;
        UISlicedSprite uiS = null;
        uiS = bc.gameObject.GetComponent<UISlicedSprite>();
        if (uiS) {
          uiS.color = new Color(uiS.color.r, uiS.color.g, uiS.color.b, 1.0f);
          if (uiS.gameObject.name == "PotionSlot") {
            m_Comp.PotionItem.color = new Color(uiS.color.r, uiS.color.g, uiS.color.b, 1.0f);
          }
        }
        break;
      }
    }
  }

  /// <summary>
  /// Mirror of `TutorialEnableInput`: it disables the matching collider and fades its sprite, and
  /// the potion item with it, to 0.1 alpha.
  /// </summary>
  public void TutorialDisableInput(String obj) {
    foreach (BoxCollider bc in m_BoxColliders) {
      if (bc.gameObject.name == obj) {
        bc.enabled = false;
        if (bc.gameObject.name == "Black")
          continue;
        UISlicedSprite uiS = null;
        uiS = bc.gameObject.GetComponent<UISlicedSprite>();
        if (uiS) {
          uiS.color = new Color(uiS.color.r, uiS.color.g, uiS.color.b, 0.1f);
          if (uiS.gameObject.name == "PotionSlot") {
            m_Comp.PotionItem.color = new Color(uiS.color.r, uiS.color.g, uiS.color.b, 0.1f);
          }
        }
        break;
      }
    }
  }
}
