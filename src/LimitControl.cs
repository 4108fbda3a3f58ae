/*
 * Slides a block row left at 3 units per second while the game runs and destroys it once its world
 * x drops below -10.
 */
using UnityEngine;

public class LimitControl : MonoBehaviour
{
    GameMgr gameMgr;
    float movespeed = 3f;

    void Start()
    {
        gameMgr = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameMgr>();
    }

    void FixedUpdate()
    {
        if (gameMgr.isgame)
        {
            transform.Translate(Vector3.left * Time.fixedDeltaTime * movespeed);
            if (transform.position.x < -10f)
            {
                Destroy(transform.gameObject);
            }
        }
    }

}
