/*
 * Runs a round: GameStart clears leftover bullets and block rows, spawns the player and resets the
 * score, then FixedUpdate spawns a new row every two seconds while isgame is true. Each row gets
 * its eight values from DataMgr, and blocks report hits through AddScore, which keeps the score
 * texts and the stored best score current. Bullets and rows read isgame every physics step, so
 * clearing it in Suspend or GameOver stops them.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameMgr : MonoBehaviour
{
    PlayerControl playerControl;
    public GameObject playerpos;
    public GameObject playerprefab;

    public GameObject limitprefab;
    public GameObject limit_startpos;
    float limittime;

    DataMgr dataMgr;
    public Text curscore_game;
    public Text bestscore_game;
    public Text curscore_gameover;
    public Text bestscore_gameover;


    public bool isgame;

    void Start()
    {
        dataMgr = GameObject.FindGameObjectWithTag("GameManager").GetComponent<DataMgr>();
        isgame = false;
        // GetInt returns 0 when no best score has been saved yet.
        dataMgr.bestscore = PlayerPrefs.GetInt("bestscore");
    }

    void FixedUpdate()
    {
        if (isgame)
        {

            // Counts down to the next row; GameStart sets it to 2, so the first row appears about
            // two seconds in.
            limittime -= Time.fixedDeltaTime;
            if (limittime < 0)
            {
                limittime = 2f;
                GameObject limitclone = Instantiate(limitprefab, limit_startpos.transform);
                Assignment(limitclone);
            }
        }
    }

    public void GameStart()
    {
        DestroyAll();
        GameObject playerclone = Instantiate(playerprefab, playerpos.transform);
        playerControl = playerclone.GetComponent<PlayerControl>();
        isgame = true;
        limittime = 2;
        dataMgr.curscore = 0;
        // Adding zero only refreshes the four texts for the reset score.
        AddScore(0);
    }

    public void Up()
    {
        playerControl.Up();
    }

    public void AddScore(int addscore)
    {
        dataMgr.curscore += addscore;
        if (dataMgr.bestscore < dataMgr.curscore)
        {
            dataMgr.bestscore = dataMgr.curscore;
            PlayerPrefs.SetInt("bestscore", dataMgr.bestscore);
        }

        curscore_game.text = "得分:" + dataMgr.curscore;
        bestscore_game.text = "最高分:" + dataMgr.bestscore;
        curscore_gameover.text = "得分:" + dataMgr.curscore;
        bestscore_gameover.text = "最高分:" + dataMgr.bestscore;
    }

    public void Assignment(GameObject limit)
    {
        // Expects the row prefab's first eight children to each carry a Limit.
        for (int i = 0; i < 8; i++)
        {
            limit.transform.GetChild(i).GetComponent<Limit>().nub = dataMgr.RandomNub();
            limit.transform.GetChild(i).GetComponent<Limit>().UpdateNub();
        }
    }

    public void Suspend()
    {
        if (isgame)
        {
            Debug.Log("暂停");
            isgame = false;
            // PlayerControl keeps its own flag, so it must be set too to stop firing and movement.
            playerControl.isgame = false;
        }
        else
        {
            Debug.Log("继续");
            isgame = true;
            playerControl.isgame = true;

        }
    }

    public void GameOver()
    {
        isgame = false;
    }

    public void DestroyAll()
    {
        GameObject[] buttles = GameObject.FindGameObjectsWithTag("Buttle");
        GameObject[] limitparent = GameObject.FindGameObjectsWithTag("LimitParent");

        for (int i = 0; i < buttles.Length; i++)
        {
            Destroy(buttles[i]);
        }

        for (int i = 0; i < limitparent.Length; i++)
        {
            Destroy(limitparent[i]);
        }
    }
}
