/*
 * Controls the human player with the ArrowVertical and ArrowHorizontal axes, playing a randomly
 * pitched footstep clip at most once per footstepInterval while moving. Trigger enter and exit
 * with the cat object toggle isCatInRange, and Right Shift while in range counts a catch. The
 * third catch records "Human" as Winner and loads End; earlier catches load the 2D scene, and
 * GameManager then saves the remaining time and catch count so Main can resume from them.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

public class Human : MonoBehaviour
{
    [Header("Info")]
    public float moveSpeed = 5f;
    public float rotateSpeed = 100f;
    public float detectionRange = 5f; // Endpoint 감지 범위

    public int catchCnt;
    public TMP_Text Wincnt;

    private Camera mainCamera;
    private bool isCatInRange = false; // Cat이 Endpoint 범위 내에 있는지 확인
    public Transform frontPoint;
    public GameObject cat; // 감지 대상 Cat 객체
    public GameManager gameManager;

    public AudioClip[] footstepSounds; // 발소리 여러 개
    public float footstepInterval = 0.5f; // 발소리 재생 간격

    private AudioSource audioSource;
    private float lastFootstepTime;

    void Start()
    {
        // Reading the saved count lets catches accumulate across reloads of this scene; the
        // serialized value is only the fallback when no key exists.
        catchCnt = PlayerPrefs.GetInt("CatchCount", catchCnt);
        // Example: a saved count of 2 shows "Win : 2 / 3".
        Wincnt.text = "Win : " + catchCnt.ToString("0") + " / 3";
        mainCamera = Camera.main;
        audioSource = GetComponent<AudioSource>();
    }

    void Update()
    {
        HandleCharacterMovement();
        HandleCameraRotation();

        // Cat이 범위 내에 있을 때 Shift 키 감지
        if (isCatInRange && Input.GetKeyDown(KeyCode.RightShift))
        {
            TriggerEvent();
        }
    }

    void HandleCharacterMovement()
    {
        float vertical = Input.GetAxis("ArrowVertical");
        Vector3 forward = transform.forward * vertical;

        // 이동 처리
        transform.Translate(forward * moveSpeed * Time.deltaTime, Space.World);

        // 발소리 재생
        if (vertical != 0.0f && Time.time - lastFootstepTime >= footstepInterval)
        {
            PlayFootstepSound();
            lastFootstepTime = Time.time;
        }
    }

    void HandleCameraRotation()
    {
        float horizontal = Input.GetAxis("ArrowHorizontal") * rotateSpeed * Time.deltaTime;

        transform.Rotate(0, horizontal, 0, Space.World);
    }

    void OnTriggerEnter(Collider other)
    {
        // Range comes solely from trigger contacts with this exact object; detectionRange and
        // frontPoint only drive the gizmo drawn below.
        if (other.gameObject == cat) // Cat이 범위 내에 들어옴
        {
            isCatInRange = true;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject == cat) // Cat이 범위를 벗어남
        {
            isCatInRange = false;
        }
    }

    void TriggerEvent()
    {
        Debug.Log("Cat이 구역에 들어왔고 Shift 키를 눌렀습니다. 이벤트 발생!");
        catchCnt++;
        // Example: a saved count of 2 becomes 3 and ends the match; 0 or 1 becomes 1 or 2 and
        // sends the round to the 2D scene.
        if (catchCnt == 3)
        {
            HumanWins();
        }
        else
        {
            Load2DScene();
        }

        // Runs after LoadScene is requested because Unity finishes the scene switch later in the
        // frame, so the save still happens in this call.
        if (gameManager != null)
        {
            gameManager.SaveRemainingTime(); // 남은 시간 저장
        }
    }

    void PlayFootstepSound()
    {
        if (footstepSounds.Length > 0 && audioSource != null)
        {
            int randomIndex = Random.Range(0, footstepSounds.Length);
            audioSource.loop = false; // 반복 재생 방지
            // The pitch stays set on the source, so it also applies to later clips played through
            // it until changed.
            audioSource.pitch = Random.Range(0.9f, 1.1f); // 다양한 발소리를 위해 피치 변경
            audioSource.PlayOneShot(footstepSounds[randomIndex]);
        }
    }

    void OnDrawGizmos()
    {
        if (frontPoint != null)
        {
            Gizmos.color = Color.red;
            Gizmos.DrawWireSphere(frontPoint.position, detectionRange);
        }
    }

    void HumanWins()
    {
        Debug.Log("Human Wins!");

        // Human 승리 정보를 PlayerPrefs에 저장
        PlayerPrefs.SetString("Winner", "Human");

        SceneManager.LoadScene("End");
    }
    void Load2DScene()
    {
        // 2D 씬 로드
        SceneManager.LoadScene("2D");
    }
}
