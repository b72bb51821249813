/*
 * Plays a scripted chapter-one cutscene, driven one frame at a time by Update. The constructor
 * spawns the cast through CStoryObj; Start arms the script, and Update then steps a two-level
 * state machine. m_State picks the scene beat, m_StateCount picks the step within it, and m_Count
 * is the seconds timer that most steps wait on. The final state calls End, which restores input
 * and tears down every actor and sound the script created.
 */
using UnityEngine;

public class CStoryCh1 : CStoryInterface
{
    /// <summary>
    /// Stays false after construction, so Update does nothing until Start is called.
    /// </summary>
    private bool m_Active;
    /// <summary>
    /// Scene beat from 0 to 6; state 6 ends the story.
    /// </summary>
    private int m_State;
    /// <summary>
    /// Step within the current beat; state 4 also uses the 200–204 range for a side sequence before
    /// returning to step 3.
    /// </summary>
    private int m_StateCount;
    /// <summary>
    /// Seconds accumulated from Time.deltaTime. Some steps reset it and others let it keep running,
    /// so later thresholds can be cumulative.
    /// </summary>
    private float m_Count;

    private CStorySound m_StorySound;
    private CStoryObj m_StoryObj;
    private CStoryCam m_StoryCam;

    /// <summary>
    /// Picks which companion actor is spawned in the Box slot; always within eArg.BOX..eArg.DOG.
    /// </summary>
    private int m_Arg;

    private enum eArg
    {
        BOX = 0,
        DOG,
        MAX,
    }

    /// <summary>
    /// Values are passed as per-type indices to CStoryObj, so MONSTER entries follow the order the
    /// monsters are spawned in ActorsInit. Hero = 0 shares a value with Robber but indexes the
    /// PLAYER list.
    /// </summary>
    private enum eActorList
    {
        Robber = 0,
        Stone,
        Box,

        Hero = 0,
    }


    public CStoryCh1( int arg=0 )
    {
        m_StorySound = new CStorySound();
        m_StoryObj = new CStoryObj();
        m_StoryCam = new CStoryCam(CGameStage.Inst.Scene, CGameStage.Inst.GameLevelCamera);

        // Out-of-range choices fall back to BOX; for example, arg 5 or -1 gives BOX, and arg 1
        // gives DOG.
        if( arg < 0 || arg >= (int)eArg.MAX ) {
            m_Arg = (int)eArg.BOX;
        }
        else {
            m_Arg = arg;
        }

        // Actors are spawned here, at construction, so they exist before Start runs the script.
        ActorsInit();
    }

    public bool Active { get { return m_Active; } set { m_Active = value; } }

    private CCharacter GetChar( CStoryObj.eType type, eActorList storyID )
    {
        return m_StoryObj.getObj( type, (int)storyID );
    }

    private string m_Hero1;
    private AudioClip m_Hero1AttackSound;

    private void ActorsInit()
    {
        // Spawn order matters: Robber first, Stone second, then the Box/Dog companion third,
        // matching eActorList.
        m_StoryObj.Spawn( CStoryObj.eType.MONSTER, "51", -100, true, true, 150, true );
        m_StoryObj.Spawn( CStoryObj.eType.MONSTER, "2", 520, true, true, 150, false );
        // Makes the stone non-collidable; it is only shown in state 4 and broken in state 5.
        GetChar( CStoryObj.eType.MONSTER, eActorList.Stone ).Collidable = false;

        // The box starts 45 units ahead of the robber's -100 and the dog 55 ahead. Both are later
        // moved to stay 55 ahead.
        if (m_Arg == (int)eArg.BOX)
        {
            m_StoryObj.Spawn( CStoryObj.eType.MONSTER, "6", -55, true, true, 150, true );
        }
        else if ( m_Arg == (int)eArg.DOG )
        {
            m_StoryObj.Spawn( CStoryObj.eType.MONSTER, "12", -45, true, true, 150, true );
        }

        if (CGameApp.App.gameinfo.CurrentJob == CFight.eJOB.JOB_WARRIOR)
        {
            m_Hero1 = "pc1";
            m_Hero1AttackSound = CGlobal.StoryBGMTable.att_warrior;
        }
        else if (CGameApp.App.gameinfo.CurrentJob == CFight.eJOB.JOB_ARCHER)
        {
            m_Hero1 = "pc2";
            m_Hero1AttackSound = CGlobal.StoryBGMTable.att_archer;
        }
        else if (CGameApp.App.gameinfo.CurrentJob == CFight.eJOB.JOB_MAGE)
        {
            m_Hero1 = "pc3";
            m_Hero1AttackSound = CGlobal.StoryBGMTable.att_mage;
        }
        else
        {
            // Fallback for any other job: the sprite name comes from the job's numeric value plus
            // one, so a value of 3 gives "pc4". The warrior attack sound is reused.
            m_Hero1 = "pc" + ((int)CGameApp.App.gameinfo.CurrentJob + 1).ToString();
            m_Hero1AttackSound = CGlobal.StoryBGMTable.att_warrior;
        }
        // Spawned as index 0 of the PLAYER list, which eActorList.Hero refers to. It is made
        // visible in state 3.
        m_StoryObj.Spawn( CStoryObj.eType.PLAYER, m_Hero1, 300, true, true, 180, false );
    }

