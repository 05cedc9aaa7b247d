/*
 * Drives the cat player every frame: the vertical input axis moves it along its facing, the
 * horizontal axis turns it, and Left Shift jumps while it touches Ground-tagged colliders. Moving
 * drains stamina, which is kept between 0 and 100, mirrored to a slider, and lowers moveSpeed to 1
 * at or below 30. FoodManager refills it through RecoverStamina.
 */
using UnityEngine;
using UnityEngine.UI;

public class Cat : MonoBehaviour
{
    [Header("Info")]
    public float moveSpeed = 5f;
    public float jumpPower = 3f;
    public float rotateSpeed = 100f;

    public float stamina = 100f; // 초기 스태미나 100
    public float staminaDrainRate; // 초당 감소량

    [Header("Reference")]
    public Slider staminaSlider;
    public GameManager gameManager; // GameManager 참조

    public AudioClip[] jumpSounds;

    private AudioSource audioSource;
    private Camera mainCamera;
    private Rigidbody rb;
    private bool isGrounded;
    private bool isMove;
    /// <summary>
    /// Starting ten seconds in the past lets the very first jump play a sound even at Time.time 0.
    /// </summary>
    private float lastJumpTime = -10f;

    void Start()
    {
        mainCamera = Camera.main;
        rb = GetComponent<Rigidbody>();
        audioSource = GetComponent<AudioSource>(); // AudioSource 초기화

        if (staminaSlider != null)
        {
            staminaSlider.value = stamina; // 초기 UI 동기화
        }
    }

    /// <summary>
    /// Order matters: movement sets isMove before ManageStamina reads it, and speed is adjusted
    /// after the drain, so a new speed applies on the next frame's move.
    /// </summary>
    void Update()
    {
        HandleCharacterMovement();
        HandleCameraRotation();
        HandleJump();

        ManageStamina();
        UpdateStaminaUI();
        AdjustMoveSpeedBasedOnStamina();
    }

    void UpdateStaminaUI()
    {
        if (staminaSlider != null)
        {
            staminaSlider.value = stamina; // 슬라이더 값 갱신
        }
    }

    void HandleCharacterMovement()
    {
        float vertical = Input.GetAxis("Vertical");
        Vector3 forward = transform.forward * vertical;

        if (vertical != 0.0f)
        {
            isMove = true;
        }
        else
        {
            isMove = false;
        }

        // 캐릭터 이동
        transform.Translate(forward * moveSpeed * Time.deltaTime, Space.World);
    }

    void HandleCameraRotation()
    {
        float horizontal = Input.GetAxis("Horizontal") * rotateSpeed * Time.deltaTime;

        transform.Rotate(0, horizontal, 0, Space.World);
    }


    void HandleJump()
    {
        if (Input.GetKeyDown(KeyCode.LeftShift) && isGrounded)
        {
            // Only the vertical component is replaced, so horizontal velocity is kept; the jump
            // itself has no cooldown.
            rb.linearVelocity = new Vector3(rb.linearVelocity.x, jumpPower, rb.linearVelocity.z);

            // The 10-second check throttles only the clip: jumps at 0s and 4s both launch, but
            // only the first plays a sound.
            if (Time.time - lastJumpTime >= 10f)
            {
                lastJumpTime = Time.time; // 마지막 점프 시간 갱신

                // 점프 음성 출력
                if (jumpSounds.Length > 0 && audioSource != null)
                {
                    AudioClip clip = jumpSounds[Random.Range(0, jumpSounds.Length)];
                    audioSource.PlayOneShot(clip);
                }
            }
        }
    }

    void ManageStamina()
    {
        if (isMove)
        {
            // With staminaDrainRate 10, five seconds of moving costs 50 stamina; standing still
            // costs nothing, and nothing here regenerates it.
            stamina -= staminaDrainRate * Time.deltaTime; // 초당 스태미나 감소

            if (stamina < 0f) // 스태미나가 0 이상으로 유지
            {
                stamina = 0f;
            }
        }
    }

    void AdjustMoveSpeedBasedOnStamina()
    {
        // Overwrites moveSpeed every frame, so any inspector value is replaced by 1 or 5 after the
        // first Update.
        if (stamina <= 30)
        {
            moveSpeed = 1f;
        }
        else
            moveSpeed = 5f;
    }

    public void RecoverStamina(float amount)
    {
        // Example: 40 plus 80 from a food bowl gives 120, which is clamped to 100.
        stamina += amount; // 스태미니 회복
        if (stamina > 100f) // 스태미나가 100을 초과하지 않도록
        {
            stamina = 100f;
        }
    }

    void OnCollisionStay(Collision other)
    {
        // Stay reasserts grounding on every physics step while in contact; Exit clears it once
        // contact with a Ground object ends.
        if (other.gameObject.CompareTag("Ground"))
        {
            isGrounded = true;
        }
    }

    void OnCollisionExit(Collision other)
    {
        if (other.gameObject.CompareTag("Ground"))
        {
            isGrounded = false;
        }
    }
}
