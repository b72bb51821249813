/*
 * Holds plain game-state records: score counters, a player with arrows, a boss, and a fixed set of
 * actors.
 */
using UnityEngine;

public class FakeGame
{
	public class Infomation
	{
		public int Score;
		public int Money;
		public int KillCount;
	}
	
	public class Actor
	{
		public int Health;
		
	}
	
	public class Player : Actor
	{
		public int Arrows;
	}
	
	public class Boss : Actor
	{
	}
	
	public FakeGame.Infomation Info = new FakeGame.Infomation();
	public FakeGame.Player MainPlayer = new FakeGame.Player();
	public FakeGame.Boss MainBoss = new FakeGame.Boss();

	/// <summary>
	/// This array has ten slots, and every slot starts as null.
	/// </summary>
	public FakeGame.Actor [] Actors = new FakeGame.Actor[10];
}
