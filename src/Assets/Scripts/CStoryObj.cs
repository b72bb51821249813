/*
 * Runs the actors, boss, rewards, shake effects and pointer arrow of a scripted story scene. Spawn
 * fills fixed-size monster and player slots in order. The slot index, called storyID, is then
 * passed to the other methods to move, turn, animate, shake or remove that actor. Monster and
 * player shake effects share one array: monsters use indices 0–9 and players use 10–19. The class
 * is not a MonoBehaviour, so its owner must call Update every frame to advance actors, shakes,
 * rewards, the boss and hurt text. Most boss wrappers do nothing until ShowBoss has created the
 * boss system.
 */
using UnityEngine;
public class CStoryObj 
{
#region Field
    /// <summary>
    /// Capacity of each slot array (monsters, players, rewards). It is also the offset where player
    /// entries start in m_ShakeList, so player 3 shakes in index 13.
    /// </summary>
    private int m_ActorNum = 10;
    /// <summary>
    /// Extra shake slots after the 2 * m_ActorNum actor slots, giving a 25-entry m_ShakeList. In
    /// this class, indices 20–24 are touched only by StopShakeAll and Update.
    /// </summary>
    private int m_SceneObjs = 5;
    /// <summary>
    /// Scripted monsters, stored by storyID. Each entry refers to a monster spawned through
    /// m_MonsterSystem, and DeSpawn hands it back there by OID.
    /// </summary>
    private CMonster[] m_MonsterList;
    /// <summary>
    /// Next free monster slot. It only ever increases, so freed slots are not reused and at most
    /// m_ActorNum monster spawns succeed for the life of this object.
    /// </summary>
    private int m_MonsterID;
    private CStoryCharacter[] m_PlayerList;
    /// <summary>
    /// Next free player slot. Like m_MonsterID it never goes down, so the Nth successful player
    /// Spawn always gets storyID N-1.
    /// </summary>
    private int m_PlayerID;
    /// <summary>
    /// Taken from CGameStage.Inst in the constructor. It stays null when the stage has no monster
    /// system.
    /// </summary>
    private CMonsterSystem m_MonsterSystem;
    private CBossSystem m_BossSystem;
    /// <summary>
    /// Shake or animation helpers. A monster's helper is at index storyID and a player's at
    /// m_ActorNum + storyID.
    /// </summary>
    private CStoryShakeObj[] m_ShakeList;
    private CStoryShakeObj m_ShakeObj;
    private CReward[] m_RewardList;
    /// <summary>
    /// Next free reward slot. DestroyReward does not lower it.
    /// </summary>
    private int m_RewardID;
    /// <summary>
    /// Single pointer-arrow instance, created hidden in the constructor and shown, moved and
    /// rotated by ShowPointArrow.
    /// </summary>
    private GameObject m_PointArrowObj;
    /// <summary>
    /// The arrow's "shadow" child, found by name, which ShowPointArrow can switch off.
    /// </summary>
    private GameObject m_ShadowObj;
    private CTextLabel m_HurtText;
#endregion

#region Type
    /// <summary>
    /// Chooses whether a storyID indexes the monster slots or the player slots.
    /// </summary>
    public enum eType
    {
        PLAYER, MONSTER,
    }
    /// <summary>
    /// Arrow direction. ShowPointArrow maps each value to a rotation about the z axis.
    /// </summary>
    public enum eArrowDir
    {
        UP,DOWN,LEFT,RIGHT
    }
#endregion

#region Method
    /// <summary>
    /// Allocates all slot arrays up front: 10 monsters, 10 players, 10 rewards and 10 * 2 + 5 = 25
    /// shake slots. It also creates the hurt-text label and the hidden arrow.
    /// </summary>
    public CStoryObj()
    {
        m_MonsterList = new CMonster[m_ActorNum];
        m_PlayerList = new CStoryCharacter[m_ActorNum];
        m_ShakeList = new CStoryShakeObj[m_ActorNum * 2 + m_SceneObjs];
        m_RewardList = new CReward[m_ActorNum];
        m_HurtText = new CTextLabel();

        m_PlayerID = 0;
        m_MonsterID = 0;
        m_RewardID = 0;

        // Get monster system instance
        if (CGameStage.Inst.MonsterSystem != null)
            m_MonsterSystem = CGameStage.Inst.MonsterSystem;

        // Instantiates the arrow prefab from Resources once. Later calls show and hide this one
        // object instead of creating new ones.
        m_PointArrowObj = Object.Instantiate(Resources.Load("Item/ArrowPoint")) as GameObject;
        if (m_PointArrowObj != null)
            m_ShadowObj = GameObject.Find("ArrowPoint(Clone)/shadow");
        // The arrow stays hidden until ShowPointArrow is called.
        m_PointArrowObj.SetActiveRecursively(false);
    }
    public CTextLabel HurtText { get { return m_HurtText; } }
    /// <summary>
    /// Unity does not call this, because the class does not derive from MonoBehaviour. The body is
    /// empty.
    /// </summary>
    void Start()
    {

    }
    /// <summary>
    /// After this, HurtText returns null and Update stops updating the label. Calling it twice is
    /// harmless because of the null check.
    /// </summary>
    public void DestroyHurtText()
    {
        if (m_HurtText != null)
        {
            m_HurtText.DestroyAll();
            m_HurtText = null;
        }
    }
    public void DestroyAll()
    {
    }
    /// <summary>
    /// Creates the boss system only when none exists, with the given level and 7 as the second Init
    /// argument. A second call with a different level is ignored until DestroyBoss clears the
    /// field.
    /// </summary>
    public void ShowBoss(int level)
    {
        if (m_BossSystem == null)
        {
            m_BossSystem = new CBossSystem();
            if (m_BossSystem != null)
            {
                m_BossSystem.Init(level, 7);
            }
        }
    }
    /// <summary>
    /// Returns null before ShowBoss or after DestroyBoss.
    /// </summary>
    public CBossSystem GetBossSys()
    {
        if (m_BossSystem != null)
        {
            return m_BossSystem;
        }
        return null;
    }
    /// <summary>
    /// Gives 0 when no boss exists, so callers cannot tell that case from a boss standing at x = 0.
    /// </summary>
    public float GetBossPosX()
    {
        if (m_BossSystem != null)
        {
            return m_BossSystem.GetBossX();
        }
        return 0;
    }
    public void SetBossPosX(float x)
    {
        if (m_BossSystem != null)
        {
            m_BossSystem.SetBossX(x);
        }
    }
    public void BossTeleport(float x, float y)
    {
        if (m_BossSystem != null)
        {
            m_BossSystem.Teleport(x, y);
        }
    }
    public void BossTweenTranslateX(float src, float dst, float sec)
    {
        if (m_BossSystem != null)
        {
            m_BossSystem.TweenTranslateX(src, dst, sec);
        }
    }
    public void BossTweenTranslateY(float src, float dst, float sec)
    {
        if (m_BossSystem != null)
        {
            m_BossSystem.TweenTranslateY(src, dst, sec);
        }
    }
    /// <summary>
    /// Starts the first fist at slot order, passing false as the last GoFist1 argument. It then
    /// overwrites that fist's HintTime and StayTime, which default to 0 and 5. order must be a
    /// valid index into Fist1.
    /// </summary>
    public void BossGoFist1(int order, bool faceRight, float x, bool firstLine, float hintTime = 0, float stayTime = 5)
    {
        if (m_BossSystem != null)
        {
            m_BossSystem.GoFist1(order, faceRight, x, firstLine, false);
            m_BossSystem.Fist1[order].HintTime = hintTime;
            m_BossSystem.Fist1[order].StayTime = stayTime;
        }
    }
    public CBossFist1 GetBossFist1(int order)
    {
        if (m_BossSystem != null)
        {
            return m_BossSystem.Fist1[order];
        }
        return null;
    }
    /// <summary>
    /// Same pattern for the second fist type. Only HintTime is set here, and it defaults to 5.
    /// </summary>
    public void BossGoFist2(int order, bool faceLeft, bool firstLine, float hintTime = 5)
    {
        if (m_BossSystem != null)
        {
            m_BossSystem.GoFist2(order, faceLeft, firstLine, false);
            m_BossSystem.Fist2[order].HintTime = hintTime;
        }
    }
    public CBossFist2 GetBossFist2(int order)
    {
        if (m_BossSystem != null)
        {
            return m_BossSystem.Fist2[order];
        }
        return null;
    }
    /// <summary>
    /// True only while the Fist1 entry at order is in its Attack state; Fist2 is not checked.
    /// m_BossSystem is used without a null check, so ShowBoss must have been called first.
    /// </summary>
    public bool isBossGoFistDone(int order)
    {
        if (m_BossSystem.Fist1[order] != null 
            && m_BossSystem.Fist1[order].State == CBossFist1.eState.Attack)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Destroys the boss and clears the field, so a later ShowBoss builds a new one.
    /// </summary>
    public void DestroyBoss()
    {
        if (m_BossSystem != null)
        {
            m_BossSystem.Destroy();
            m_BossSystem = null;
        }
    }
    //Reward
    public void CreateReward(CReward.eReward reward, float x, float y, bool bfirstline)
    {
        if (m_RewardID < m_ActorNum)
        {
            m_RewardList[m_RewardID] = new CReward();
            m_RewardList[m_RewardID].InitSpray(reward, x, y, bfirstline);
            m_RewardID++;
        }
        else
        {
            Debug.LogWarning(string.Format("Spawn(), Reward is full."));
        }
    }
    /// <summary>
    /// Frees one reward slot but does not lower m_RewardID, so the freed slot cannot take a new
    /// reward. Out-of-range IDs log a warning and return.
    /// </summary>
    public void DestroyReward(int storyID)
    {
        if (storyID >= m_ActorNum || storyID < 0)
        {
            Debug.LogWarning(string.Format("DestroyReward(), storyID is out of range."));
            return;
        }

        if (m_RewardList[storyID] != null)
        {
            m_RewardList[storyID].Destroy();
            m_RewardList[storyID] = null;
        }
    }
    public void DestroyRewardAll()
    {
        for (int i = 0; i < m_RewardList.Length; i++)
        {
            if (m_RewardList[i] != null)
            {
                m_RewardList[i].Destroy();
                m_RewardList[i] = null;
            }
        }
    }
    /// <summary>
    /// Returns null for an out-of-range ID or for a slot that is empty or already destroyed.
    /// </summary>
    public CReward GetReward(int storyID)
    {
        if (storyID >= m_ActorNum || storyID < 0)
        {
            Debug.LogWarning(string.Format("GetReward(), storyID is out of range."));
            return null;
        }

        return m_RewardList[storyID];
    }

    //Sfx
    public int PlaySfx(eType type, int storyID, string sfx, float sec, bool bAutoDel)
    {
        if (type == eType.MONSTER)
            return m_MonsterList[storyID].PlaySfx(-1, 
                sfx, 
                m_MonsterList[storyID].transform.position.x + CGlobal.m_EmotionOffsetX, 
                m_MonsterList[storyID].transform.position.y + CGlobal.m_EmotionOffsetY, 
                sec, 
                bAutoDel);
        else if (type == eType.PLAYER)
            return m_PlayerList[storyID].PlaySfx(-1, 
                sfx, 
                m_PlayerList[storyID].transform.position.x + CGlobal.m_EmotionOffsetX, 
                m_PlayerList[storyID].transform.position.y + CGlobal.m_EmotionOffsetY, 
                sec, 
                bAutoDel);

        return -1;
    }
    /// <summary>
    /// Same as the overload above, but the caller supplies the world position. autoDelete defaults
    /// to true.
    /// </summary>
    public int PlaySfx(eType type, int storyID, string sfx, float x, float y, float sec, bool autoDelete = true)
    {
        if (type == eType.MONSTER)
            return m_MonsterList[storyID].PlaySfx(-1, sfx, x, y, sec, autoDelete);
        else if (type == eType.PLAYER)
            return m_PlayerList[storyID].PlaySfx(-1, sfx, x, y, sec, autoDelete);

        return -1;
    }
    /// <summary>
    /// Adds a scripted actor in the next free slot of the chosen type. The caller must track spawn
    /// order to know its storyID: the first monster is 0, the second 1, and so on.
    /// </summary>
    public void Spawn(eType type, string ObjID, float posX, bool firstLine, bool faceRight, float moveSpeed = 150, bool bShow = true)
    {
        if (type == eType.MONSTER)
        {
            int monsterType = 0;
            // A non-numeric ObjID leaves monsterType at 0, since TryParse writes 0 on failure.
            int.TryParse(ObjID, out monsterType);
            if (m_MonsterID < m_ActorNum)
            {
                // When the monster system returns a negative OID, nothing is logged and the slot
                // counter is not advanced.
                int oid = m_MonsterSystem.Spawn(monsterType, posX, firstLine, false);

                if (oid >= 0)
                {
                    CMonster pMonster = m_MonsterSystem.Get(oid);
                    if (pMonster != null)
                    {
                        pMonster.FaceTo(faceRight);
                        // AI and collision are switched off so the monster acts only on script
                        // commands such as MoveThere and PlayAnimation.
                        pMonster.DisableAI = true;
                        pMonster.show = bShow;
                        pMonster.Collidable = false;
                        m_MonsterList[m_MonsterID] = m_MonsterSystem.Get(oid);
                        m_MonsterList[m_MonsterID].Speed = moveSpeed;
                        m_MonsterID++;
                    }
                    else
                    {
                        Debug.LogWarning(string.Format("Spawn(), get null monster data."));
                    }
                }

            }
            else
            {
                Debug.LogWarning(string.Format("Spawn(), monster actor is full."));
            }
        }
        else if (type == eType.PLAYER)
        {
            if (m_PlayerID < m_ActorNum)
            {
                // Players are built here rather than through a system: ObjID is the character
                // identifier given to Init.
                m_PlayerList[m_PlayerID] = new CStoryCharacter();
                m_PlayerList[m_PlayerID].Init(ObjID);
                m_PlayerList[m_PlayerID].SetScene(CGameStage.Inst.Scene);
                // Sets x from posX, keeps y from the local position and negates the current z.
                m_PlayerList[m_PlayerID].transform.position = new Vector3(posX, m_PlayerList[m_PlayerID].transform.localPosition.y, -m_PlayerList[m_PlayerID].transform.position.z);
                m_PlayerList[m_PlayerID].SetLine(firstLine);
                m_PlayerList[m_PlayerID].FaceTo(faceRight);
                // Passes colour vectors (0,0,0) and (1,1,1) with both time arguments at 0.
                m_PlayerList[m_PlayerID].TweenColor(new Vector3(0, 0, 0),new Vector3(1, 1, 1), 0,0);
                m_PlayerList[m_PlayerID].Speed = moveSpeed;
                m_PlayerList[m_PlayerID].show = bShow;
                m_PlayerID++;
            }
            else
            {
                Debug.LogWarning(string.Format("Spawn(), player actor is full."));
            }
        }
    }
    /// <summary>
    /// Monsters go back to the monster system by OID; players have their root GameObject destroyed.
    /// The slot becomes null and the counter is unchanged, so later calls with this storyID that
    /// index the slot directly will hit null.
    /// </summary>
    public void DeSpawn(eType type, int storyID)
    {
        if (storyID >= m_ActorNum || storyID < 0)
        {
            Debug.LogWarning(string.Format("DeSpawn(), storyID is out of range."));
            return;
        }

        if (type == eType.MONSTER)
        {
            if (m_MonsterList[storyID] != null)
            {
                m_MonsterSystem.Despawn(m_MonsterList[storyID].OID);
                m_MonsterList[storyID] = null;
            }
        }
        else if (type == eType.PLAYER)
        {
            if (m_PlayerList[storyID] != null)
            {
                Object.Destroy(m_PlayerList[storyID].RootGameObject);
                m_PlayerList[storyID] = null;
            }
        }
    }
    /// <summary>
    /// Clears every filled slot of one type using the same release rules as DeSpawn. The slot
    /// counter is not reset, so these slots are not filled again.
    /// </summary>
    public void DeSpawnAll(eType type)
    {
        if (type == eType.MONSTER)
        {
            for (int i = 0; i < m_MonsterList.Length; i++)
            {
                if (m_MonsterList[i] != null)
                {
                    m_MonsterSystem.Despawn(m_MonsterList[i].OID);
                    m_MonsterList[i] = null;
                }
            }
        }
        else if (type == eType.PLAYER)
        {
            for (int i = 0; i < m_PlayerList.Length; i++)
            {
                if (m_PlayerList[i] != null)
                {
                    Object.Destroy(m_PlayerList[i].RootGameObject);
                    m_PlayerList[i] = null;
                }
            }
        }
    }
    /// <summary>
    /// Each call builds a new shake helper for the actor's root object and replaces whatever was in
    /// that shake slot. For example, player 2 with XY uses index 12. The old helper is not stopped
    /// first, and Update no longer reaches it.
    /// </summary>
    public void ShakeObj(eType type, int storyID, CStoryShakeObj.eShakeType shakeType, float second = 0.5f)
    {
        if (storyID >= m_ActorNum || storyID < 0)
        {
            Debug.LogWarning(string.Format("ShakeObj(), storyID is out of range."));
            return;
        }

        if (type == eType.MONSTER)
        {
            if (shakeType == CStoryShakeObj.eShakeType.X)
            {
                m_ShakeList[storyID] = new CStoryShakeObj(m_MonsterList[storyID].RootGameObject, CStoryShakeObj.eShakeType.X);
                m_ShakeList[storyID].Shake(second);
            }
            else if (shakeType == CStoryShakeObj.eShakeType.Y)
            {
                m_ShakeList[storyID] = new CStoryShakeObj(m_MonsterList[storyID].RootGameObject, CStoryShakeObj.eShakeType.Y);
                m_ShakeList[storyID].Shake(second);
            }
            else if (shakeType == CStoryShakeObj.eShakeType.XY)
            {
                m_ShakeList[storyID] = new CStoryShakeObj(m_MonsterList[storyID].RootGameObject, CStoryShakeObj.eShakeType.XY);
                m_ShakeList[storyID].Shake(second);
            }
        }
        else if (type == eType.PLAYER)
        {
            if (shakeType == CStoryShakeObj.eShakeType.X)
            {
                m_ShakeList[m_ActorNum + storyID] = new CStoryShakeObj(m_PlayerList[storyID].RootGameObject, CStoryShakeObj.eShakeType.X);
                m_ShakeList[m_ActorNum + storyID].Shake(second);
            }
            else if (shakeType == CStoryShakeObj.eShakeType.Y)
            {
                m_ShakeList[m_ActorNum + storyID] = new CStoryShakeObj(m_PlayerList[storyID].RootGameObject, CStoryShakeObj.eShakeType.Y);
                m_ShakeList[m_ActorNum + storyID].Shake(second);
            }
            else if (shakeType == CStoryShakeObj.eShakeType.XY)
            {
                m_ShakeList[m_ActorNum + storyID] = new CStoryShakeObj(m_PlayerList[storyID].RootGameObject, CStoryShakeObj.eShakeType.XY);
                m_ShakeList[m_ActorNum + storyID].Shake(second);
            }
        }
    }
    /// <summary>
    /// Plays a named animation through a shake helper created with type X. This overwrites the
    /// actor's shake slot, so a shake running there stops being updated.
    /// </summary>
    public void PlayAnim(eType type, int storyID, string anim)
    {
        if (storyID >= m_ActorNum || storyID < 0)
        {
            Debug.LogWarning(string.Format("StopShakeObj(), storyID is out of range."));
            return;
        }

        if (type == eType.MONSTER)
        {
            m_ShakeList[storyID] = new CStoryShakeObj(m_MonsterList[storyID].RootGameObject, CStoryShakeObj.eShakeType.X);
            m_ShakeList[storyID].PlayAnim(anim);
        }
        else if (type == eType.PLAYER)
        {
            m_ShakeList[m_ActorNum + storyID] = new CStoryShakeObj(m_PlayerList[storyID].RootGameObject, CStoryShakeObj.eShakeType.X);
            m_ShakeList[m_ActorNum + storyID].PlayAnim(anim);
        }
    }
    /// <summary>
    /// Stops only the helper stored for this actor. It is a no-op when none was ever created.
    /// </summary>
    public void StopShakeObj(eType type, int storyID)
    {
        if (storyID >= m_ActorNum || storyID < 0)
        {
            Debug.LogWarning(string.Format("StopShakeObj(), storyID is out of range."));
            return;
        }

        if (type == eType.MONSTER)
        {
            if (m_ShakeList[storyID] != null)
                m_ShakeList[storyID].StopShake();
        }
        else if (type == eType.PLAYER)
        {
            if (m_ShakeList[m_ActorNum + storyID] != null)
                m_ShakeList[m_ActorNum + storyID].StopShake();
        }
    }
    /// <summary>
    /// Walks all 25 shake slots, including the five scene slots above 2 * m_ActorNum.
    /// </summary>
    public void StopShakeAll()
    {
        for (int i = 0; i < m_ShakeList.Length; i++)
            if (m_ShakeList[i] != null)
                m_ShakeList[i].StopShake();
    }
    /// <summary>
    /// Activating recursively turns the shadow back on each time, so passing shadow = false is what
    /// keeps it hidden. Rotation is reset before turning about z: DOWN keeps identity, UP turns
    /// 180, LEFT 270 and RIGHT 90. This must not be called after DestroyPointArrow.
    /// </summary>
    public void ShowPointArrow(float x, float y, float z, bool shadow, eArrowDir dir)
    {
        m_PointArrowObj.SetActiveRecursively(true);
        if (!shadow)    m_ShadowObj.active = false;
        m_PointArrowObj.transform.position = new Vector3(x, y, z);
        m_PointArrowObj.transform.localRotation = Quaternion.identity;

        if (dir == eArrowDir.UP)
            m_PointArrowObj.transform.Rotate(Vector3.forward, 180);
        else if (dir == eArrowDir.LEFT)
            m_PointArrowObj.transform.Rotate(Vector3.forward, 270);
        else if (dir == eArrowDir.RIGHT)
            m_PointArrowObj.transform.Rotate(Vector3.forward, 90);
    }
    /// <summary>
    /// Hides the arrow and its children. Like ShowPointArrow, it needs the arrow not to have been
    /// destroyed.
    /// </summary>
    public void HidePointArrow()
    {
        m_PointArrowObj.SetActiveRecursively(false);
    }
    /// <summary>
    /// Destroys the arrow and clears the field. The null check makes repeat calls harmless.
    /// </summary>
    public void DestroyPointArrow()
    {
        if(m_PointArrowObj != null)
        {
            Object.Destroy(m_PointArrowObj.gameObject);
            m_PointArrowObj = null;
        }
    }
    /// <summary>
    /// With enable true, the HUD message fades in showing str; with false it fades out and str is
    /// ignored. Does nothing when there is no stage or fight UI.
    /// </summary>
    public void StoryMessage(string str, bool enable = false)
    {
        if (CGameStage.Inst == null)
            return;
        if (CGameStage.Inst.uifightstage == null)
            return;

        if (enable)
            CGameStage.Inst.uifightstage.Comp.HUDMessage.MessageFadeIn(str);
        else
            CGameStage.Inst.uifightstage.Comp.HUDMessage.MessageFadeOut();
    }
    /// <summary>
    /// Shows or hides the black overlay that IsClickScreen reads clicks from.
    /// </summary>
    public void ClickBackground(bool enable)
    {
        if (CGameStage.Inst == null)
            return;
        if (CGameStage.Inst.uifightstage == null)
            return;

        if (enable)
            CGameStage.Inst.uifightstage.Comp.Black.gameObject.active = true;
        else
            CGameStage.Inst.uifightstage.Comp.Black.gameObject.active = false;
    }
    /// <summary>
    /// Reports the overlay click state from the fight UI, or false when the stage or UI is missing.
    /// </summary>
    public bool IsClickScreen()
    {
        if (CGameStage.Inst == null)
            return false;
        if (CGameStage.Inst.uifightstage == null)
            return false;

        return  CGameStage.Inst.uifightstage.Comp.OnBlackClick();
    }
    /// <summary>
    /// Sets both circle sprites to alpha 1 when enabled and 0.1 when not, keeping their RGB.
    /// Unity's bool conversion makes each branch skip a missing or destroyed sprite.
    /// </summary>
    private void TypeACircle(bool enable)
    {
        if (CGameStage.Inst == null)
            return;
        if (CGameStage.Inst.uifightstage == null)
            return;

        float alpha = 0;
        if (enable)
            alpha = 1.0f;
        else
            alpha = 0.1f;

        UISprite sp1 = null;
        sp1 = CGameStage.Inst.uifightstage.Comp.Circle1.GetComponent<UISprite>();
        if (sp1)
            sp1.color = new Color(sp1.color.r, sp1.color.g, sp1.color.b, alpha);

        UISprite sp2 = null;
        sp2 = CGameStage.Inst.uifightstage.Comp.Circle2.GetComponent<UISprite>();
        if (sp2)
            sp2.color = new Color(sp2.color.r, sp2.color.g, sp2.color.b, alpha);
    }
    /// <summary>
    /// Shows or hides the whole fight HUD. The default is to show it.
    /// </summary>
    public void InputButton(bool enable = true)
    {
        if (CGameStage.Inst == null)
            return;
        if (CGameStage.Inst.uifightstage == null)
            return;

        CGameStage.Inst.uifightstage.ShowAllHUD(enable);
    }
    /// <summary>
    /// Switches the actor's pose, passing true as the second ChangeState argument. Like the methods
    /// below, it checks the range but not whether the slot is filled.
    /// </summary>
    public void PlayAnimation(eType type, int storyID, CCharacter.ePoseState pose)
    {
        if (storyID >= m_ActorNum || storyID < 0)
        {
            Debug.LogWarning(string.Format("PlayAnimation(), storyID is out of range."));
            return;
        }

        if (type == eType.MONSTER)
        {
            m_MonsterList[storyID].ChangeState(pose, true);
        }
        else if (type == eType.PLAYER)
        {
            m_PlayerList[storyID].ChangeState(pose, true);
        }
    }
    /// <summary>
    /// Turns the actor; bRight true faces right.
    /// </summary>
    public void FaceTo(eType type, int storyID, bool bRight)
    {
        if (storyID >= m_ActorNum || storyID < 0)
        {
            Debug.LogWarning(string.Format("FaceTo(), storyID is out of range."));
            return;
        }

        if (type == eType.MONSTER)
        {
            m_MonsterList[storyID].FaceTo(bRight);
        }
        else if (type == eType.PLAYER)
        {
            m_PlayerList[storyID].FaceTo(bRight);
        }
    }
    /// <summary>
    /// Starts the actor walking toward world x. IsMoving can be polled until the walk ends.
    /// </summary>
    public void MoveThere(eType type, int storyID, float x)
    {
        if (storyID >= m_ActorNum || storyID < 0)
        {
            Debug.LogWarning(string.Format("MoveThere(), storyID is out of range."));
            return;
        }

        if (type == eType.MONSTER)
        {
            m_MonsterList[storyID].MoveThere(x);
        }
        else if (type == eType.PLAYER)
        {
            m_PlayerList[storyID].MoveThere(x);
        }
    }
    /// <summary>
    /// Returns false for an out-of-range ID. Otherwise it returns the actor's Moving flag.
    /// </summary>
    public bool IsMoving(eType type, int storyID)
    {
        if (storyID >= m_ActorNum || storyID < 0)
        {
            Debug.LogWarning(string.Format("IsMoving(), storyID is out of range."));
            return false;
        }

        if (type == eType.MONSTER)
        {
            return m_MonsterList[storyID].Moving;
        }
        else if (type == eType.PLAYER)
        {
            return m_PlayerList[storyID].Moving;
        }
        return false;
    }
    /// <summary>
    /// Halts movement; waitPose is passed to the actor's StopMove.
    /// </summary>
    public void StopMove(eType type, int storyID, bool waitPose)
    {
        if (storyID >= m_ActorNum || storyID < 0)
        {
            Debug.LogWarning(string.Format("StopMove(), storyID is out of range."));
            return;
        }

        if (type == eType.MONSTER)
        {
            m_MonsterList[storyID].StopMove(waitPose);
        }
        else if (type == eType.PLAYER)
        {
            m_PlayerList[storyID].StopMove(waitPose);
        }
    }
    /// <summary>
    /// Switches the actor to its other line.
    /// </summary>
    public void ChangeLine(eType type, int storyID)
    {
        if (storyID >= m_ActorNum || storyID < 0)
        {
            Debug.LogWarning(string.Format("ChangeLine(), storyID is out of range."));
            return;
        }

        if (type == eType.MONSTER)
        {
            m_MonsterList[storyID].ChangeLine();
        }
        else if (type == eType.PLAYER)
        {
            m_PlayerList[storyID].ChangeLine();
        }
    }
    /// <summary>
    /// Returns the actor as the shared CCharacter base. It is null when the slot is empty or the ID
    /// is out of range.
    /// </summary>
    public CCharacter getObj(eType type, int storyID)
    {
        if (storyID >= m_ActorNum || storyID < 0)
        {
            Debug.LogWarning(string.Format("getObj(), storyID is out of range."));
            return null;
        }

        if (type == eType.MONSTER)
        {
            return m_MonsterList[storyID];
        }
        else if (type == eType.PLAYER)
        {
            return m_PlayerList[storyID];
        }
        return null;
    }
    /// <summary>
    /// Same as getObj for players, but typed as CStoryCharacter.
    /// </summary>
    public CStoryCharacter GetHeroObj(int storyID)
    {
        if (storyID >= m_ActorNum || storyID < 0)
        {
            Debug.LogWarning(string.Format("GetHeroObj(), storyID is out of range."));
            return null;
        }

        return m_PlayerList[storyID];
    }
    /// <summary>
    /// Must be called every frame by the owner. Each pass updates, in order: monsters, players, all
    /// 25 shake slots, rewards, the boss if present, then the hurt text. Null slots are skipped.
    /// </summary>
    public void Update()
    {
        // Loop Monster list
        for (int i = 0; i < m_MonsterList.Length; i++)
        {
            if (m_MonsterList[i] != null)
                m_MonsterList[i].Update();
        }

        // Loop Player list
        for (int i = 0; i < m_PlayerList.Length; i++)
        {
            if (m_PlayerList[i] != null)
                m_PlayerList[i].Update();
        }

        // Loop Shake list
        for (int i = 0; i < m_ShakeList.Length; i++)
        {
            if (m_ShakeList[i] != null)
                m_ShakeList[i].Update();
        }

        // Loop reward list
        for (int i = 0; i < m_RewardList.Length; i++)
        {
            if (m_RewardList[i] != null)
                m_RewardList[i].Update();
        }

        // Update boss
        if (m_BossSystem != null)
        {
            m_BossSystem.Update();
        }            

        // Update hurt text
        if (m_HurtText != null)
            m_HurtText.Update();
    }
#endregion
}
