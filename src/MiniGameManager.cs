using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;

/// <summary>
/// Bubble duel: the human spawns bubbles and wins at HumanWinCount; the cat removes them and at
/// CatWinCount returns to Main.
/// </summary>
public class MiniGameManager : MonoBehaviour
{
    [Header("Win Count")]
    public int CatWinCount = 30;
    public int HumanWinCount = 60;

    [Header("Bubble Rate")]
    public float spawnInterval = 2f;

    public GameObject bubblePrefab; // 거품 프리팹
    public GameObject footPrefab; // 발자국 프리팹
    public Transform leftSpawnArea; // 왼쪽 화살표 생성 위치
    public Transform rightSpawnArea; // 오른쪽 화살표 생성 위치
    public Transform upSpawnArea; // 위쪽 화살표 생성 위치
    public TMP_Text creationCounterText; // 생성 카운터 텍스트
    public TMP_Text destructionCounterText; // 제거 카운터 텍스트

    [Header("Sound Effects")]
    public AudioClip[] bubbleCreationSounds; // 거품 생성 소리 배열
    public AudioClip[] bubbleDestructionSounds; // 거품 제거 소리 배열

    private AudioSource audioSource;

    private int bubbleCreationCount = 0; // 생성된 거품 카운터
    private int bubbleDestructionCount = 0; // 제거된 거품 카운터

    private bool isEventTriggered = false;

    private Transform currentSpawnArea; // 현재 거품 생성 위치
    private Transform currentDestroyArea; // 현재 거품 제거 위치

    private bool isWaitingForDirection = false; // 방향키 입력 대기 상태
    private int pressRshiftCnt;
    private int pressLshiftCnt;

    void Awake()
    {
        // Default destroy area so Left Shift works before any of W/A/D is pressed.
        SetDestroyArea(leftSpawnArea);
        audioSource = GetComponent<AudioSource>();
    }

