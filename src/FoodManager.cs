/*
 * Puts food in two distinct random bowls at start, then checks each frame whether the cat is
 * within 2 units of a bowl whose "Food" child is active. Eating hides that food, gives the cat 80
 * stamina through Cat.RecoverStamina, plays a clip on the cat's AudioSource that is stopped after
 * 3 seconds, and schedules RespawnFood after foodRespawnTime. A respawn reactivates food in the
 * first bowl, in array order, whose Food child is inactive.
 */
using UnityEngine;

public class FoodManager : MonoBehaviour
{
    [Header("Bowl and Food")]
    public GameObject[] bowls; // 그릇 배열
    public GameObject cat; // 고양이 오브젝트
    public float foodRespawnTime = 5f; // 음식 재생성 시간

    private GameObject[] selectedBowls; // 활성화된 그릇 배열

    [Header("Cat Eating Sound")]
    public AudioClip eatingSound; // 고양이 먹는 소리

    void Start()
    {
        selectedBowls = new GameObject[2];
        ActivateRandomFoodOnBowls();
    }

    void Update()
    {
        CheckCatNearFood();
    }

    void ActivateRandomFoodOnBowls()
    {
        int[] randomBowlIndices = GetRandomBowlIndices(2);
        foreach (int index in randomBowlIndices)
        {
            if (index >= 0 && index < bowls.Length)
            {
                Transform foodChild = bowls[index].transform.Find("Food");
                if (foodChild != null)
                {
                    foodChild.gameObject.SetActive(true);
                }
                else
                {
                    Debug.LogWarning($"Bowl {bowls[index].name}에 Food 자식이 없습니다.");
                }
            }
        }
    }

    void CheckCatNearFood()
    {
        foreach (GameObject bowl in bowls)
        {
            Transform foodChild = bowl.transform.Find("Food");
            // Only the distance from the bowl's root to the cat counts; the Food child's own
            // position is ignored.
            if (foodChild != null && foodChild.gameObject.activeSelf && Vector3.Distance(bowl.transform.position, cat.transform.position) < 2f)
            {
                foodChild.gameObject.SetActive(false);
                cat.GetComponent<Cat>().RecoverStamina(80f); // 스태미나 회복
                PlayEatingSound(); // 고양이 먹는 소리 재생
                // Each meal schedules its own Invoke, so two meals within foodRespawnTime queue
                // two respawns.
                Invoke("RespawnFood", foodRespawnTime);
                // At most one bowl is eaten per frame, so two bowls in reach take two frames.
                break;
            }
        }
    }

    void PlayEatingSound()
    {
        AudioSource catAudioSource = cat.GetComponent<AudioSource>();
        if (catAudioSource != null && eatingSound != null)
        {
            catAudioSource.PlayOneShot(eatingSound);
            StartCoroutine(StopEatingSoundAfterDelay(catAudioSource, 3f)); // 3초 후 소리 끄기
        }
        else
        {
            Debug.LogWarning("Cat에 AudioSource가 없거나, EatingSound가 설정되지 않았습니다.");
        }
    }

    System.Collections.IEnumerator StopEatingSoundAfterDelay(AudioSource audioSource, float delay)
    {
        yield return new WaitForSeconds(delay);
        audioSource.Stop();
    }

    void RespawnFood()
    {
        // Example: bowls A, B, C with only A holding food after the cat ate from B; the respawn
        // goes to B, the first empty bowl in array order, even if C was empty longer.
        GameObject emptyBowl = FindEmptyBowl();
        if (emptyBowl != null)
        {
            Transform foodChild = emptyBowl.transform.Find("Food");
            if (foodChild != null)
            {
                foodChild.gameObject.SetActive(true);
            }
        }
    }

    GameObject FindEmptyBowl()
    {
        foreach (GameObject bowl in bowls)
        {
            Transform foodChild = bowl.transform.Find("Food");
            if (foodChild != null && !foodChild.gameObject.activeSelf)
            {
                return bowl;
            }
        }
        return null;
    }

    int[] GetRandomBowlIndices(int count)
    {
        int[] indices = new int[count];
        // Needs bowls.Length to be at least count; otherwise no unused index exists and the
        // do-while keeps looping.
        for (int i = 0; i < count; i++)
        {
            int randomIndex;
            do
            {
                randomIndex = Random.Range(0, bowls.Length);
            } while (System.Array.IndexOf(indices, randomIndex, 0, i) >= 0);

            indices[i] = randomIndex;
        }
        return indices;
    }
}
