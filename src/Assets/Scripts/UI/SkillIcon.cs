/*
 * Groups the sprites and label of one skill icon so they can be shown, renamed and relabelled as
 * one unit. It is a plain class rather than a MonoBehaviour and has no widgets until Set assigns
 * them. Set must run before any property is used.
 */
using UnityEngine;

public class SkillIcon
{
    public UISprite Background;
    public UISprite Frame;
    public UISprite Sfx;
    public UISprite Icon;
    public UILabel SkillLv;

	public SkillIcon () {
	}

    public void Set( UISprite bg, UISprite frame, UISprite icon, UISprite sfx, UILabel lv)
    {
        Background = bg;
        Frame = frame;
        Sfx = sfx;
        SkillLv = lv;
        Icon = icon;
    }
	
    /// <summary>
    /// Visibility is read from Background alone. The setter toggles Frame and Sfx only when they
    /// are present, while Background, Icon and SkillLv must all be set.
    /// </summary>
    public bool active
    {
        get
        {
            return Background.gameObject.active;
        }
        set
        {
            NGUITools.SetActive(Background.gameObject, value);

            if (Frame != null)
            {
                NGUITools.SetActive(Frame.gameObject, value);
            }

            if (Sfx != null)
            {
                NGUITools.SetActive(Sfx.gameObject, value);
            }
            
            NGUITools.SetActive(Icon.gameObject, value);
            NGUITools.SetActive(SkillLv.gameObject, value);
        }
    }

    public string IconName
    {
        get
        {
            return Icon.spriteName;
        }
        set
        {
            Icon.spriteName = value;
        }
    }

    /// <summary>
    /// Is write-only. A level of 3 is displayed as 3.
    /// </summary>
    public int Lv
    {
        set
        {
            SkillLv.text = value.ToString();
        }
    }
}
