/*
 * Runs a stack of UI stages. SetStage queues a full switch, and the next Update launches it at
 * depth 0. PushStage lays a stage over the current one at once and keeps the old one with its
 * input disabled. PopStage closes the top stage and resumes the one beneath it. The current stage
 * starts as an empty stage, so Update has something to drive before the first switch. The Next*Set
 * properties only hold dialog and popup settings for other code to pick up.
 */
using System;
using UnityEngine;
using System.Collections;

using System.Collections.Generic;

public class CGameUIBase
{
    private CUIStage m_CurrentStage                                 = new CUIStageEmpty();
    private CUIStage m_NextStage                                    = null;
    private CUIStage m_BaseStage                                    = null;
    /// <summary>
    /// Holds the stages under the current one, most recent on top; their count sets the depth of
    /// the next pushed stage.
    /// </summary>
    private System.Collections.Stack _BackStages                    = new System.Collections.Stack();

    CDialogSet      m_NextDialogSet                                 = null;
    CNewIDDialogSet     m_NextNewIDDialogSet                        = null;
    CPopUpListSet   m_NextPopUpListSet                              = null;

    public CGameUIBase()
    {
    }

    public System.Collections.Stack BackStages {
        get {return _BackStages;}
    }

    public CUIStage currentstage {
        get { return m_CurrentStage; }
    }
    public CUIStage basestage {
        get { return m_BaseStage; }
    }

    public CDialogSet NextDialogSet {
        get { return m_NextDialogSet;}
        set{ m_NextDialogSet = value;}
    }
    public CPopUpListSet NextPopUpListSet
    {
        get { return m_NextPopUpListSet; }
        set { m_NextPopUpListSet = value; }
    }
    public CNewIDDialogSet  NewIDNextDialogSet {
        get { return m_NextNewIDDialogSet;}
        set{ m_NextNewIDDialogSet = value;}
    }

    public void Update()
    {
        if (m_NextStage != null){
            m_CurrentStage = m_NextStage;
            // The base stage is set only here, so it keeps pointing at the switched-to stage while
            // overlays are pushed and popped.
            m_BaseStage = m_NextStage;
            m_CurrentStage.Launch();
            m_CurrentStage.RestoreStatus();
            m_CurrentStage.SetDepth(0);

            m_NextStage = null;
        }

        if (m_CurrentStage != null){
            m_CurrentStage.Update();
        }
    }

    public void SetStage(CUIStage nextStage){
        // Every stacked overlay is shut down before the current stage, so a switch leaves nothing
        // running; the new stage is not launched until the next Update.
        foreach(object iterator in _BackStages){
            CUIStage BackStage = iterator as CUIStage;
            BackStage.Shutdown();
        }
        _BackStages.Clear();

        if (m_CurrentStage != null){
            m_CurrentStage.Shutdown();
        }
        m_CurrentStage = null;
        m_BaseStage = null;
        m_NextStage = nextStage;
    }

    public void PushStage(CUIStage stage){
        // a switch not launched yet comes first: the pushed stage goes over it
        if (m_CurrentStage == null){
            Update();
        }
        m_CurrentStage.DisableAllInput();

        _BackStages.Push(m_CurrentStage);

        m_CurrentStage = stage;
        m_CurrentStage.Launch();
        m_CurrentStage.RestoreStatus();
        // Depth drops by one per stacked stage: with the base at 0, the first push gets -1 and the
        // second gets -2.
        m_CurrentStage.SetDepth(0 - _BackStages.Count);
    }

    public void PopStage(){
        if(_BackStages.Count == 0){
            string strError = string.Format("_BackStages is empty, CGameUIBase.PopStage is not allowed to call ({0})",
                                            m_CurrentStage.Name);

            Debug.LogWarning(strError);
            return;
        }

        CUIStage ReturnStage = _BackStages.Pop() as CUIStage;

        bool bFadeIn = true;

        if ( m_CurrentStage != null )
        {
            // The stage that is closing decides whether the returning stage fades in, not the
            // returning stage itself.
            bFadeIn = m_CurrentStage.NeedTween;
            
            if (bFadeIn){
                ReturnStage.FadeIn();
            }
            m_CurrentStage.Shutdown();
        }

        m_CurrentStage = ReturnStage;
        // Input that was disabled at push time is re-enabled; the returning stage is not
        // relaunched, only restored.
        m_CurrentStage.EnableAllInput();
        m_CurrentStage.RestoreStatus();
    }
}
