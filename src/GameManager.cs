using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;

/// <summary>
/// Runs the shared round timer; time and catch count persist in PlayerPrefs across the 2D mini-game
/// scene.
/// </summary>
public class GameManager : MonoBehaviour
{
    public Cat cat; // Cat 스크립트 참조
    public Human human; // Human 스크립트 참조
    public float gameTime = 300f; // 전체 게임 타이머 (300초)

    private float remainingTime; // 남은 시간
    public TMP_Text timerText; // 타이머 텍스트
    private bool isGameOver;

    void Start()
    {
        human.catchCnt = PlayerPrefs.GetInt("CatchCount", human.catchCnt);
        // Falls back to gameTime only when no saved value exists, so a resumed round keeps its
        // remaining time.
        remainingTime = PlayerPrefs.GetFloat("RemainingTime", gameTime); // 전체 게임 시간 설정
        isGameOver = false;
    }

    void Update()
    {
        if (!isGameOver)
        {
            HandleGameTimer();
        }
    }

    void HandleGameTimer()
    {
        // When the timer reaches zero the cat wins; the flag stops the end scene being loaded
        // again.
        if (remainingTime > 0)
        {
            remainingTime -= Time.deltaTime; // 시간 감소
            UpdateTimerText(); // 타이머 UI 갱신
        }
        else
        {
            remainingTime = 0;
            PlayerPrefs.SetString("Winner", "Cat");
            isGameOver = true;
            LoadEndScene(); // 타이머 종료 시 엔딩 씬 로드
        }
    }

    void UpdateTimerText()
    {
        int minutes = Mathf.FloorToInt(remainingTime / 60); // 분 계산
        // Example: 125.7 seconds shows as 02:05.
        int seconds = Mathf.FloorToInt(remainingTime % 60); // 초 계산
        timerText.text = string.Format("{0:00}:{1:00}", minutes, seconds); // 포맷팅
    }

    /// <summary>
    /// Called before leaving for the mini-game so Main resumes where it was.
    /// </summary>
    public void SaveRemainingTime()
    {
        PlayerPrefs.SetFloat("RemainingTime", remainingTime); // 남은 시간 저장
        PlayerPrefs.SetInt("CatchCount", human.catchCnt);
        PlayerPrefs.Save(); // PlayerPrefs 저장
    }

    void LoadEndScene()
    {
        SceneManager.LoadScene("End"); // 엔딩 씬 로드
    }

}
