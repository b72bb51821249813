/*
 * Draws one row of the ranking list. SetInfo fills in the order, the name, the level with an L
 * prefix, the job icon, the stars and the score. It colours the row yellow for the player's own
 * entry and white for everyone else. Show turns all six widgets on or off together.
 */
using UnityEngine;

public class RankRowComponent : MonoBehaviour {
    public UILabel Order;
    public UILabel Name;
    public UILabel Level;
    public UILabel Star;
    public UILabel Score;
    public UISprite JobSprite;

    /// <summary>
    /// Holds sprite names indexed by job, so job must be 0, 1 or 2. Any other value makes SetInfo
    /// throw IndexOutOfRangeException before it sets any colour.
    /// </summary>
    private string[] JobImage = new string[3]
    {
        "W_Top","A_Top","M_Top",
    };

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void Show(bool bEnable)
    {
        NGUITools.SetActive(Order.gameObject, bEnable);
        NGUITools.SetActive(Name.gameObject, bEnable);
        NGUITools.SetActive(Level.gameObject, bEnable);
        NGUITools.SetActive(JobSprite.gameObject, bEnable);
        NGUITools.SetActive(Star.gameObject, bEnable);
        NGUITools.SetActive(Score.gameObject, bEnable);
    }

    public void SetInfo( int order, string name, int level, int job, int star , int score, bool bSelf )
    {
        Order.text = order.ToString();
        Name.text = name;
        // For example, level 12 is shown as L12.
        Level.text = "L" + level.ToString();
        JobSprite.spriteName = JobImage[job];
        Star.text = star.ToString();
        Score.text = score.ToString();

        // Both branches set every text colour, so a reused row never keeps yellow from an earlier
        // self entry. The job sprite is not recoloured.
        if (bSelf)
        {
            Order.color = CGlobal.m_YellowColor;
            Name.color = CGlobal.m_YellowColor;
            Level.color = CGlobal.m_YellowColor;
            Star.color = CGlobal.m_YellowColor;
            Score.color = CGlobal.m_YellowColor;
        }
        else
        {
            Order.color = Color.white;
            Name.color = Color.white;
            Level.color = Color.white;
            Star.color = Color.white;
            Score.color = Color.white;
        }
    }
}
