/*
 * When the end scene starts, shows the win panel named by the "Winner" preference and resets the
 * saved timer and catch count so the next Main load begins a fresh round.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class EndingManager : MonoBehaviour
{
    public GameObject humanWinPanel; // 인간 승리 패널
    public GameObject catWinPanel;   // 고양이 승리 패널
    public GameObject MainMenu;
    public GameObject Restart;

    void Start()
    {
        // PlayerPrefs에서 승자 확인
        string winner = PlayerPrefs.GetString("Winner", "No Winner");

        // 승자가 인간인 경우
        if (winner == "Human")
        {
            humanWinPanel.SetActive(true);
        }
        // 승자가 고양이인 경우
        else if (winner == "Cat")
        {
            catWinPanel.SetActive(true);
        }
        PlayerPrefs.SetFloat("RemainingTime", 300f);
        PlayerPrefs.SetInt("CatchCount", 0);
    }
    public void Restart_btn()
    {
        SceneManager.LoadScene("Main");
    }

    public void MainMenu_btn()
    {
        SceneManager.LoadScene("Title");
    }
}
