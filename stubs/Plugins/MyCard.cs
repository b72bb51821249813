// Stand-in for the MyCard payment plug-in (a Taiwanese payment service): the game only looks the component up.
using UnityEngine;

public class MyCard : MonoBehaviour
{
}
