/*
 * A do-nothing stage: every hook is empty and the prefab name is an empty string, so CGameUIBase
 * can hold it as the current stage before any real stage is set.
 */
using UnityEngine;

public class CUIStageEmpty : CUIStage
{

    public CUIStageEmpty()
    {

    }

    override protected void _Escape()
    {
    }

    override protected void _Enter()
    {
    }

    override protected void _Leave()
    {
    }

    override protected void _Update()
    {
    }

    override protected void _HudCreated(GameObject hud)
    {
    }

    protected override string _GetPrefabName()
    {
        return string.Empty;
    }

    public override void RestoreStatus()
    {
    }
};
