/*
 * Builds a pop-up list from a list set that the caller assigns, creating one button per item and
 * sending clicks back to the matching item. Each button's message name carries its index. The
 * component holds a reference to this stage, and OnClickItem calls the item at a given index. The
 * grid is then repositioned using the set's coordinates and the list's height.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class CUIStagePopUpList : CUIStage
{
    CPopUpListSet m_PopUpListSet;
    List<CGameButton> m_Item = new List<CGameButton>();

    public CUIStagePopUpList()
    {

    }

    public CPopUpListSet PopUpListSet 
    {
        get { return m_PopUpListSet; }
        set { m_PopUpListSet = value; }
    }

    protected override void _Escape()
    {

    }

    protected override void _Enter()
    {
    }


    protected override void _HudCreated(GameObject hud)
    {
        PopUpListComponent comp = hud.GetComponent<PopUpListComponent>();
        comp.Stage = this;

        SetButtonMessage(comp.Background, hud, "ClickBackground");
        // PopUpListSet must be assigned before the HUD is created, because its items are read
        // here.
        for (int i = 0; i < m_PopUpListSet.m_Item.Count; i++)
        {
            GameObject child = NGUITools.AddChild(comp.m_Grid.gameObject, Resources.Load("GameUIComponment/Button") as GameObject);
            UIButtonMessage butMsg = child.GetComponent<UIButtonMessage>();
                // The index is part of the message name, so the third item sends OnClick2. The
                // button index and the item index must therefore stay aligned.
                SetButtonMessage(butMsg, hud, "OnClick" + i);

            UISprite sprite = child.GetComponent<UISprite>();
            sprite.MakePixelPerfect();

            
            CGameButton but = child.GetComponent<CGameButton>();

           
            // Each button's two sprites are the item name with the suffix 1 or 2. For example, an
            // item named Play uses Play1 and Play2.
            SetButtonSprite(child, m_PopUpListSet.m_Item[i].Name + "1", m_PopUpListSet.m_Item[i].Name + "2");

            m_Item.Add(but);
        }

        comp.m_Grid.repositionNow = true;
        // The total cell height divided by 160 is added to the set's Y. For example, 3 items with
        // a cellHeight of 80 give Y + 1.5.
        float y = m_PopUpListSet.Y + (comp.m_Grid.cellHeight * m_PopUpListSet.m_Item.Count) / 160.0f;

        // Translating by the target minus the current world position places the grid at (X, y)
        // while keeping its z.
        comp.m_Grid.transform.Translate(m_PopUpListSet.X - comp.m_Grid.transform.position.x, y - comp.m_Grid.transform.position.y, 0);
    }

    protected override void _Leave()
    {
    }

    protected override string _GetPrefabName()
    {
        return "HUDPopUpList";
    }



    protected override void _Update()
    {
    }

    public override void RestoreStatus()
    {

    }

    /// <summary>
    /// i must be a valid index into the set's item list, because no range check is made before the
    /// item's OnClick is called.
    /// </summary>
    public void OnClickItem(int i)
    { 
        m_PopUpListSet.m_Item[i].OnClick();   
    }
}
