/*
 * Jitters a GameObject's localPosition around where it stood when Shake was called. The strength
 * starts at 5 and fades to 0 over the requested seconds. Init must supply the object first, and
 * Update must run every frame for the shake to move and end. StopShake puts the object back at
 * once.
 */
using UnityEngine;

/// <summary>
/// 作為專案做螢幕抖動的物件,UnityManual有How to make in unity教學振動。
/// 抖動特效修改於 2012.4.23
/// </summary>
public class CShake {
		
	private GameObject m_shakeObj;
	
	//原畫面位置
	private Vector3 m_originPosition = new Vector3();
	
	//震動強度
	private float m_intensity = 5;
	
	//震動強度減少程度
	private float m_decrement = 10;
	
	//震動強度
	private float m_shake_intensity = 0;
	
	//震動間隔
	private float m_shakeRate = 0;
	
	private float m_shakeRateCount = 1;
		
	public void Init(GameObject obj)
	{
		m_shakeObj = obj;		
	}
		
	public void Update()
	{
		//振動狀態開始判斷
		if(m_shake_intensity > 0)
		{	
			// At timeScale 0.25 the interval is 4, so a jitter happens every fourth frame; at 1 or
			// faster it happens every frame. While time is paused the shake freezes in place.
			if(Time.timeScale > 0)
			{	
				//減速期間時間偏慢，加速期間時間偏快,所以間隔震動時間做加速
				m_shakeRate = 1 / Time.timeScale;
			}
			else
			{
				return;
			}
			
			//當達到一定間隔，才將背景震動。有別於以前一直震動，卻無法看出震動感狀態
			if(m_shakeRateCount >= m_shakeRate)
			{					
				//由於改用localPosition,模塊一旦移向Z。原作Position會變動，改為localPosition。會把原Z值顿止
				//但是當unity Stop時，模塊會自動復回，所以不需考量歸原的問題
				m_shakeObj.transform.localPosition = new Vector3(m_originPosition.x + Random.Range(-m_shake_intensity, m_shake_intensity), m_originPosition.y + Random.Range(-m_shake_intensity, m_shake_intensity), m_originPosition.z);
				
				m_shakeRateCount = 1;
			}
			else
			{
				m_shakeRateCount++;
			}
			
			//逐漸減緩震動值,因為無Math.abs,所以不用寫成兩式。
			//以前刪減的判定在<0的情況下才歸原，但是Random會發生看不出強度的細微處，
			//震動上可能反而在最後階段增大，可能是疊加原点位置了
			//所以在微增時歸原
			m_shake_intensity -= Time.deltaTime * m_decrement;
			if(m_shake_intensity <= 0)
			{
				//解決微增
				m_shakeObj.transform.localPosition = m_originPosition;
				
				//解決強度減緩至0以下情況
				m_shake_intensity = 0;
			}
				
		}
	}
	
	public void Shake(float second = 0.5f)
	{		
		// A Shake during a running shake is ignored, so the saved position is never replaced by a
		// shaken one.
		if(m_shake_intensity == 0)
		{

			//中間曾經發生無Init，導致當前物件為Null
			if(m_shakeObj == null)
			{	
				Debug.LogWarning("CShake no Init()!");
				return;
			}

			m_originPosition = m_shakeObj.transform.localPosition;//建立正式地图位置
				
			m_shake_intensity = m_intensity;
				
			//讓畫面初始時就直接顫抖
			m_shakeRate = 0;
			
			//初始化計數器
			m_shakeRateCount = 1;
			
			//如果持續時間小於等於0，直接離開
			if(second <= 0)
			{
				return;
			}
			
			// Intensity 5 falls by 5/second per second; for example 0.5 s gives 10 per second and
			// ends in half a second. With second at or below 0, the previous decrement is kept.
			m_decrement = 5f/second;
		}
	}
	
	public void StopShake()
	{ 
		// Needs Init. Restores the position saved by the last Shake.
		m_shakeObj.transform.localPosition = m_originPosition;
		m_shake_intensity = 0;
	}
}
