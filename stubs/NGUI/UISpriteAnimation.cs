// Stand-in for NGUI's UISpriteAnimation (cycles a sprite's frames): only rendering, so nothing but its enabled state.
using UnityEngine;

public class UISpriteAnimation : MonoBehaviour
{
}
