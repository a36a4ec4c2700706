/*
 * Time helpers based on seconds or milliseconds since the Unix epoch in UTC.
 */
using System;
using UnityEngine;

public class Common
{
    #region TIME
    public static int TimeCurrent()
    {
        DateTime epochStart = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
        return (int)(System.DateTime.UtcNow - epochStart).TotalSeconds;
    }

    public static int SecondsElapsed(int t1)
    {
        int dif = TimeCurrent() - t1;
        // The absolute value makes a timestamp 30 seconds in the future count as 30 seconds
        // elapsed.
        return Mathf.Abs(dif);
    }

    public static double TimeCurrentMiliseconds()
    {
        DateTime epochStart = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
        return (System.DateTime.UtcNow - epochStart).TotalMilliseconds;
    }

    public static double SecondsElapsedMiliseconds(double t1)
    {
        double dif = TimeCurrentMiliseconds() - t1;
        // Returns milliseconds, not seconds, and unlike SecondsElapsed it keeps the sign.
        return dif;
    }
    #endregion
}