    public void Start()
    {
        // Resets both levels of the state machine and the timer, so calling this again replays the
        // script from state 0.
        m_Active = true;
        m_State = 0;
        m_StateCount = 0;
        m_Count = 0;
    }

    /// <summary>
    /// Undoes state 0's input lock and clears any background-click or message UI before releasing
    /// the actors.
    /// </summary>
    public void End()
    {
        m_Active = false;

        m_StoryObj.ClickBackground( false );
        m_StoryObj.StoryMessage( string.Empty, false );

        m_StoryObj.InputButton( true );

        Destroy();
    }

    /// <summary>
    /// Despawns both actor types and stops sounds; End uses it as its final cleanup step.
    /// </summary>
    public void Destroy()
    {
        m_StorySound.StopAllSound();

        m_StoryObj.DeSpawnAll( CStoryObj.eType.MONSTER );
        m_StoryObj.DeSpawnAll( CStoryObj.eType.PLAYER );

        m_StoryObj.DestroyPointArrow();
    }

    private void RestoreCameraPos()
    {        
        // Centres the camera on the main player, clamped so it never scrolls left of 0. For
        // example, with a width of 480, a player at x=300 gives 60, and a player at x=100 gives
        // -140, which clamps to 0.
        float scrWidth = CGameStage.Inst.GameLevelCamera.tk2dCamera.ScaledResolution.x;
        float targetCamX = CGameStage.Inst.MainPlayer.transform.position.x - scrWidth/2;
        if( targetCamX < 0 ) targetCamX = 0;
        m_StoryCam.Teleport( targetCamX );
        
    }
    
    /// <summary>
    /// Every beat change goes through here so the next beat starts at step 0 with a zeroed timer.
    /// </summary>
    void NextState()
    {
        m_State++;
        m_StateCount = 0;
        m_Count = 0;
    }
    
