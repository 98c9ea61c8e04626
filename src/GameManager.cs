/*
 * Runs a single-scene ball-launch game: Start sets up screens and sound icons, then either opens
 * the main menu or starts play, depending on the static reloadGame flag. StartGamePlay spawns the
 * first ball and its counter text and schedules the first row. Each score point spawns a row and
 * lowers every row one slot; a row that reaches the last slot with an active object ends the game.
 * currentLevel and reloadGame are static, so they survive the LoadScene(0) reloads that the reload
 * methods use to restart. Coins, high score, chosen sprite and level unlocks persist in
 * PlayerPrefs keys.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class GameManager : MonoBehaviour
{
    public GameObject TankObject;
    public Vector3 InitialPosition;
    /// <summary>
    /// Row heights indexed by Row.currentYPositionNumber; a row whose index reaches the last entry
    /// is checked for game over.
    /// </summary>
    public float[] yPositions;

    public Text currentScoreText;
    public Text HighScoreText;

    public Text MainMenuCoinsText;
    public Text GamePlayCoinsText;
    public Text GameOverScreenCoinsText;

    public int currentScore;
    public int highScore;

    public float CurrentXPositionForMonster;

    public int ReachedBackToDownAfterRelease;

    public AudioClip BallObjectHitSound;

    public AudioSource AudioEffect;

    public GameObject Arrow;

    public GameObject[] PathInArrow;

    public Color[] StartColors;
    public Color[] NumberTextColors;

    public GameObject GamePlayEnvironment;

    public int numberOfCoins;

    public bool canDeletePowerUpsNow;

    public AudioClip ButtonClickSound;

    public bool canDragAndRelease;

    public GameObject MonsterHoldingBall;

    public GameObject GamePlayBG;

    public int[] scoreSets;

    /// <summary>
    /// Static, so it survives LoadScene(0); Start reads it to choose between StartGamePlay and
    /// OpenMainMenu.
    /// </summary>
    public static bool reloadGame;

    public static GameObject SpawnPoolObject;

    public GameObject SpawnPoolPrefab;

    public Color[] BallColors;

    /// <summary>
    /// Static for the same reason; it picks the starting score and the next target, and
    /// CheckForNextLevel advances it in memory before a reload.
    /// </summary>
    public static int currentLevel;

    public Text CurrentLevelText;

    public Sprite[] BallSprites;

    int tempNumberOfBalls;

    public GameObject LevelSelectionObejct;

    public GameObject BallPrefab;

    /// <summary>
    /// One counter text shared by all balls; it is reparented to the first ball between launches
    /// and shows the remaining count during one.
    /// </summary>
    public GameObject OnlyNumberOfTextUsed;

    public GameObject NumberOfTextPrefab;

    /// <summary>
    /// Units per second for MoveTowards when lowering rows.
    /// </summary>
    public float targetSpeed = 20;

    public int selectedSprite;

    public AudioClip CoinCollect;
    public AudioClip Laser;

    public Text NextLevelCoinsText;

    public GameObject RowPrefab;

    /// <summary>
    /// Used as a ring buffer by InstantiateAtInitialPosition, so its length caps how many rows are
    /// tracked for lowering.
    /// </summary>
    public GameObject[] InstantiatedRowPrefabs;

    int numberOfInstantiatedRowPrefabs;

    int tempObjectCount;

    public bool isrowMoving;

    public AudioClip GameOverSound;

    public GameObject GameOverScreen;

    /// <summary>
    /// While true, InstantiateAndLowerPrefabs spawns and lowers nothing.
    /// </summary>
    public bool isDead;

    public Text HighScoreTextInGameOver;
    public Text CurrentScoreTextInGameOver;

    int targetValueForThisLevel;
    public GameObject LevelCompletedPanel;

    /// <summary>
    /// Set from currentScore at level start and raised by IncreaseBallCount; the launch coroutine
    /// spawns numberOfBalls - 1 extra balls.
    /// </summary>
    public int numberOfBalls;

    public int tempLastReleasedNumberOfBalls;

    public GameObject FirstBall;

    public AudioClip BallPlusSound;

    public GameObject RowThatReachedTank;

    public GameObject OneMoreChanceButton;

    public GameObject HelpScreen;

    public GameObject GamePlayScreen;

    public Image SoundButton;

    public Image SoundButton1;

    public Sprite SoundOn;
    public Sprite SoundOff;

    public Image MusicOffLineObj;
    public Image MusicOffLineObj1;

    public GameObject PauseScreen;

    public AudioClip TapSound;

    public GameObject MainMenu;

    public GameObject BallSelection;

    public GameObject ShopScreen;

    public Text NumberOfCoinsText;

    public GameObject[] ShopSets;

    public GameObject NextFirstBall;

    /// <summary>
    /// Slot 0 holds the first ball and slots 1 to numberOfBalls - 1 hold launched copies, so the
    /// array must be longer than numberOfBalls - 1.
    /// </summary>
    public GameObject[] InstantiatedBallsInDragAndRelease;

    public static GameManager instance = null;
    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Maps level to starting score, which StartGamePlay also uses as the ball count: level 3 gives
    /// 75 balls. A level outside 1 to 20 leaves currentScore unchanged. Level 1 fails every test in
    /// the second chain, so its value stays 1.
    /// </summary>
    public void CheckAndSetCurrentScore()
    {
        if (currentLevel == 1)
        {
            currentScore = 1;
        }
        if (currentLevel == 2)
        {
            currentScore = 25;
        }
        else if (currentLevel == 3)
        {
            currentScore = 75;
        }
        else if (currentLevel == 4)
        {
            currentScore = 150;
        }
        else if (currentLevel == 5)
        {
            currentScore = 250;
        }
        else if (currentLevel == 6)
        {
            currentScore = 375;
        }
        else if (currentLevel == 7)
        {
            currentScore = 525;
        }
        else if (currentLevel == 8)
        {
            currentScore = 700;
        }
        else if (currentLevel == 9)
        {
            currentScore = 900;
        }
        else if (currentLevel == 10)
        {
            currentScore = 1125;
        }
        else if (currentLevel == 11)
        {
            currentScore = 1375;
        }
        else if (currentLevel == 12)
        {
            currentScore = 1650;
        }
        else if (currentLevel == 13)
        {
            currentScore = 1950;
        }
        else if (currentLevel == 14)
        {
            currentScore = 2275;
        }
        else if (currentLevel == 15)
        {
            currentScore = 2625;
        }
        else if (currentLevel == 16)
        {
            currentScore = 3000;
        }
        else if (currentLevel == 17)
        {
            currentScore = 3400;
        }
        else if (currentLevel == 18)
        {
            currentScore = 3825;
        }
        else if (currentLevel == 19)
        {
            currentScore = 4275;
        }
        else if (currentLevel == 20)
        {
            currentScore = 4750;
        }

    }

    // Use this for initialization
    void Start()
    {
        // Keeps the screen awake during play.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        LevelSelectionObejct.SetActive(false);
        OneMoreChanceButton.SetActive(true);
        numberOfCoins = PlayerPrefs.GetInt("numberOfCoins");
        MainMenuCoinsText.text = GamePlayCoinsText.text = GameOverScreenCoinsText.text = "" + numberOfCoins;
        canDeletePowerUpsNow = false;
        HelpScreen.SetActive(false);
        PauseScreen.SetActive(false);
        GameOverScreen.SetActive(false);
        MainMenu.SetActive(false);
        instance = this;
        Time.timeScale = 1;
        Application.targetFrameRate = 120;

        // Icons are set only for volume exactly 0 or 1; any other volume keeps the icons as placed
        // in the scene.
        if (AudioListener.volume == 0)
        {
            SoundButton.sprite = SoundOff;
            SoundButton1.sprite = SoundOff;
            SoundButton.color = Color.grey;
            SoundButton1.color = Color.grey;
        }
        else if (AudioListener.volume == 1)
        {
            SoundButton.sprite = SoundOn;
            SoundButton1.sprite = SoundOn;
            SoundButton.color = Color.white;
            SoundButton1.color = Color.white;
            MusicOffLineObj.enabled = false;
            MusicOffLineObj1.enabled = false;
        }

        // True after ReloadGamePlay, so a next-level or retry reload goes straight into play
        // instead of the menu.
        if (reloadGame)
        {
            StartGamePlay();
        }
        else
        {
            OpenMainMenu();
        }
    }

    #region Ball instantiation and Moving!

    /// <summary>
    /// Spawns the extra balls one per waitTime, counting down from numberOfBalls - 1 to 1; slot 0
    /// is set to FirstBall. With numberOfBalls 3 it waits, shows "x2" and spawns slot 2, then
    /// waits, shows "x1" and spawns slot 1. The counter is the tempNumberOfBalls field, not a
    /// local.
    /// </summary>
    public IEnumerator InstantiateAndGiveforceInDirection(Vector2 dir, float waitTime, Vector3 startPositionForBallPrefab)
    {
        tempNumberOfBalls = instance.numberOfBalls - 1;
        instance.InstantiatedBallsInDragAndRelease[0] = instance.FirstBall;

        while (tempNumberOfBalls > 0)
        {
            yield return new WaitForSeconds(waitTime);
            instance.OnlyNumberOfTextUsed.GetComponent<TextMesh>().text = "x" + tempNumberOfBalls;

            // A slot may still hold a ball from the previous launch; it is destroyed before the
            // new one takes its index.
            if (instance.InstantiatedBallsInDragAndRelease[tempNumberOfBalls] != null)
            {
                if (!instance.InstantiatedBallsInDragAndRelease[tempNumberOfBalls].GetComponent<Ball>().isFirstBall)
                {
                    // If the counter text is parented to the ball being destroyed, it is detached
                    // first so Destroy does not take the shared text with it.
                    if (instance.OnlyNumberOfTextUsed.transform.parent != instance.InstantiatedBallsInDragAndRelease[tempNumberOfBalls].transform)
                    {
                        Destroy(instance.InstantiatedBallsInDragAndRelease[tempNumberOfBalls]);
                    }
                    else
                    {
                        instance.OnlyNumberOfTextUsed.transform.parent = null;
                        Destroy(instance.InstantiatedBallsInDragAndRelease[tempNumberOfBalls]);
                    }
                }
            }
            instance.InstantiatedBallsInDragAndRelease[tempNumberOfBalls] = Instantiate(instance.BallPrefab, startPositionForBallPrefab, Quaternion.identity);
            instance.InstantiatedBallsInDragAndRelease[tempNumberOfBalls].GetComponent<Ball>().ApplyForce(dir);
            // Lets the ball know its slot in InstantiatedBallsInDragAndRelease.
            instance.InstantiatedBallsInDragAndRelease[tempNumberOfBalls].GetComponent<Ball>().PositionInArray = tempNumberOfBalls;
            tempNumberOfBalls -= 1;
        }

        // After one frame the counter is cleared and reattached to the first ball at the same
        // offset StartGamePlay uses.
        yield return 0;
        instance.OnlyNumberOfTextUsed.GetComponent<TextMesh>().text = string.Empty;
        instance.OnlyNumberOfTextUsed.transform.parent = instance.FirstBall.transform;
        instance.OnlyNumberOfTextUsed.transform.localPosition = new Vector3(-0.3f, 0.9f, 0);
    }

    #endregion

    public void OpenLevelSelection()
    {
        LevelSelectionObejct.SetActive(true);
        MainMenu.SetActive(false);
    }

    public void StartGamePlay()
    {
        // Must run before numberOfBalls = currentScore below, which copies the level's starting
        // score into the ball count.
        CheckAndSetCurrentScore();
        CurrentLevelText.text = "" + currentLevel;
        selectedSprite = PlayerPrefs.GetInt("selectedSprite");
        Arrow.SetActive(false);
        HelpScreen.SetActive(false);
        PauseScreen.SetActive(false);
        LevelSelectionObejct.SetActive(false);
        GameOverScreen.SetActive(false);
        isDead = false;
        canDeletePowerUpsNow = false;
        // The first ball starts at y -6.8.
        FirstBall = Instantiate(BallPrefab, Vector3.up * -6.8f, Quaternion.identity);
        FirstBall.GetComponent<Ball>().isFirstBall = true;
        OnlyNumberOfTextUsed = Instantiate(NumberOfTextPrefab, Vector3.zero, Quaternion.identity);
        OnlyNumberOfTextUsed.transform.parent = FirstBall.transform;
        OnlyNumberOfTextUsed.transform.localPosition = new Vector3(-0.3f, 0.9f, 0);

        MainMenu.SetActive(false);
        GamePlayScreen.SetActive(true);
        GamePlayBG.SetActive(true);
        GamePlayEnvironment.SetActive(true);
        numberOfBalls = currentScore;
        FirstBall.GetComponent<Ball>().SetText();
        FirstBall.GetComponent<Ball>().isFirstBall = true;

        highScore = PlayerPrefs.GetInt("highScore");
        HighScoreText.text = "" + highScore;
        HighScoreTextInGameOver.text = "BEST " + highScore;
        currentScoreText.text = CurrentScoreTextInGameOver.text = "" + currentScore;
        numberOfInstantiatedRowPrefabs = 0;

        numberOfCoins = PlayerPrefs.GetInt("numberOfCoins");
        GamePlayCoinsText.text = "" + numberOfCoins;

        AudioEffect.PlayOneShot(ButtonClickSound);

        // The first row comes after a 0.1 s delay through Invoke, which checks isDead when it
        // fires.
        Invoke("InstantiateAndLowerPrefabs", 0.1f);

    }

    /// <summary>
    /// Saves the incremented count and reads it back, so the texts show the stored value.
    /// </summary>
    public void IncreaseNumberOfCoins()
    {

        numberOfCoins += 1;

        PlayerPrefs.SetInt("numberOfCoins", numberOfCoins);

        numberOfCoins = PlayerPrefs.GetInt("numberOfCoins");

        AudioEffect.PlayOneShot(CoinCollect, 1);

        GamePlayCoinsText.text = "" + numberOfCoins;

        NextLevelCoinsText.text = "" + numberOfCoins;

    }

    /// <summary>
    /// Writes the new row into the next slot and wraps the index to 0 at the end. With 10 slots,
    /// the 11th row replaces the reference in slot 0 without destroying the earlier row. The suffix
    /// " : n" on the name records the slot.
    /// </summary>
    public void InstantiateAtInitialPosition()
    {
        InstantiatedRowPrefabs[numberOfInstantiatedRowPrefabs] = Instantiate(RowPrefab, InitialPosition, Quaternion.identity);
        InstantiatedRowPrefabs[numberOfInstantiatedRowPrefabs].name += " : " + numberOfInstantiatedRowPrefabs;
        numberOfInstantiatedRowPrefabs += 1;
        if (numberOfInstantiatedRowPrefabs == InstantiatedRowPrefabs.Length) { numberOfInstantiatedRowPrefabs = 0; }
    }

    /// <summary>
    /// Starts one coroutine per tracked row, so all rows move at once.
    /// </summary>
    public void LowerAllRowPrefabs()
    {
        for (int i = 0; i < InstantiatedRowPrefabs.Length; i++)
        {
            if (InstantiatedRowPrefabs[i] != null)
            {
                StartCoroutine(MoveToNextYPosition(InstantiatedRowPrefabs[i]));
            }
        }
    }

    /// <summary>
    /// Lowers a row by one slot after 0.1 s. isrowMoving is shared by all these coroutines, so the
    /// first one to finish clears it while others may still run.
    /// </summary>
    IEnumerator MoveToNextYPosition(GameObject rowObject)
    {
        isrowMoving = true;
        yield return new WaitForSeconds(0.1f);
        // A row already at the last index does not move, but its index still goes up below.
        if ((rowObject.GetComponent<Row>().currentYPositionNumber + 1) < yPositions.Length)
        {
            float targetYpos = yPositions[rowObject.GetComponent<Row>().currentYPositionNumber + 1];

            // MoveTowards lands exactly on the target, so the equality test ends the loop; with
            // targetSpeed 20 a 1.5-unit step takes about 0.075 s.
            while (rowObject.transform.position.y != targetYpos)
            {
                rowObject.transform.position = Vector3.MoveTowards(rowObject.transform.position, new Vector3(rowObject.transform.position.x, targetYpos, rowObject.transform.position.z), targetSpeed * Time.deltaTime);
                yield return 0;
            }
            yield return 0;
        }

        rowObject.GetComponent<Row>().currentYPositionNumber += 1;

        // With 8 entries in yPositions, a row moving from index 6 to 7 reaches this check. Every
        // entry in InstantiatedObjectsInRow must be non-null for activeInHierarchy to be read.
        if (rowObject.GetComponent<Row>().currentYPositionNumber == (yPositions.Length - 1))
        {
            tempObjectCount = 0;

            for (int j = 0; j < rowObject.GetComponent<Row>().InstantiatedObjectsInRow.Length; j++)
            {
                if (rowObject.GetComponent<Row>().InstantiatedObjectsInRow[j].activeInHierarchy)
                {
                    tempObjectCount += 1;
                    // Remembered so ChanceGranted can hide the row that ended the game.
                    RowThatReachedTank = rowObject;
                }
            }

            if (tempObjectCount > 0)
            {
                GameOver();
            }
            // Rows at the last slot are destroyed only if they sit below y -6.
            if (rowObject.transform.position.y < -6)
            {
                Destroy(rowObject);
            }
        }



        isrowMoving = false;

    }


    public void GameOver()
    {
        // Shows an interstitial and submits the score through IntegrationScript; setting isDead
        // stops further row spawns.
        IntegrationScript.instanceRef.ShowInter();
        isDead = true;
        AudioEffect.PlayOneShot(GameOverSound, 1);
        GameOverScreen.SetActive(true);
        numberOfCoins = PlayerPrefs.GetInt("numberOfCoins");
        GameOverScreenCoinsText.text = "" + numberOfCoins;
        NextLevelCoinsText.text = "" + numberOfCoins;
        IntegrationScript.instanceRef.SubmitScore();
    }

    /// <summary>
    /// Called both by the delayed Invoke at level start and by IncreaseScore, so rows advance once
    /// per score point rather than on a timer.
    /// </summary>
    public void InstantiateAndLowerPrefabs()
    {
        if (!isDead)
        {
            InstantiateAtInitialPosition();
            LowerAllRowPrefabs();
        }
    }

    public void IncreaseScore()
    {
        currentScore += 1;
        currentScoreText.text = CurrentScoreTextInGameOver.text = "" + currentScore;

        // A new best is written to PlayerPrefs at once, not only at game over.
        if (currentScore > highScore)
        {
            highScore = currentScore;
            PlayerPrefs.SetInt("highScore", highScore);
            HighScoreText.text = "" + highScore;
            HighScoreTextInGameOver.text = "BEST " + highScore;
        }

        // The row spawn and lowering run before the level check, so the point that completes a
        // level also lowers the rows.
        InstantiateAndLowerPrefabs();
        CheckForNextLevel();
    }

    /// <summary>
    /// Each target equals the next level's starting score in CheckAndSetCurrentScore.
    /// Level 20 has no target, so the score can grow without unlocking anything.
    /// </summary>
    public void CheckForNextLevel()
    {
        // Level 20 has no branch, so the score can rise with no level-up. For a level outside 1 to
        // 19, targetValueForThisLevel keeps the value from the previous call, or 0 on the first
        // call.
        if (currentLevel == 20)
        {

        }
        else
        {
            if (currentLevel == 1)
            {
                targetValueForThisLevel = 25;
            }
            else if (currentLevel == 2)
            {
                targetValueForThisLevel = 75;
            }
            else if (currentLevel == 3)
            {
                targetValueForThisLevel = 150;
            }
            else if (currentLevel == 4)
            {
                targetValueForThisLevel = 250;
            }
            else if (currentLevel == 5)
            {
                targetValueForThisLevel = 375;
            }
            else if (currentLevel == 6)
            {
                targetValueForThisLevel = 525;
            }
            else if (currentLevel == 7)
            {
                targetValueForThisLevel = 700;
            }
            else if (currentLevel == 8)
            {
                targetValueForThisLevel = 900;
            }
            else if (currentLevel == 9)
            {
                targetValueForThisLevel = 1125;
            }
            else if (currentLevel == 10)
            {
                targetValueForThisLevel = 1375;
            }
            else if (currentLevel == 11)
            {
                targetValueForThisLevel = 1650;
            }
            else if (currentLevel == 12)
            {
                targetValueForThisLevel = 1950;
            }
            else if (currentLevel == 13)
            {
                targetValueForThisLevel = 2275;
            }
            else if (currentLevel == 14)
            {
                targetValueForThisLevel = 2625;
            }
            else if (currentLevel == 15)
            {
                targetValueForThisLevel = 3000;
            }
            else if (currentLevel == 16)
            {
                targetValueForThisLevel = 3400;
            }
            else if (currentLevel == 17)
            {
                targetValueForThisLevel = 3825;
            }
            else if (currentLevel == 18)
            {
                targetValueForThisLevel = 4275;
            }
            else if (currentLevel == 19)
            {
                targetValueForThisLevel = 4750;
            }

            // Exact equality is enough because IncreaseScore adds 1 each time. At level 2,
            // starting at 25 with target 75, the 50th point sets currentLevel to 3 and saves
            // "is3unlocked" as 1.
            if (currentScore == targetValueForThisLevel)
            {
                currentLevel += 1;
                PlayerPrefs.SetInt("is" + currentLevel + "unlocked", 1);
                ShowLvlComplete();

            }
        }
    }

    /// <summary>
    /// Shows the panel only; play goes on until LoadNewLevel reloads the scene.
    /// </summary>
    void ShowLvlComplete()
    {
        NextLevelCoinsText.text = "" + numberOfCoins;
        LevelCompletedPanel.SetActive(true);
        IntegrationScript.instanceRef.SubmitScore();
    }

    /// <summary>
    /// Reloads with reloadGame true, so Start goes straight into StartGamePlay at the level
    /// CheckForNextLevel advanced to.
    /// </summary>
    public void LoadNewLevel()
    {
        NextLevelCoinsText.text = "" + numberOfCoins;
        ReloadGamePlay();
    }

    #region UI Main Menu PopupButton Begins!!!

    /// <summary>
    /// Level 1 is always open; other levels need their "is{n}unlocked" key to be 1, which
    /// CheckForNextLevel sets. A locked level does nothing.
    /// </summary>
    public void SelectThisLevel(int levelNumber)
    {
        print(levelNumber);
        if (levelNumber == 1)
        {
            currentLevel = levelNumber;
            StartGamePlay();
        }
        else
        {
            if (PlayerPrefs.GetInt("is" + levelNumber + "unlocked") == 1)
            {
                currentLevel = levelNumber;
                StartGamePlay();
            }
        }

    }

    #endregion

    public void IncreaseBallCount()
    {
        numberOfBalls += 1;
        AudioEffect.PlayOneShot(BallPlusSound, 1);
    }

    /// <summary>
    /// Spaces the aim dots by drag amount: value / 500, clamped to 0 to 0.6. With value 150 the
    /// extra gap is 0.3, so dot 0 sits at x -2.25 and each later dot 0.6 further left: -2.85,
    /// -3.45, and so on. Nothing changes while time is paused.
    /// </summary>
    public void SetPathInArrow(float value)
    {
        if (Time.timeScale != 0)
        {
            value = value / 500; value = Mathf.Clamp(value, 0, 0.6f);
            PathInArrow[0].transform.localPosition = Vector3.left * 2.25f;
            for (int i = 1; i < PathInArrow.Length; i++)
            {
                PathInArrow[i].transform.localPosition = new Vector3(PathInArrow[i - 1].transform.localPosition.x - 0.3f - value, PathInArrow[i].transform.localPosition.y, PathInArrow[i].transform.localPosition.z);
            }

            for (int i = 0; i < PathInArrow.Length; i++)
            {
                // Dots grow with the drag, from 0.3 to 0.9.
                PathInArrow[i].transform.localScale = Vector3.one * 0.3f + (Vector3.one * value);
            }
        }
    }
    // Update is called once per frame
    void Update()
    {
        // GetKeyDown fires once per press, so a held key reloads once and does not then quit from
        // the menu it reloaded to.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // From the menu Escape quits; anywhere else it reloads the scene with reloadGame
            // false, which lands on the main menu.
            if (MainMenu.activeInHierarchy)
            {
                Application.Quit();
            }
            else
            {
                ReloadLevel();
            }

        }

        // R also reloads to the main menu, with no check on which screen is open.
        if (Input.GetKeyDown(KeyCode.R))
        {
            ReloadLevel();
        }

    }

    #region Button Functionality


    /// <summary>
    /// Starts the rewarded ad through IntegrationScript.
    /// </summary>
    public void OneMoreChance()
    {
        IntegrationScript.instanceRef.ShowRewardedAd();
    }

    /// <summary>
    /// Reward callback for the second chance. It hides the row that reached the tank, re-enables
    /// the first ball and lets it be dragged again, since hiding the ball at game over stopped the
    /// return that would have allowed it. The button is then hidden so the chance is given once per
    /// game over.
    /// </summary>
    public void ChanceGranted()
    {
        // Cleared so a later scene load opens the main menu unless ReloadGamePlay sets the flag
        // again.
        reloadGame = false;
        if (RowThatReachedTank)
        {
            RowThatReachedTank.SetActive(false);
        }

        isDead = false;
        canDragAndRelease = true;
        AudioEffect.PlayOneShot(ButtonClickSound);
        // Slot 0 is filled with FirstBall only by the launch coroutine, so at least one launch
        // must have run before this call.
        InstantiatedBallsInDragAndRelease[0].SetActive(true);
        GameOverScreen.SetActive(false);
        OneMoreChanceButton.SetActive(false);
    }

    /// <summary>
    /// Same scene reload as ReloadLevel; only the reloadGame flag differs, and it decides whether
    /// Start opens play or the menu.
    /// </summary>
    public void ReloadGamePlay()
    {
        reloadGame = true;
        AudioEffect.PlayOneShot(ButtonClickSound);
        UnityEngine.SceneManagement.SceneManager.LoadScene(0);
    }

    public void ReloadLevel()
    {
        reloadGame = false;
        AudioEffect.PlayOneShot(ButtonClickSound);
        UnityEngine.SceneManagement.SceneManager.LoadScene(0);
    }

    /// <summary>
    /// Setting timeScale to 0 stops WaitForSeconds waits and deltaTime-based row movement until
    /// CloseHelpScreen sets it back to 1.
    /// </summary>
    public void OpenHelpScreen()
    {
        AudioEffect.PlayOneShot(ButtonClickSound);
        GamePlayScreen.SetActive(false);
        HelpScreen.SetActive(true);
        Time.timeScale = 0;
    }

    public void CloseHelpScreen()
    {
        AudioEffect.PlayOneShot(ButtonClickSound);
        Time.timeScale = 1;
        GamePlayScreen.SetActive(true);
        HelpScreen.SetActive(false);
    }

    /// <summary>
    /// Acts only when volume is exactly 0 or 1; any other volume leaves both sound and icons
    /// unchanged.
    /// </summary>
    public void ToggleSound()
    {
        AudioEffect.PlayOneShot(ButtonClickSound);
        if (AudioListener.volume == 0)
        {
            AudioListener.volume = 1;
            SoundButton.sprite = SoundOn;
            SoundButton1.sprite = SoundOn;
            SoundButton.color = SoundButton1.color = Color.white;
            MusicOffLineObj.enabled = MusicOffLineObj1.enabled = false;
        }
        else if (AudioListener.volume == 1)
        {
            AudioListener.volume = 0;
            SoundButton.sprite = SoundOff;
            SoundButton1.sprite = SoundOff;
            SoundButton.color = SoundButton1.color = Color.grey;
            MusicOffLineObj.enabled = MusicOffLineObj1.enabled = true;

        }
    }

    /// <summary>
    /// Pause and resume act only on timeScale exactly 1 or 0. SetPathInArrow checks the same value,
    /// so the aim dots freeze while paused.
    /// </summary>
    public void TogglePauseAndPlay()
    {
        AudioEffect.PlayOneShot(ButtonClickSound);
        if (Time.timeScale == 1)
        {
            GamePlayScreen.SetActive(false);
            PauseScreen.SetActive(true);
            Time.timeScale = 0;
        }
        else if (Time.timeScale == 0)
        {
            Time.timeScale = 1;
            GamePlayScreen.SetActive(true);
            PauseScreen.SetActive(false);
        }
    }

    /// <summary>
    /// Sets isDead so a pending Invoke of InstantiateAndLowerPrefabs spawns nothing, and resets
    /// timeScale in case it was reached from a paused screen.
    /// </summary>
    public void OpenMainMenu()
    {
        numberOfCoins = PlayerPrefs.GetInt("numberOfCoins");
        ShopScreen.SetActive(false);
        MainMenuCoinsText.text = "" + numberOfCoins;
        Time.timeScale = 1;
        AudioEffect.PlayOneShot(ButtonClickSound);
        GamePlayBG.SetActive(false);
        GamePlayEnvironment.SetActive(false);
        isDead = true;
        MainMenu.SetActive(true);
    }

    public void OpenBallSelection()
    {
    }

    public void Rate()
    {
    }


    public void NoAds()
    {

    }

    public void LeaderBoard()
    {
    }

    /// <summary>
    /// Clears every highlight, then marks the stored selection. PlayerPrefs.GetInt returns 0 for a
    /// missing key, so ShopSets needs at least one entry, and the stored index must be within its
    /// length.
    /// </summary>
    public void OpenShopScreen()
    {
        ResetSelectedInShopScreen();
        selectedSprite = PlayerPrefs.GetInt("selectedSprite");
        ShopSets[selectedSprite].GetComponent<ShopSet>().Selected.enabled = true;
        numberOfCoins = PlayerPrefs.GetInt("numberOfCoins");
        ShopScreen.SetActive(true);
        AudioEffect.PlayOneShot(ButtonClickSound);
        NumberOfCoinsText.text = MainMenuCoinsText.text = "" + numberOfCoins;
        MainMenu.SetActive(false);
    }

    public void ResetSelectedInShopScreen()
    {
        for (int i = 0; i < ShopSets.Length; i++)
        {
            ShopSets[i].GetComponent<ShopSet>().Selected.enabled = false;
        }
    }

    /// <summary>
    /// Reopening the main menu rereads coins from PlayerPrefs and refreshes the menu text.
    /// </summary>
    public void CloseShopScreen()
    {
        ShopScreen.SetActive(false);
        OpenMainMenu();
    }

    public void Share()
    {
    }
    #endregion
}
