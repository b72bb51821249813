/*
 * ScriptableObject asset holding a trial flag, trial time string, unlock-job number and DateTime.
 */
using System;
using UnityEngine;

public class DebugTable : ScriptableObject
{
	public bool		TrialVersion		=	true;
	public string	TrialTime			=	"10/08/2012";
	public int		UnlockJob			=	0;
	
	public DateTime	aaa;
}
