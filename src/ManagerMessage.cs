/*
 * Static logger: messages and errors go to the console, and TimeStamp_* mark moments of a duel
 * (touch, shot, hit, miss, run start and end) with the clock time for timing checks.
 */
using System;
using UnityEngine;

public static class ManagerMessage
{
	public static void Message(string message)
	{
		Debug.Log(message);
	}

	public static void Error(string message)
	{
		Debug.LogErrorFormat("{0}", message);
	}

	private static void TimeStamp(string name)
	{
		Debug.Log("TimeStamp " + name + " " + DateTime.Now.ToString("HH:mm:ss.fff"));
	}

	public static void TimeStamp_RunStart() { TimeStamp("RunStart"); }
	public static void TimeStamp_RunEnd() { TimeStamp("RunEnd"); }
	public static void TimeStamp_Touch() { TimeStamp("Touch"); }
	public static void TimeStamp_Release() { TimeStamp("Release"); }
	public static void TimeStamp_Shoot() { TimeStamp("Shoot"); }
	public static void TimeStamp_ShootEnemy() { TimeStamp("ShootEnemy"); }
	public static void TimeStamp_Hit() { TimeStamp("Hit"); }
	public static void TimeStamp_HitChar() { TimeStamp("HitChar"); }
	public static void TimeStamp_HitWall() { TimeStamp("HitWall"); }
	public static void TimeStamp_Miss() { TimeStamp("Miss"); }
}
