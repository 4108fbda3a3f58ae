/*
 * Moves a bullet right at movespeed units per second while the game is running, and destroys it
 * when it touches any collider tagged Limit.
 */
using UnityEngine;

public class ButtleControl : MonoBehaviour
{
    GameMgr gameMgr;
    void Start()
    {
        gameMgr = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameMgr>();
    }

    void FixedUpdate()
    {
        if (gameMgr.isgame)
        {
            transform.Translate(Vector3.right * Time.fixedDeltaTime * movespeed);
        }
    }

    float movespeed = 5f;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Limit")
        {
            Destroy(transform.gameObject);
        }

    }
}
