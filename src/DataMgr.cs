/*
 * Holds the current and best score and picks block values that grow with the current score.
 */
using UnityEngine;

public class DataMgr : MonoBehaviour
{
    public int curscore;
    public int bestscore;

    /// <summary>
    /// Int Random.Range excludes its upper bound, so scores up to 10 give 1 or 2 and scores above
    /// 100 give 5 to 19.
    /// </summary>
    public int RandomNub()
    {
        int ret = 2;

        if (curscore <= 10)
        {
            ret = Random.Range(1, 3);
        }

        else if (curscore > 10 && curscore <= 20)
        {
            ret = Random.Range(2, 5);
        }

        else if (curscore > 20 && curscore <= 30)
        {
            ret = Random.Range(3, 8);
        }

        else if (curscore > 30 && curscore <= 50)
        {
            ret = Random.Range(5, 10);
        }

        else if (curscore > 50 && curscore <= 100)
        {
            ret = Random.Range(5, 15);
        }

        else if (curscore > 100)
        {
            ret = Random.Range(5, 20);
        }



        return ret;
    }

}
