using UnityEngine;

public class LogoComponent : MonoBehaviour {

    public UISprite IxnerenLogo;
    public UISlicedSprite Background;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
