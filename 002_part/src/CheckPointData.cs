/*
 * Holds a checkpoint snapshot: the player's pose, counters, elapsed time, and the position and
 * rotation of n tracked objects.
 */
using UnityEngine;

public class CheckPointData 
{
    public Vector3 position;
    public Quaternion rotation;
    public int id;
    public int lastXP;
    public int lastSC;
    public int lastHealth;
    public float time;
    public int progressCount;
    public int minutes;
    public int seconds;
    Transform[] dynamicObj;

    public Vector3[] DynamicObjPos;
    public Quaternion[] DynamicObjRot;

    /// <summary>
    /// Both arrays get n slots, starting at the origin with no rotation. When n is 0 both arrays
    /// are empty.
    /// </summary>
    public CheckPointData(int n)
    {
        DynamicObjPos = new Vector3[n];
        DynamicObjRot = new Quaternion[n];
        for (int i=0;i<n;i++)
        {
            DynamicObjPos[i] = Vector3.zero;
            DynamicObjRot[i] = Quaternion.identity;
        }
    }
}
