/*
 * Positions background layer objects along x from the camera on each Update: FOLLOW snaps one
 * object to the camera's x, while SCROLL moves a pair, m_BoundSize apart, at
 * layerSpeed/playerSpeed of the camera's travel.
 */
using UnityEngine;

public class CScroll
{

	public enum eType
	{
		FOLLOW,// 主角只移動此層
		SCROLL, // 主角移動其他層
	}

	//引擎物件拆開，去除List和Array複雜設定
	private eType m_Type;
	private GameObject m_Obj1;
	private GameObject m_Obj2;
	private float m_LayerSpeed;
	private float m_BoundSize;
	
	public CScroll(GameObject rollObj1, GameObject rollObj2, float layerSpeed, float boundsize)
	{
		m_Type = eType.SCROLL;
		m_Obj1 = rollObj1;
		m_Obj2 = rollObj2;
		m_LayerSpeed = layerSpeed;
		m_BoundSize = boundsize;
	}
	
	public CScroll(GameObject rollObj1)
	{
		m_Type = eType.FOLLOW;
		m_Obj1 = rollObj1;
	}


    public void Update(CGameLevelCamera cam, float playerSpeed)
    {
        if (eType.FOLLOW == m_Type)
        {
			if(m_Obj1 == null)
			{
				return;
			}
            m_Obj1.transform.Translate(cam.transform.position.x - m_Obj1.transform.position.x, 0, 0);
        }
        else if (eType.SCROLL == m_Type)
        {
			if(m_Obj1 == null)
			{
				return;
			}
			if(m_Obj2 == null)
			{
				return;
			}

			// A non-positive difference becomes 1, which keeps the division defined. Example:
			// player 10, layer 5 and m_BoundSize 20 give sections of 40, and camera x 50 gives
			// deltaX = 10*5/10+40 = 45.
			float speedDiff = playerSpeed - m_LayerSpeed;
			if(speedDiff<=0)
			{
				// 若是背景設定移動速度大於主角或背景與主角同速
				speedDiff = 1;
			}

			//決定複合背景的尺寸大小，由主角主畫面及背景移動比設定，

			float boundSize = playerSpeed * m_BoundSize / speedDiff;

			//判斷目前是位於背景的第幾個區間段
			int sectionNum = (int)(cam.transform.position.x / boundSize);
			//該區間段的起始點
			float secitionSrc = sectionNum * boundSize;
			
			//方式1.主角正常比率移動
			float deltaX = (cam.transform.position.x - secitionSrc) * m_LayerSpeed / playerSpeed + secitionSrc;

            // When the player is faster than the layer, the layer falls behind the camera by
            // m_BoundSize over one section, so at each section start Obj1 lands where Obj2 just
            // was.
            m_Obj1.transform.Translate(deltaX - m_Obj1.transform.position.x, 0, 0);
            m_Obj2.transform.Translate((deltaX + m_BoundSize) - m_Obj2.transform.position.x, 0, 0);
		}
    }
}
