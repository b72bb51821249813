/*
 * Builds a two-object orthographic camera. A root object's x marks the screen's left edge, and a
 * child object carries Camera and tk2dCamera, offset by half the scaled resolution so the root
 * sits at the bottom-left corner. Follow moves only the root, while shaking acts on the child, so
 * GetLeftBound and GetRightBound ignore shake. Init must run before any other member is used.
 */
using UnityEngine;

// 關卡相機
// 根物件的 x 為畫面左緣, 子物件掛 Camera 與 tk2dCamera (畫面 ScaledResolution.x 寬, 320 高, 左下為根物件位置)
// 跟隨主角並限制在關卡範圍內; 震動作用在子物件上, 不影響左右邊界
public class CGameLevelCamera
{
	private static readonly float m_ScreenHeight = 320;

	private GameObject m_RootGameObject;
	private GameObject m_CameraGameObject;
	private tk2dCamera m_tk2dCamera;
	private CShake m_Shake = new CShake();

	public Transform transform
	{
		get { return m_RootGameObject.transform; }
	}

	public tk2dCamera tk2dCamera
	{
		get { return m_tk2dCamera; }
	}

	public void Init()
	{
		m_RootGameObject = new GameObject("GameLevelCamera");
		m_CameraGameObject = new GameObject("tk2dCamera");
		m_CameraGameObject.transform.parent = m_RootGameObject.transform;

		Camera cam = m_CameraGameObject.AddComponent<Camera>();
		cam.orthographic = true;
		// orthographicSize is half the view height, so 0.5 × 320 gives a 320-unit tall view.
		cam.orthographicSize = m_ScreenHeight * 0.5f;
		m_tk2dCamera = m_CameraGameObject.AddComponent<tk2dCamera>();

		Vector2 size = m_tk2dCamera.ScaledResolution;
		// Moving the child by half the view in x and y puts the root at the view's bottom-left
		// corner, so the root's x is the left edge.
		m_CameraGameObject.transform.localPosition = new Vector3(size.x * 0.5f, size.y * 0.5f, CGlobal.m_CameraZ);

		// 記下震動的原位 (StopShake 會回到這裡)
		m_Shake.Init(m_CameraGameObject);
		m_Shake.Shake();
		m_Shake.StopShake();
	}

	public float GetLeftBound()
	{
		return transform.position.x;
	}

	public float GetRightBound()
	{
		return transform.position.x + m_tk2dCamera.ScaledResolution.x;
	}

	// 主角放在畫面寬 CameraPositionOffsetRate 處, 畫面不超出 0 ~ levelDistance
	public void Follow(float x, float levelDistance)
	{
		float width = m_tk2dCamera.ScaledResolution.x;
		// With width 480, rate 0.3 and x 1000, left is 1000 - 144 = 856; with levelDistance 1100
		// the first clamp lowers it to 620.
		float left = x - width * CGlobal.CameraPositionOffsetRate;

		if (left > levelDistance - width)
		{
			left = levelDistance - width;
		}
		// The zero clamp comes second, so a level shorter than the screen pins the left edge at 0
		// rather than at a negative value.
		if (left < 0)
		{
			left = 0;
		}

		transform.position = new Vector3(left, transform.position.y, transform.position.z);
	}

	public void Update()
	{
		m_Shake.Update();
	}

	public void Shake(float second)
	{
		m_Shake.Shake(second);
	}

	public void StopShake()
	{
		m_Shake.StopShake();
	}

	// 開場 logo 落下的震動
	public void OPShake()
	{
		m_Shake.Shake();
	}

	public void Destroy()
	{
		GameObject.Destroy(m_RootGameObject);
	}
}
