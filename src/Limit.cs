/*
 * A block holding a hit count nub: each bullet that enters lowers it by one, adds a point while
 * the game runs, and removes the block at zero, while touching the player ends the round once.
 * UpdateNub writes nub into the text on child 9 and switches two of the children 0 to 8 according
 * to nub.
 */
using UnityEngine;
using UnityEngine.UI;

public class Limit : MonoBehaviour
{
    GameMgr gameMgr;
    public int nub;
    bool isgame = true;

    void Start()
    {
        gameMgr = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameMgr>();
        isgame = true;
    }

    /// <summary>
    /// For nub from 1 to 36, with k = (nub - 1) mod 9, child k is shown and child k + 1 hidden,
    /// wrapping to child 0 when k is 8: nub 12 gives k = 2, showing child 2 and hiding child 3.
    /// Values outside 1 to 36 only change the text.
    /// </summary>
    public void UpdateNub()
    {

        transform.GetChild(9).GetComponent<Text>().text = nub.ToString();

        if (nub == 1 || nub == 10 || nub == 19 || nub == 28)
        {
            transform.GetChild(0).gameObject.SetActive(true);
            transform.GetChild(1).gameObject.SetActive(false);
            return;
        }

        if (nub == 2 || nub == 11 || nub == 20 || nub == 29)
        {
            transform.GetChild(1).gameObject.SetActive(true);
            transform.GetChild(2).gameObject.SetActive(false);
            return;
        }

        if (nub == 3 || nub == 12 || nub == 21 || nub == 30)
        {
            transform.GetChild(2).gameObject.SetActive(true);
            transform.GetChild(3).gameObject.SetActive(false);
            return;
        }

        if (nub == 4 || nub == 13 || nub == 22 || nub == 31)
        {
            transform.GetChild(3).gameObject.SetActive(true);
            transform.GetChild(4).gameObject.SetActive(false);
            return;
        }

        if (nub == 5 || nub == 14 || nub == 23 || nub == 32)
        {
            transform.GetChild(4).gameObject.SetActive(true);
            transform.GetChild(5).gameObject.SetActive(false);
            return;
        }
        if (nub == 6 || nub == 15 || nub == 24 || nub == 33)
        {
            transform.GetChild(5).gameObject.SetActive(true);
            transform.GetChild(6).gameObject.SetActive(false);
            return;
        }

        if (nub == 7 || nub == 16 || nub == 25 || nub == 34)
        {
            transform.GetChild(6).gameObject.SetActive(true);
            transform.GetChild(7).gameObject.SetActive(false);
            return;
        }

        if (nub == 8 || nub == 17 || nub == 26 || nub == 35)
        {
            transform.GetChild(7).gameObject.SetActive(true);
            transform.GetChild(8).gameObject.SetActive(false);
            return;
        }

        if (nub == 9 || nub == 18 || nub == 27 || nub == 36)
        {
            transform.GetChild(8).gameObject.SetActive(true);
            transform.GetChild(0).gameObject.SetActive(false);
            return;
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (isgame)
        {
            if (collision.tag == "Buttle")
            {
                nub--;
                if (gameMgr.isgame)
                {
                    gameMgr.AddScore(1);
                }
                // Destroy takes effect at the end of the frame, so the UpdateNub call below still
                // runs and shows 0.
                if (nub <= 0)
                {
                    Destroy(transform.gameObject);
                }

                UpdateNub();
            }

            else if (collision.tag == "Player")
            {
                gameMgr.GameOver();
                // Clearing the local flag keeps later contacts from calling GameOver or changing
                // nub again.
                isgame = false;
            }

        }
    }
}
