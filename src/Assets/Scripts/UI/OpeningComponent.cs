/*
 * Holds the opening screen's fields and a press counter on the black overlay. OnBlackPress counts
 * presses, and OnBlackClick returns true once for any batch of one or more presses and clears the
 * count.
 */
using UnityEngine;

public class OpeningComponent : MonoBehaviour {

    public UIButtonMessage Black;
    private int m_BlackClickCount;
    public CHUDMessage HUDMessage;
    public UILabel SkipMsg;
    public Animation GameLogoAnim;


	// Use this for initialization
	void Start () {
	    
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnBlackPress()
    {
        m_BlackClickCount++;
    }

    public bool OnBlackClick()
    {
        if (m_BlackClickCount >= 1)
        {
            m_BlackClickCount = 0;
            return true;
        }
        else
            return false;
    }
}
