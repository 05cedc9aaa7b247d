/*
 * Runs the title screen by switching panels from button handlers: a paged guide, an options panel,
 * two speech panels for cat and human that lock each other's button, and a credits canvas that
 * plays a video and returns to the main canvas when it ends. StartGame resets the saved timer to
 * 300 seconds and the catch count to 0 before loading Main, the values GameManager and Human read
 * on start.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;

public class TitleManager : MonoBehaviour
{

    [Header("UI Elements")]
    public GameObject MainCanvas;
    public GameObject CreditCanvas;
    public GameObject GameLogo;
    public GameObject MainMenu;
    public GameObject Option;
    public GameObject Guide;
    public GameObject[] guidePanels;
    public GameObject CatSay;
    public GameObject HumanSay;
    public Button CatBtn;
    public Button HumBtn;
    public Button exitButton;

    public VideoPlayer creditVideoPlayer;

    private int currentGuideIndex = 0;
    private bool isGuideActive = false;

    private bool CisActive = false;
    private bool HisActive = false;

    private bool CClick = false;
    private bool HClick = false;

    void Start()
    {
        Guide.SetActive(false);
        CatSay.SetActive(false);
        HumanSay.SetActive(false);
        // 비디오 재생이 끝났을 때 콜백 설정
        creditVideoPlayer.loopPointReached += OnCreditVideoFinished;
        // 버튼 클릭 이벤트 설정
        if (exitButton != null)
        {
            exitButton.onClick.AddListener(OnExitButtonClick);
        }
    }

    public void OnGuideButtonClick()
    {
        isGuideActive = true;
        GameLogo.SetActive(false);
        Guide.SetActive(true);
        // currentGuideIndex is not reset here, so reopening the guide shows the last page viewed.
        ShowGuidePanel(currentGuideIndex);
    }
    /// <summary>
    /// Calls CatSayOpen directly; CClick, which CatOpenMan uses to decide between open and close,
    /// stays unchanged.
    /// </summary>
    public void OnCatSayClick()
    {
        CatSayOpen();
    }
    public void OnHumanSayClick()
    {
        HumanSayOpen();
    }
    public void OnNextButtonClick()
    {
        currentGuideIndex++;
        if (currentGuideIndex >= guidePanels.Length)
        {
            // Example: three panels on page 2; Next raises the index to 3, it is clamped back to 2
            // and the method returns, leaving page 2 visible.
            currentGuideIndex = guidePanels.Length - 1; // 마지막 인덱스로 고정
            return;
        }
        ShowGuidePanel(currentGuideIndex);
    }
    public void StartGame()
    {
        PlayerPrefs.SetFloat("RemainingTime", 300f);
        PlayerPrefs.SetInt("CatchCount", 0);
        PlayerPrefs.Save();
        SceneManager.LoadScene("Main");
    }
    public void Option_btn_Click()
    {
        MainMenu.SetActive(false);
        GameLogo.SetActive(false);
        Option.SetActive(true);
    }
    public void Option_btn_Back()
    {
        Option.SetActive(false);
        MainMenu.SetActive(true);
        GameLogo.SetActive(true);
    }

    void ShowGuidePanel(int index)
    {
        // Hides every panel first so only the requested one is visible; an out-of-range index
        // leaves all of them hidden.
        foreach (var panel in guidePanels)
        {
            panel.SetActive(false);
        }
        if (index >= 0 && index < guidePanels.Length)
        {
            guidePanels[index].SetActive(true);
        }
    }
    public void CatOpenMan()
    {
        // CClick holds the toggle state: the first call opens the panel, the next one closes it.
        if (CClick == false)
        {
            CatSayOpen();
            CClick = true;
        }
        else if (CClick == true)
        {
            CatSayClose();
            CClick = false;
        }

    }
    public void HumOpenMan()
    {
        if (HClick == false)
        {
            HumanSayOpen();
            HClick = true;
        }
        else if (HClick == true)
        {
            HumanSayClose();
            HClick = false;
        }
    }

    public void CatSayOpen()
    {
        MainMenu.SetActive(false);
        GameLogo.SetActive(false);
        CatSay.SetActive(true);
        // Disabling the other side's button keeps both speech panels from being open at once.
        HumBtn.interactable = false;
    }
    public void CatSayClose()
    {
        MainMenu.SetActive(true);
        GameLogo.SetActive(true);
        CatSay.SetActive(false);
        HumBtn.interactable = true;
    }
    public void HumanSayOpen()
    {
        MainMenu.SetActive(false);
        GameLogo.SetActive(false);
        HumanSay.SetActive(true);
        CatBtn.interactable = false;
    }
    public void HumanSayClose()
    {
        MainMenu.SetActive(true);
        GameLogo.SetActive(true);
        HumanSay.SetActive(false);
        CatBtn.interactable = true;
    }


    public void OnCreditButtonClick()
    {
        MainCanvas.SetActive(false);
        CreditCanvas.SetActive(true);

        // 비디오 재생
        creditVideoPlayer.Play();
    }

    private void OnCreditVideoFinished(VideoPlayer vp)
    {
        MainCanvas.SetActive(true);
        CreditCanvas.SetActive(false);
    }
    private void OnExitButtonClick()
    {
        // 게임 종료 로직
        Debug.Log("게임을 종료합니다.");
        // Application.Quit has no effect inside the Unity editor, where the log line above is the
        // only visible result.
        Application.Quit();
    }
}