    public void Update()
    {
        if( m_Active )
        {
            if( m_State == 0 )
            {
                // m_Count is zero only on the first frame of the beat, so input is disabled
                // exactly once.
                if( m_Count == 0 )
                {
                    m_StoryObj.InputButton( false );
                }

                m_Count += Time.deltaTime;
                if(m_Count>0.5f)
                {
                    NextState();
                }
            }
            else if( m_State == 1 )
            {
                if( m_StateCount == 0 )
                {
                    // walk to screen 
                    var robber = GetChar( CStoryObj.eType.MONSTER, eActorList.Robber);
                    // The robber walks to 600 while the camera follows it, and the box is sent to
                    // 655 so it stays 55 units ahead.
                    robber.MoveThere(600);
                    robber.PlaySprite( "other01" );

                    m_StoryCam.SetFollowObj(robber, 3.0f);
                    
                    
                    GetChar( CStoryObj.eType.MONSTER, eActorList.Box ).MoveThere( 655 );

                    m_StateCount++;
                }
                else if( m_StateCount == 1 )
                {
                    var robber = GetChar( CStoryObj.eType.MONSTER, eActorList.Robber);
                    // Plays the talk sound once the robber passes x=500, before it reaches its 600
                    // target. Step 2 then waits for the walk to finish.
                    if(robber.transform.position.x>=500)
                    {
                        m_StorySound.PlaySound( CGlobal.StoryBGMTable.talk );
                        m_StateCount++;
                    }
                }
                else if (m_StateCount == 2 && !m_StoryObj.IsMoving(CStoryObj.eType.MONSTER, (int)eActorList.Robber))
                {
                    NextState();
                }
            }
            else if( m_State == 2 )
            {
                // The timer is never reset inside this beat, so thresholds count from the start of
                // the beat: the effect at 0.5s, the turn at 2.5s and the advance at 3.3s.
                m_Count += Time.deltaTime;
                if( m_StateCount == 0 )
                {
                    if(m_Count>=0.5f)
                    {
                        m_StoryObj.PlaySfx( CStoryObj.eType.MONSTER, (int)eActorList.Robber, "e_100", 2, true );
        
                        m_StateCount++;
                    }
                }
                else if( m_StateCount == 1 )
                {
                    if(m_Count>=2.5f)
                    {
                        CCharacter monster = GetChar( CStoryObj.eType.MONSTER, eActorList.Robber );
                        monster.FaceTo( false );
                        
                        m_StateCount++;
                    }                
                }
                else if( m_StateCount == 2 )
                {
                    if(m_Count>3.3f)
                    {
                        NextState();
                    }
               }
            }
            else if( m_State == 3 )
            {
                m_Count += Time.deltaTime;

                if( m_StateCount == 0 )
                {
                    // Pans the camera to 240 over 3 seconds and reveals the hero, who has been
                    // hidden since spawning.
                    m_StoryCam.MoveTo(240f, 3.0f);
                    GetChar( CStoryObj.eType.PLAYER, eActorList.Hero ).show = true;
                    m_StateCount++;
                }
                else if( m_StateCount == 1 )
                {
                    if(m_StoryCam.MoveToFinish)
                    {
                        // The timer ran during the pan, so it is zeroed here to make the next 0.5s
                        // pause start after the pan ends.
                        m_Count=0;
                        m_StateCount++;
                    }
                }
                else if( m_StateCount == 2 )
                {
                    if(m_Count>0.5f)
                    {
                        m_Count=0;
                        m_StateCount++;
                    }
                }
                else if ( m_StateCount==3 )
                {
                    // This extra step only costs one frame before the next beat.
                    NextState();
                }
            }
            else if( m_State == 4 )
            {
                if( m_StateCount == 0 )
                {
                    // Hero charge pose after 0.3s, then the attack pose and the job's attack sound
                    // 1.0s later. The robber's hit reaction follows 0.5s after that.
                    m_Count += Time.deltaTime;
                    if( m_Count > 0.3f )
                    {
                        GetChar( CStoryObj.eType.PLAYER, eActorList.Hero ).PlayEmotionPose( "spattack" );
                        m_StateCount = 1;
                        m_Count = 0;
                    }
                }
                else if( m_StateCount == 1 )
                {
                    m_Count += Time.deltaTime;
                    if( m_Count > 1.0f )
                    {
                        GetChar( CStoryObj.eType.PLAYER, eActorList.Hero ).PlayEmotionPose( "attack1" );
                        m_StorySound.PlaySound(m_Hero1AttackSound);
                
                        m_StateCount++;
                        m_Count = 0;
                    }
                }
                else if( m_StateCount == 2 )
                {
                    m_Count += Time.deltaTime;

                    if( m_Count > 0.5f )
                    {
                        m_StoryObj.ShakeObj( CStoryObj.eType.MONSTER, (int)eActorList.Robber, CStoryShakeObj.eShakeType.Y, 0.6f );

                        GetChar( CStoryObj.eType.MONSTER, eActorList.Robber ).PlaySprite( "hurt" );

                        m_StoryObj.PlaySfx( CStoryObj.eType.MONSTER, (int)eActorList.Robber, "e_104", 1.5f, true );

                        // Jumps to a separate 200-series run of steps for the robber's
                        // counterattack. Step 204 brings it back to step 3.
                        m_StateCount = 200;
                        m_Count = 0;
                    }
                }
                else if( m_StateCount==200 )
                {
                    m_Count +=  Time.deltaTime;
                    if( m_Count > 1.0f )
                    {
                        GetChar( CStoryObj.eType.MONSTER, eActorList.Robber ).PlayEmotionPose( "attack1" );
                        m_StateCount++;
                        m_Count = 0;
                    } 
                }
                else if( m_StateCount == 201 )
                {
                    m_Count += Time.deltaTime;
                    if(m_Count >= 0.4f)
                    {
                        // Places the effect 45 units above the stone's local position.
                        m_StoryObj.PlaySfx( CStoryObj.eType.MONSTER, (int)eActorList.Robber, "e_020",
                            GetChar( CStoryObj.eType.MONSTER, eActorList.Stone ).transform.localPosition.x,
                            GetChar( CStoryObj.eType.MONSTER, eActorList.Stone ).transform.localPosition.y + 45f,
                            2, true);

                        m_StorySound.PlaySound(CGlobal.StoryBGMTable.hurt_mob);

                        m_Count = 0;
                        m_StateCount++;
                    }
                }
                else if( m_StateCount==202 )
                {
                    m_Count += Time.deltaTime;
                    // The timer is not reset when this step completes, so step 203 passes on its
                    // next frame as long as deltaTime is positive.
                    if( m_Count >= 0.2f )
                    {
                        GetChar( CStoryObj.eType.MONSTER, eActorList.Stone ).show = true;
                        m_StateCount++;
                    }
                }
                else if( m_StateCount==203 )
                {
                    m_Count += Time.deltaTime;
                    if( m_Count > 0 )
                    {
                        m_StoryObj.PlaySfx( CStoryObj.eType.PLAYER, 0, "e_100", 1, true );
                        
                        m_StateCount++;
                    }
                }
                else if( m_StateCount==204 )
                {
                    m_Count +=  Time.deltaTime;
                    // m_Count still holds the time carried from step 202, so this wait is about
                    // 1.8s rather than a full 2s after step 203.
                    if( m_Count > 2 )
                    {
                        m_StateCount = 3;
                        m_Count = 0;
                    }
                } 
                else if( m_StateCount == 3 )
                {
                    // The robber and box run to 1000 and 1055, keeping their 55-unit gap. The
                    // script waits for the robber to leave the screen rather than for the move to
                    // finish.
                    m_StoryObj.MoveThere( CStoryObj.eType.MONSTER, (int)eActorList.Robber, 1000 );
                    m_StoryObj.MoveThere( CStoryObj.eType.MONSTER, (int)eActorList.Box, 1055 );

                    GetChar( CStoryObj.eType.MONSTER, eActorList.Robber ).PlaySprite( "other01" );

                    m_StoryObj.PlaySfx( CStoryObj.eType.MONSTER, (int)eActorList.Robber, "e_114", 2, true );

                    m_StorySound.PlaySound(CGlobal.StoryBGMTable.evil_laugh);
                        
                    m_StateCount++;
                    m_Count = 0;
                }
                else if( m_StateCount==4)
                {
                    if(!GetChar( CStoryObj.eType.MONSTER, eActorList.Robber ).IsInsideScreen())
                    {
                        NextState();
                    }                    
                }
            }
            else if( m_State == 5 )
            {
                // Every step below that waits on time resets m_Count, so each delay is measured
                // from the step before it.
                m_Count += Time.deltaTime;

                if( m_StateCount == 0 )
                {
                    if(m_Count > 0.5f )
                    {
                        m_StoryObj.PlaySfx( CStoryObj.eType.PLAYER, 0, "e_103", 2, true );
                        
                        m_StateCount = 1;
                        m_Count = 0;
                    }
                }
                else if( m_StateCount == 1 )
                {
                    if(m_Count > 0.5f )
                    {
                        // The hero walks to 410, and step 2 polls IsMoving until the walk ends.
                        m_StoryObj.MoveThere( CStoryObj.eType.PLAYER, 0, 410 );

                        m_StateCount = 2;
                        m_Count = 0;
                    }
                }
                else if( m_StateCount == 2 )
                {
                    if( !m_StoryObj.IsMoving( CStoryObj.eType.PLAYER, 0 ) )
                    {
                        m_StateCount = 3;
                        m_Count = 0;
                    }
                }
                else if( m_StateCount == 3 )
                {
                    GetChar( CStoryObj.eType.PLAYER, eActorList.Hero ).PlayEmotionPose( "attack1" );

                    m_StateCount = 4;
                    m_Count = 0;
                }
                else if( m_StateCount == 4 )
                {                    
                    if(m_Count>0.16f)
                    {
                        // Spawns the hit effect 80 units right of and 50 units above the hero,
                        // 0.16s into the attack pose. The stone's DEAD animation and break sound
                        // fire on the same frame.
                        GetChar(CStoryObj.eType.PLAYER, eActorList.Hero).PlaySfx(-1, "e_001",
                            GetChar(CStoryObj.eType.PLAYER, eActorList.Hero).transform.position.x + 80f,
                            GetChar(CStoryObj.eType.PLAYER, eActorList.Hero).transform.position.y + 50f,
                            0.3f, true);
                            
                        m_StoryObj.PlayAnimation( CStoryObj.eType.MONSTER, (int)eActorList.Stone, CCharacter.ePoseState.DEAD );
                        m_StorySound.PlaySound(CGlobal.StoryBGMTable.stone_break);   

                        m_StateCount = 5;
                        m_Count = 0;
                    }                    
                }
                else if( m_StateCount == 5 )
                {
                    if(m_Count > 1.0f )
                    {
                        m_StateCount = 6;
                        m_Count = 0;
                    }
                }
                else if( m_StateCount == 6)
                {
                    // The hero exits to 1000, and the beat only advances once the hero is
                    // off-screen.
                    m_StoryObj.MoveThere( CStoryObj.eType.PLAYER, (int)eActorList.Hero, 1000 );
                    m_StateCount = 7;
                    m_Count = 0;
                }
                else if( m_StateCount == 7)
                {
                    if( !GetChar( CStoryObj.eType.PLAYER, eActorList.Hero ).IsInsideScreen() )
                    {
                        NextState();
                    }                    
                }
            }
            else if( m_State == 6 )
            {
                // End clears m_Active, so this beat runs only once.
                End();          
            }

            // The actor and camera helpers are updated after the script logic on every active
            // frame, including the frame on which End runs.
            m_StoryObj.Update();
            m_StoryCam.Update();
        }
    }
}
