/*
 * Runs a round. Three timers advance every frame, and the current phase method spawns enemies
 * whenever a timer exceeds its pace, then returns the next phase. Phases cycle 1→2→3→4→1, and each
 * full cycle raises levelCount, which picks a faster pace row. When the house's hp reaches zero,
 * the result phase shows scores once and hands control to an idle phase.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class gamemanager : MonoBehaviour
{
    public Player player;
    public Player house;
    public Transform[] spownPoint;
    /// <summary>
    /// Index 0 drives most spawning, index 1 is read only by scene3, and index 2 times how long
    /// each phase lasts.
    /// </summary>
    float[] timeElapsed;
    public GameObject[] enemys;

    public Canvas pauseUI;
    public Canvas resultUI;

    public Text KillMonsterCountText, ScoreText, HighScoreText;
    public Text resultText;

    public int levelCount;
    /// <summary>
    /// Maps levelCount 0–14 to a row of spownPace. For example, levelCount 5 gives row 2 = {3, 4,
    /// 9}, so one enemy type spawns every 3 s, another every 4 s, and each phase lasts 9 s.
    /// </summary>
    int[] level = { 0, 0, 1, 1, 1, 2, 2, 2, 2, 3, 3, 3, 3, 3, 4 };
    float[,] spownPace = { { 7, 8, 20} , { 5, 6, 15}, { 3, 4, 9 },
                                 { 2, 3, 6 }, { 1, 2, 5 } };

    public GameObject enemyParent;

    public AudioSource gameAudioSource;


    void Start()
    {
        scene = scene1;

        Time.timeScale = 1;

        timeElapsed = new float[3];

        Spown(0, 1);
        Spown(0, 2);
        Spown(1, 0);
    }

    void Update()
    {
        for (int i = 0; i < timeElapsed.Length; i++)
        {
            timeElapsed[i] += Time.deltaTime * Time.timeScale;
        }

        // The sleep check keeps result from running again after it has finished.
        if (house.GetHp() <= 0 && scene != sleep)
        {
            scene = result;
        }

        // Timers are all multiplied by timeScale, so pausing (timeScale 0) freezes both spawning
        // and phase changes.
        scene = scene();
    }

    public void BackTitle()
    {
        SceneManager.LoadScene("Title");
    }

    public void pauseStart()
    {
        pauseUI.gameObject.SetActive(true);

        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;

        Time.timeScale = 0;
    }

    public void pauseEnd()
    {
        pauseUI.gameObject.SetActive(false);

        Cursor.lockState = CursorLockMode.Locked;

        Time.timeScale = 1;
    }

    delegate Scene Scene();

    Scene scene;

    Scene result()
    {
        pauseUI.gameObject.SetActive(false);

        resultUI.gameObject.SetActive(true);

        KillMonsterCountText.text = "討伐数 : " + player.GetKillmonsterCount();
        ScoreText.text = "スコア : " + player.GetPoint();

        // The stored best score only ever goes up, and Save writes it right away.
        int HighScore = PlayerPrefs.GetInt("HighScore", 0);

        if(player.GetPoint() > HighScore)
        {
            HighScore = player.GetPoint();
            PlayerPrefs.SetInt("HighScore", HighScore);
            PlayerPrefs.Save();
        }

        HighScoreText.text = "ハイスコア : " + HighScore;

        if (player.GetPoint() > 5000)
        {
            resultText.text = "よく頑張った。君のおかげで、地上の制圧は免れた。";
        }
        else if(player.GetPoint() > 1500)
        {
            resultText.text = "世界は救えたが、日本は制圧されてしまった。もう少し頑張って欲しかった";
        }
        else
        {
            resultText.text = "地上は制圧されてしまった。まあ、君には荷が重すぎたのかもしれないな";
        }

        Cursor.visible = true;
        Cursor.lockState = CursorLockMode.None;

        Time.timeScale = 0;

        gameAudioSource.Stop();

        Destroy(player.gameObject.GetComponent<UnityStandardAssets.Characters.FirstPerson.FirstPersonController>());

        // Returning sleep makes this phase run exactly once.
        return sleep;
    }


    Scene sleep()
    {
        return sleep;
    }

    Scene scene1()
    {
        // Random.Range with int arguments excludes the upper bound, so this picks spawn points
        // 0–3.
        if (Pace(0, spownPace[level[levelCount], 0]))
        {
            Spown(0, Random.Range(0, 4));
        }

        if (Pace(2, spownPace[level[levelCount], 2]))
        {
            return scene2;
        }
        return scene1;
    }

    Scene scene2()
    {
        if (Pace(0, spownPace[level[levelCount], 1]))
        {
            Spown(1, Random.Range(0, 3));
        }

        if (Pace(2, spownPace[level[levelCount], 2]))
        {
            return scene3;
        }
        return scene2;
    }

    Scene scene3()
    {
        if (Pace(0, spownPace[level[levelCount], 0]))
        {
            Spown(0, Random.Range(0, 4));
        }

        // Timer 1 keeps growing through the other phases, so it usually fires on scene3's first
        // frame.
        if (Pace(1, spownPace[level[levelCount], 1]))
        {
            Spown(1, Random.Range(0, 4));
        }

        if (Pace(2, spownPace[level[levelCount], 2]))
        {
            return scene4;
        }
        return scene3;
    }

    Scene scene4()
    {
        if (Pace(0, spownPace[level[levelCount], 2]))
        {
            Spown(2, 3);
        }

        if (Pace(2, spownPace[level[levelCount], 2]))
        {
            // Capped at 14, the last entry of level, so the row index never leaves the table.
            levelCount = Mathf.Min(14, levelCount + 1);

            if(levelCount == 2 || levelCount == 6 || levelCount == 12)
            {
                // These extra waves use spawn point 4, so spownPoint needs at least five entries.
                Spown(0, 4);
                Spown(0, 4);
                Spown(1, 4);
            }

            return scene1;
        }
        return scene4;
    }

    /// <summary>
    /// Each spawned enemy gets the shared house and player references and is parented under
    /// enemyParent.
    /// </summary>
    void Spown(int ENum, int PNum)
    {
        var enemy = Instantiate(enemys[ENum], spownPoint[PNum].position, transform.rotation);
        enemy.GetComponent<EnemyBase>().house = house;
        enemy.GetComponent<EnemyBase>().player = player;

        enemy.transform.parent = enemyParent.transform;
    }

    /// <summary>
    /// Resets to 0 rather than subtracting v, so any overshoot past v is dropped.
    /// </summary>
    bool Pace(int Num, float v)
    {
        if (timeElapsed[Num] > v)
        {
            timeElapsed[Num] = 0;
            return true;
        }
        return false;
    }
}
