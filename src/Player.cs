/*
 * Controls the player, whose arrow keys or touches on either half of the screen step it one lane.
 * Catching a note through its trigger collider scores, plays the note's sound slice and spawns a
 * random musical-note effect. A streak of perfect catches in PerfectHit drives the Manager's combo
 * flags each frame. The class also starts the Apptutti SDK and wraps its banner, rewarded video,
 * more-games and exit calls, hiding and restoring scene objects around the video.
 */
using com.apptutti.sdk;
using UnityEngine;

public class Player : MonoBehaviour
{
    private Touch touch;
    private Vector3 left = new Vector3(-1.5f, 0, 0);
    private Vector3 right = new Vector3(1.5f, 0, 0);
    public float transverseSpeed = 10f;
    public GameObject perfectTxt;
    int width;
    float time;
    public int PerfectHit;
    public GameObject Manager, Guitarist;

    public GameObject[] thingsToHide;
    public GameObject Dancer;
    public GameObject ResultPannel;
    Animator Dance;

    void Start()
    {
        Dance = Dancer.GetComponent<Animator>();
        // Half the screen width in pixels; a touch exactly on it moves neither way.
        width = Screen.width / 2;
        InitializeSDK();
    }

    public void InitializeSDK()
    {
        ApptuttiSDK.GetInstance().Init(new IInitListener(userInfo => { Debug.Log(""); }, Debug.Log));
    }

    public void ShowBanner()
    {
        Debug.Log("Banner Ad Showing !");
        ApptuttiSDK.GetInstance().BannerAd();
    }

    public void ShowInterstitial()
    {
        Hide();
        Debug.Log("Interstitial Showing");
        // The ad listener hides the scene again on its first callback and restores it with Show on
        // its second.
        ApptuttiSDK.GetInstance()
            .RewardedVideoAd(new IAdsListener(
                () => Hide(),
                () => Show())
            );
    }

    public void ShowMoreGames()
    {
        ApptuttiSDK.GetInstance().MoreGame();
    }

    public void Hide()
    {
        foreach (GameObject thing in thingsToHide)
        {
            thing.SetActive(false);
        }

        Dancer.GetComponent<SpriteRenderer>().enabled = false;
    }

    public void Show()
    {
        // Show re-enables the dancer's Animator as well as its renderer, while Hide only disables
        // the renderer.
        Dancer.GetComponent<Animator>().enabled = true;
        Dancer.GetComponent<SpriteRenderer>().enabled = true;
        foreach (GameObject thing in thingsToHide)
        {
            thing.SetActive(true);
        }

        ResultPannel.SetActive(false);
    }


    public void ExitSdk()
    {
        Debug.Log("Escape key was pressed.");
        if (ApptuttiSDK.GetInstance().ShouldUseSDKExit())
        {
            ApptuttiSDK.GetInstance().Exit();
        }
        else
        {
            Debug.Log("Game exit");
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            MoveRight();
        }

        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            MoveLeft();
        }

        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                touch = Input.GetTouch(0);

                if (touch.position.x < width)
                {
                    MoveLeft();
                }

                if (touch.position.x > width)
                {
                    MoveRight();
                }
            }
        }

        // Streak thresholds: 5 to 7 perfect catches set combo (x2), 8 or more switch to combo3
        // (x3), and 0 clears both. Values from 1 to 4 leave the flags as they were.
        if (PerfectHit >= 5 && PerfectHit < 8)
        {
            Manager.GetComponent<Manager>().combo = true;
        }

        if (PerfectHit >= 8)
        {
            Manager.GetComponent<Manager>().combo = false;
            Manager.GetComponent<Manager>().combo3 = true;
        }

        if (PerfectHit == 0)
        {
            Manager.GetComponent<Manager>().combo = false;
            Manager.GetComponent<Manager>().combo3 = false;
        }
    }

    void MoveRight()
    {
        // Steps are 1.5 units. With lanes at -1.5, 0, 1.5, 3 and 4.5, these bounds refuse moving
        // right from 4.5 and moving left from -1.5.
        if (transform.position.x < 4.3f)
        {
            transform.position = transform.position + right;
            Guitarist.GetComponent<Transform>().rotation = Quaternion.Euler(0, 0, 0);
        }
    }

    void MoveLeft()
    {
        if (transform.position.x > -1.3)
        {
            transform.position = transform.position + left;
            Guitarist.GetComponent<Transform>().rotation = Quaternion.Euler(0, 180, 0);
        }
    }

    void FixedUpdate()
    {
    }

    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.tag == "note")
        {
            // The catch is scored before the streak updates, so it uses the multiplier from the
            // previous frame.
            Manager.GetComponent<Manager>().Score();
            col.gameObject.GetComponent<AudioSource>().Play();

            col.gameObject.GetComponent<MeshRenderer>().enabled = false;
            // Stopping the note keeps it from reaching z = -10 and being counted as a miss during
            // the 1.2 seconds before it is destroyed.
            col.gameObject.GetComponent<Note>().speed = 0;
            Destroy(col.gameObject, 1.2f);
            GameObject n = Manager.GetComponent<Manager>().musicalNotes[
                Random.Range(0, Manager.GetComponent<Manager>().musicalNotes.Length)];

            if (!Dance.enabled)
            {
                Dance.enabled = true;
            }

            // A catch counts as perfect when the note is still beyond z = 1.7 on contact; any
            // later catch resets the streak to 0.
            if (col.gameObject.transform.position.z > 1.7f)
            {
                PerfectHit++;
                perfectTxt.GetComponent<perfectTxtScript>().perfect = true;
            }
            else
            {
                PerfectHit = 0;
                perfectTxt.GetComponent<Animator>().SetBool("perfect", false);
            }

            Destroy(Instantiate(n, col.gameObject.transform.position, Quaternion.identity), 1);
        }
    }
}
