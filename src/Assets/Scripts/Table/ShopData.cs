/*
 * Serializable shop entry priced in either money or diamonds, with a stage and three spare data
 * fields.
 */
using System;
using UnityEngine;

[Serializable]
public class ShopUnit
{
	public int	Money;
	public int	Diamond;
	public int	Stage;
	
	public int DataI1;
	public float DataF1;
	public string DataS1;
	
	/// <summary>
	/// Money wins when positive: Money 0 with Diamond 5 gives 5.
	/// </summary>
	public int Price
	{
		get{
			if( Money > 0 ) 
				return Money;
			else
				return Diamond;
		}
	}
	
	public bool IsMoney()
	{
		return Money > 0;
	}
};
