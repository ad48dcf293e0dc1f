/*
 * Runs the player's ball: each tap bounces it up at a fixed speed, and it takes one of four random
 * colors. Points come from tapping at least 1.2 s after the last tap and from touching an obstacle
 * whose tag matches the ball's color; any other tag ends the run. The running score is kept in
 * PlayerPrefs under "score" and copied to GameManager's label every frame. Update and
 * OnCollisionEnter read and write GameManager.Instance's GameStarted and GameOver flags, and
 * startGameButton must run before taps do anything.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BallControl : MonoBehaviour
    {
    /// <summary>
    /// Assigned in Start; Obsc reads currentColor and GameManager reads lost through it.
    /// </summary>
    public static BallControl Instance { get; set; }
    private Rigidbody rb;
    /// <summary>
    /// Indexed 0 for a bounce, 1 for a color match and 2 for a win, so the object needs at least
    /// three AudioSource components.
    /// </summary>
    private AudioSource[] audio;
    public float forceUp;
    public Material mat;
    public Color[] colors;
    public GameObject LevelUp;
    private int score = 0;
    public GameObject pointsScore;
    private TrailRenderer lineMate;
    private Material[] lineMaterials;
    private bool canBounce = true;
    /// <summary>
    /// Set by randomColor to "Red", "Green", "Blue" or "Yellow"; obstacle tags are compared against
    /// it.
    /// </summary>
    public string currentColor = string.Empty;
    private float timePress = 0;
    public Vector3 currentPos;
    public GameObject bottomPanel;
    public GameObject StartButtonMate;
    public GameObject Hint;
    public bool lost = false;
    // Start is called before the first frame update
    void Start()
    {
        audio = GetComponents<AudioSource>();
        lineMaterials = GetComponent<TrailRenderer>().materials;
        lineMate = GetComponent<TrailRenderer>();
        Instance = this;
        mat = GetComponent<Renderer>().material;
        // lineMate and mat are assigned above because randomColor writes the color of both.
        randomColor();
        
        print(lineMaterials);
        rb = GetComponent<Rigidbody>();
    }

    // Update is called once per frame
    void Update()
        {
        currentPos = transform.position;
        if (GameManager.Instance.GameStarted == true)
            {
            // The timer runs only after the game has started, so time spent on the start screen
            // does not count toward the tap bonus.
            timePress += Time.deltaTime;
            }
        if (Input.GetMouseButtonDown(0) && canBounce == true && GameManager.Instance.GameOver == false && GameManager.Instance.GameStarted == true)
            {
            // Example: a tap 1.5 s after the previous one adds 16 to both the local and the stored
            // score, while a tap at 0.8 s adds nothing. Both taps still reset the timer.
            if (timePress >= 1.2 )
                {
                score += 16;
                PlayerPrefs.SetInt("score", PlayerPrefs.GetInt("score") + 16);
                pointsScore.GetComponent<TextMesh>().text = "+16";
                // pointsScore acts as a template: its text is set first so the spawned copy shows
                // "+16", 40 units below the ball.
                Instantiate(pointsScore, new Vector3(transform.position.x, transform.position.y -40, transform.position.z), Quaternion.identity);
                }
            print(timePress);
            timePress = 0;
            
            
            // Velocity is replaced, not added to, so every bounce starts at the same upward speed
            // however fast the ball was falling.
            rb.velocity = (Vector3.up* forceUp);

            audio[0].Play();
            }
        GameManager.Instance.scoreText.text = PlayerPrefs.GetInt("score").ToString();
        }

    private void OnCollisionEnter(Collision collision)
        {

        
        // Tags are tested in order: the current color first, then "Win", then "Hint". Anything
        // else, including an obstacle of a different color, ends the run.
        if (collision.gameObject.tag == currentColor)
            {
            score += 8;
            PlayerPrefs.SetInt("score", PlayerPrefs.GetInt("score") + 8);
            audio[1].Play();
            pointsScore.GetComponent<TextMesh>().text = "+8";
            // The color changes after a 0.3 s delay, so the obstacle's own check in this same
            // contact still compares against the old color.
            StartCoroutine("waitCoroutineForColor");
            Instantiate(pointsScore, new Vector3(transform.position.x, transform.position.y - 40, transform.position.z), Quaternion.identity);
            }
        else if (collision.gameObject.tag == "Win" )
            {
            // The stored level goes up by one; GameManager reads it on the next scene load to
            // choose obstacles and level labels.
            PlayerPrefs.SetInt("currentLevel", PlayerPrefs.GetInt("currentLevel") + 1);
            audio[2].Play();
            GameManager.Instance.GameOver = true;
            LevelUp.SetActive(true);
            if (PlayerPrefs.GetInt("score") > PlayerPrefs.GetInt("highScore") )
                {
                PlayerPrefs.SetInt("highScore", PlayerPrefs.GetInt("score"));
                }
           
            }
        else if (collision.gameObject.tag == "Hint")
            {
            // Sets the stored score to 0 and freezes the ball by making it kinematic, but does not
            // set lost.
            PlayerPrefs.SetInt("score", 0);
            Hint.SetActive(true);
            rb.velocity = Vector3.zero;
            rb.isKinematic = true;
            GameManager.Instance.GameOver = true;
            }
        else
            {
            if (PlayerPrefs.GetInt("score") > PlayerPrefs.GetInt("highScore"))
                {
                PlayerPrefs.SetInt("highScore", PlayerPrefs.GetInt("score"));
                }
            rb.velocity = Vector3.zero;
            rb.isKinematic = true;
            GameManager.Instance.GameOver = true;
            // The slider fraction becomes a whole percent; for example, 0.437 shows as "43%
            // Completed" because the int cast truncates.
            GameManager.Instance.PercentCompleted.text = ((int)(GameManager.Instance.Distance.value * 100)).ToString() + "% Completed"  ;
            GameManager.Instance.GamPanelOver.SetActive(true);
            // GameManager.Replay checks this flag to clear the stored score before reloading.
            lost = true;
            }
        }
    /// <summary>
    /// Random.Range with int bounds excludes the maximum, so rand is 0 to 3 and colors needs at
    /// least four entries. Ball, trail and popup template all get the same color.
    /// </summary>
    public void randomColor()
        {
        int rand = Random.Range(0, 4);
        switch (rand)
            {
            case (0):
                mat.color = colors[0];
                lineMate.material.color = colors[0];
                pointsScore.GetComponent<TextMesh>().color = colors[0];
                currentColor = "Red";
                break;
            case (1):
                mat.color = colors[1];
                lineMate.material.color = colors[1];
                pointsScore.GetComponent<TextMesh>().color = colors[1];
                currentColor = "Green";
                break;
            case (2):
                mat.color = colors[2];
                lineMate.material.color = colors[2];
                pointsScore.GetComponent<TextMesh>().color = colors[2];
                currentColor = "Blue";
                break;
            case (3):
                mat.color = colors[3];
                lineMate.material.color = colors[3];
                pointsScore.GetComponent<TextMesh>().color = colors[3];
                currentColor = "Yellow";
                break;
            default:
                mat.color = Color.white;
                currentColor = "White";
                break;
            }
        }
    /// <summary>
    /// Runs on unscaled real time, so the delay does not depend on Time.timeScale.
    /// </summary>
    IEnumerator waitCoroutineForColor()
        {
        yield return new WaitForSecondsRealtime(0.3f);
        randomColor();
        }
    /// <summary>
    /// Meant for the start button: it enables gravity and gives the first bounce, then hides the
    /// start UI.
    /// </summary>
    public void startGameButton()
        {
        GameManager.Instance.GameStarted = true;
        rb.useGravity = true;
        rb.velocity = (Vector3.up * forceUp );
        bottomPanel.SetActive(false);
        StartButtonMate.SetActive(false);
        }
    }
