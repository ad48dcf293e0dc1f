/*
 * Sets up a level: eight obstacles are stacked at fixed vertical spacing, and the stored best
 * score and level numbers are shown. Each frame the progress slider is updated from the player's
 * height. BallControl writes the level and score to PlayerPrefs and uses GameOver, GameStarted and
 * the UI fields through Instance. Replay reloads the current scene and clears the stored score
 * only after a loss.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Facebook.Unity;


public class GameManager : MonoBehaviour
    {
    public static GameManager Instance { get; set; }
    public bool GameOver = false;
    
    public GameObject GamPanelOver;
    public Slider Distance;
    public Transform Player;
    public Text LevelNow;
    public Text LevelNext;
    public GameObject[] obstacles;
    Vector3 spawnPos;
    private Vector3 Offset;
    public float offsetToAdd;
    public bool GameStarted;
    
    public Text PercentCompleted;

    public Text scoreText;
    public Text HighScore;

    public string currentLevel;
    public string NextLevel;
    public GameObject Shop;
    public GameObject Settings ;
    private bool pressed = false;
    /// <summary>
    /// The height of the next spawned obstacle; it starts at -2 and rises by offsetToAdd with each
    /// spawn.
    /// </summary>
    private float offset = -2;





    void Start()
        {
        instantiateObstacles();
       
        HighScore.text = "Best: "+ PlayerPrefs.GetInt("highScore").ToString();

        LevelNow.text = PlayerPrefs.GetInt("currentLevel").ToString();
        LevelNext.text = (PlayerPrefs.GetInt("currentLevel") + 1).ToString();
        Application.targetFrameRate = 45;
        Distance.value = Mathf.Abs(Player.position.y / 41.1f);
        Instance = this;
        }
    void Update()
        {
            // Recomputed every frame; Mathf.Abs keeps the slider value from going negative.
            Distance.value = Mathf.Abs((Player.position.y-3)/112.1f);
        }

    
    public void Replay()
        {
        if (BallControl.Instance.lost == true)
            {
            PlayerPrefs.SetInt("score" , 0);
            }
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        }
    void instantiateObstacles()
        {
        
        for (int i = 0; i < 8; i++)
            {
            GameObject obs;
            // The pool grows with the level. For example, at level 2 with six prefabs, indices 0
            // to 2 are picked; from level Length-1 upward, every prefab can be picked.
            if (PlayerPrefs.GetInt("currentLevel") < obstacles.Length - 1)
                {
                obs = obstacles[Random.Range(0, PlayerPrefs.GetInt("currentLevel") + 1)];
                
                }
            else
                {
                obs = obstacles[Random.Range(0, obstacles.Length)];
                }
            
            // The prefab's own x and z are kept; only the height comes from offset.
            Instantiate(obs, new Vector3(obs.transform.position.x, offset, obs.transform.position.z), Quaternion.identity);
            offset += offsetToAdd;



            }
        }
    public void openShop()
        {
        Shop.SetActive(true);
        }
    public void closeShop()
        {
        Shop.SetActive(false);
        }
    public void openInsta()
        {
        Application.OpenURL("https://social.example/studio/");
        }
    /// <summary>
    /// Each call flips the panel's visibility and the pressed flag together.
    /// </summary>
    public void showSettings()
        {
        if (pressed == false)
            {
            Settings.SetActive(true);
            pressed = true;
            }
        else
            {
            Settings.SetActive(false);
            pressed = false;
            }
        }
    }