    void Update()
    {
        // 거품 생성 위치 설정 (화살표 키)
        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            SetSpawnArea(leftSpawnArea);
        }
        if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            SetSpawnArea(rightSpawnArea);
        }
        if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            SetSpawnArea(upSpawnArea);
        }

        // 거품 생성 (Shift 키)
        if (Input.GetKeyDown(KeyCode.RightShift))
        {
            // Three Right Shift presses add one extra bubble on top of the timed spawning.
            pressRshiftCnt++;

            if (pressRshiftCnt == 3)
            {
                CreateBubble();
                pressRshiftCnt = 0;
            }
        }


        // 거품 제거 위치 설정 (WASD)
        if (Input.GetKeyDown(KeyCode.W))
        {
            SetDestroyArea(upSpawnArea);
        }
        if (Input.GetKeyDown(KeyCode.A))
        {
            SetDestroyArea(leftSpawnArea);
        }
        if (Input.GetKeyDown(KeyCode.D))
        {
            SetDestroyArea(rightSpawnArea);
        }

        // 거품 제거 (Shift 키)
        if (Input.GetKeyDown(KeyCode.LeftShift))
        {
            pressLshiftCnt++;

            // Counter resets every press, so each Left Shift removes one bubble.
            if (pressLshiftCnt == 1)
            {
                DestroyOneBubble(currentDestroyArea); // 1개의 거품 제거
                pressLshiftCnt = 0;
            }

        }

        // UI 업데이트
        UpdateCounters();

        // 이벤트 트리거 조건 확인
        CheckForEventTrigger();
    }

    void SetSpawnArea(Transform spawnArea)
    {
        currentSpawnArea = spawnArea;

        // 방향키 입력 대기 상태에서 입력 시 상태 변경 및 거품 생성 루틴 시작
        if (!isWaitingForDirection)
        {
            isWaitingForDirection = true;
            StartBubbleCreation();
        }
    }

    void StartBubbleCreation()
    {
        // 거품 생성 루틴 시작
        InvokeRepeating(nameof(CreateBubble), 1f, spawnInterval);
    }


    void CreateBubble()
    {
        // Both the timed and manual paths stop at HumanWinCount.
        if (currentSpawnArea != null && bubbleCreationCount < HumanWinCount)
        {
            // 절대 좌표를 기준으로 거품 생성 위치 계산
            float xPos = Random.Range(currentSpawnArea.position.x - 1f, currentSpawnArea.position.x + 1f);
            float yPos = Random.Range(currentSpawnArea.position.y - 1f, currentSpawnArea.position.y + 1f);

            Vector3 spawnPosition = new Vector3(xPos, yPos, currentSpawnArea.position.z);

            Instantiate(bubblePrefab, spawnPosition, Quaternion.identity);

            bubbleCreationCount++; // 생성된 거품 수 증가
            PlayRandomSound(bubbleCreationSounds); // 거품 생성 소리 재생
        }
    }

    void SetDestroyArea(Transform destroyArea)
    {
        currentDestroyArea = destroyArea; // 제거 위치 설정
    }

    void DestroyOneBubble(Transform destroyArea)
    {
        // destroyArea 기준 1 거리 내 거품 탐색
        Collider2D[] bubbles = Physics2D.OverlapCircleAll(destroyArea.position, 1f);

        if (bubbles.Length > 0 && bubbleDestructionCount < CatWinCount) // 최대 카운트 검사
        {
            // Takes the first hit only; which bubble that is is not ordered by distance.
            ShowFootAtPosition(bubbles[0].transform.position); // 발자국 표시
            Destroy(bubbles[0].gameObject); // 거품 삭제
            bubbleDestructionCount++; // 제거된 거품 카운터 증가
            PlayRandomSound(bubbleDestructionSounds); // 거품 제거 소리 재생
        }
    }
    void ShowFootAtPosition(Vector3 position)
    {
        // 발자국 프리팹 생성
        GameObject foot = Instantiate(footPrefab, position, Quaternion.identity);

        // 일정 시간 후 발자국 삭제
        Destroy(foot, 0.5f);
    }

    private void UpdateCounters()
    {
        // 생성 및 제거된 거품 숫자 UI 업데이트
        creationCounterText.text = $"{bubbleCreationCount.ToString("00")}/{HumanWinCount}";
        destructionCounterText.text = $"{bubbleDestructionCount.ToString("00")}/{CatWinCount}";
    }

    void CheckForEventTrigger()
    {
        // 이벤트가 이미 발생했으면 종료
        if (isEventTriggered) return;

        // 60개의 거품이 생성되면 사람 승리 이벤트 트리거
        if (bubbleCreationCount >= HumanWinCount)
        {
            TriggerEvent($"{HumanWinCount}개의 거품이 생성되었습니다!");
            isEventTriggered = true;

            // Winner 설정 및 End 씬으로 전환
            PlayerPrefs.SetString("Winner", "Human");
            LoadEndScene();
        }
        // 30개의 거품이 제거되면 고양이 승리 이벤트 트리거
        else if (bubbleDestructionCount >= CatWinCount)
        {
            TriggerEvent($"{CatWinCount}개의 거품이 제거되었습니다!");
            isEventTriggered = true;

            // 메인 씬으로 이동
            LoadMainScene();
        }
    }

    void TriggerEvent(string message)
    {
        Debug.Log(message);
    }

    private void LoadMainScene()
    {
        // 메인 씬 로드
        SceneManager.LoadScene("Main");
    }

    private void LoadEndScene()
    {
        // 엔딩 씬 로드
        SceneManager.LoadScene("End");
    }

    void PlayRandomSound(AudioClip[] soundArray)
    {
        if (soundArray.Length > 0 && audioSource != null)
        {
            int randomIndex = Random.Range(0, soundArray.Length);
            audioSource.PlayOneShot(soundArray[randomIndex]);
        }
    }
}
