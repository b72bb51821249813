using P31RestKit;
using UnityEngine;

public class CBossAttr
{
}
