/*
 * Drives the player while its own isgame flag is set: it fires a bullet every 0.05 seconds, rises
 * while an Up boost lasts and otherwise falls, and on touching a block it calls the game-over
 * screen and removes itself after 0.2 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerControl : MonoBehaviour
{
    CanvasMgr canvasMgr;
    public bool isgame = true;
    public GameObject buttle;
    float shoottime = 0.05f;

    bool isup;
    float uptime;
    float upspeed = 2.0f;
    float downspeed = 3.5f;

    void Start()
    {
        canvasMgr = GameObject.FindGameObjectWithTag("GameManager").GetComponent<CanvasMgr>();
        isgame = true;
    }

    void FixedUpdate()
    {
        if (isgame)
        {
            shoottime -= Time.fixedDeltaTime;

            if (shoottime < 0)
            {
                shoottime = 0.05f;
                GameObject clone = Instantiate(buttle, transform);
                // Reparenting to the player's parent keeps the bullet from moving with the player
                // after it is fired.
                clone.transform.parent = transform.parent;
            }

            if (isup)
            {
                uptime -= Time.fixedDeltaTime;
                transform.Translate(Vector3.up * Time.fixedDeltaTime * upspeed);
                if (uptime < 0)
                {
                    isup = false;
                }
            }
            else if (!isup)
            {
                transform.Translate(Vector3.down * Time.fixedDeltaTime * downspeed);
            }
        }
    }

    public void Up()
    {
        isup = true;
        // Each Up restarts a 0.3 second rise at 2 units per second, about 0.6 units, after which
        // falling at 3.5 resumes.
        uptime = 0.3f;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Limit")
        {
            canvasMgr.GameOver();
            isgame = false;
            StartCoroutine(DelayDestroy());
        }


    }

    IEnumerator DelayDestroy()
    {
        yield return new WaitForSeconds(0.2f);
        Destroy(transform.gameObject);
    }
}
