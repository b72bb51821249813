/*
 * Describes a pop-up list: an X and Y position, both zero by default, and items that each pair a
 * display name with a parameterless click action.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class CPopUpListSet
{ 
    public class CItem
    {
        private string m_Name;
        private Action m_OnClick;


        
        public string Name{
            get{return m_Name;}
            set{m_Name = value;}
        }
        public Action OnClick{
            get{return m_OnClick;}
            set{m_OnClick = value;}
        }
    }
      

    private float m_X                                           = 0;
    private float m_Y                                           = 0;
    /// <summary>
    /// Public and created empty, so callers add items directly, in the order they are to appear.
    /// </summary>
    public List<CItem> m_Item                                   = new List<CItem>();  
 

    
    public float X{
        get { return m_X;}
        set { m_X = value;}
    }
    public float Y{
        get { return m_Y;}
        set { m_Y = value;}
    }
}
