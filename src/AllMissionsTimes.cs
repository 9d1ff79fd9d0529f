/*
 * Keeps one mission-times holder across scene loads; later copies destroy this component, leaving
 * the first instance.
 */
using UnityEngine;

public class AllMissionsTimes : MonoBehaviour
{
    public int[] missionTimes;

    public static AllMissionsTimes instance;

    void Awake()
    {
        if (!instance)
        {
            instance = this;
            DontDestroyOnLoad(this);
        }
        else
        {
            Destroy(this);
        }
    }
}
