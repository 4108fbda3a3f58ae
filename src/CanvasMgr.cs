/*
 * Button handlers that switch between the home, game, game-over, privacy and pause canvases and
 * pass game-state changes to the GameMgr on the object tagged GameManager. Start shows only the
 * home canvas.
 */
using UnityEngine;

public class CanvasMgr : MonoBehaviour
{
    GameMgr gameMgr;
    public GameObject canvas_game;
    public GameObject canvas_gameover;
    public GameObject canvas_home;
    public GameObject canvas_privacy;
    public GameObject canvas_suspend;

    void Start()
    {
        gameMgr = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameMgr>();
        canvas_game.SetActive(false);
        canvas_gameover.SetActive(false);
        canvas_home.SetActive(true);
        canvas_privacy.SetActive(false);
        canvas_suspend.SetActive(false);
    }

    public void Enter()
    {
        canvas_home.SetActive(true);
    }

    public void GameStart()
    {
        canvas_home.SetActive(false);
        canvas_game.SetActive(true);
        gameMgr.GameStart();
    }

    public void ToPrivacy()
    {
        canvas_privacy.SetActive(true);
    }

    public void ClosePrivacy()
    {
        canvas_privacy.SetActive(false);
    }

    public void Quit()
    {
        Application.Quit();
    }

    /// <summary>
    /// The panel is chosen from isgame before gameMgr.Suspend flips it, so pausing a running game
    /// shows the panel and resuming hides it.
    /// </summary>
    public void Suspend()
    {
        if (gameMgr.isgame)
        {
            canvas_suspend.SetActive(true);
        }
        else
        {
            canvas_suspend.SetActive(false);
        }
        gameMgr.Suspend();
    }

    public void GameOver()
    {
        canvas_gameover.SetActive(true);
        gameMgr.GameOver();
    }

    public void BackHome()
    {
        canvas_game.SetActive(false);
        canvas_gameover.SetActive(false);
        canvas_home.SetActive(true);
    }

    /// <summary>
    /// Restarts from the game-over screen; the game canvas stays active, and GameStart clears old
    /// bullets and rows.
    /// </summary>
    public void Again()
    {
        canvas_gameover.SetActive(false);
        gameMgr.GameStart();
    }
}
