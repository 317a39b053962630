/*
 * Drives one race scene from setup to finish. Start reads the chosen mission and level from
 * PlayerPrefs and writes the goal text. It then places the player and four bots on that level's
 * start points and gives them its checkpoint lists, or sets up freeride with the bots switched
 * off. The start button runs a one-second countdown that ends in StartGame, which releases player
 * and bots and starts the per-second level clock. Trick handlers add to point and crystal totals
 * held both in fields and in PlayerPrefs. The pause, tutorial and respawn screens switch
 * Time.timeScale and the banner.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Soomla.Store.Example
{
    public class LevelManager : MonoBehaviour
    {
        public Text pointsText;

        /// <summary>
        /// Cached copy of the saved point total. AddPoints keeps this field and the "PlayerPoints"
        /// key equal.
        /// </summary>
        private int playerPoints = 0;
        public Text crystalText;
        private int playerCrystals = 0;
        public float timeToCompleteLevel = 180f;
        /// <summary>
        /// Defaults to 180 seconds. Start raises it to 600000 for knockout, arcade and freeride,
        /// and sets it to 200, 220 or 300 on levels 3 to 5.
        /// </summary>
        public float timeLeft = 3 * 60;
        public GameObject timeCounterObject;
        public Text timeCounterText;

        public GameObject startTimerObj;
        public Text startTimer;

        public RigidSkaterControl playerControl;
        public List<BotsController> botsArray = new List<BotsController>();

        /// <summary>
        /// True while the pause menu is open, so that closing the tutorial does not resume play
        /// underneath the menu.
        /// </summary>
        bool showingMenu = false;

        public GameObject pauseMenu;
        public GameObject pauseButton;
        public GameObject finishTitle;
        public Text finishText;
        public GameObject nextLevelBtn;

        public GameObject resumeBtn;


        public GameObject trickUIPrefab;
        /// <summary>
        /// Trick popups on screen, oldest first. Start replaces it with an empty list and
        /// AddTrickScreen appends to it.
        /// </summary>
        public List<GameObject> tricksUIList;
        public GameObject canvasObj;

        private bool isTrickLevel;
        private int pointsToGet;
        /// <summary>
        /// Trick points earned in this run only, kept apart from the saved total.
        /// </summary>
        int collectedPoints = 0;

        public int finishPlace = 0;

        public Transform playerTransform;
        /// <summary>
        /// Indexed by level number minus one, like the four bot arrays below. Index 1 also serves
        /// as the freeride start.
        /// </summary>
        public Transform[] playerStartPositionsOnLevels;

        public Transform[] bot1StartPositionsOnLevels;
        public Transform[] bot2StartPositionsOnLevels;
        public Transform[] bot3StartPositionsOnLevels;
        public Transform[] bot4StartPositionsOnLevels;
        public GameObject bot1Obj;
        public GameObject bot2Obj;
        public GameObject bot3Obj;
        public GameObject bot4Obj;

        public GameObject level1CheckpointPlayer;
        public CheckPointsArray level1CheckpointPlayerArray;

        public GameObject level1CheckpointBot;
        public CheckPointsArray level1CheckpointBotArray;

        public GameObject level2CheckpointPlayer;
        public CheckPointsArray level2CheckpointPlayerArray;

        public GameObject level2CheckpointBot;
        public CheckPointsArray level2CheckpointBotArray;

        public GameObject level3CheckpointPlayer;
        public CheckPointsArray level3CheckpointPlayerArray;

        public GameObject level3CheckpointBot;
        public CheckPointsArray level3CheckpointBotArray;

        public GameObject level4CheckpointPlayer;
        public CheckPointsArray level4CheckpointPlayerArray;

        public GameObject level4CheckpointBot;
        public CheckPointsArray level4CheckpointBotArray;

        public GameObject level5CheckpointPlayer;
        public CheckPointsArray level5CheckpointPlayerArray;

        public GameObject level5CheckpointBot;
        public CheckPointsArray level5CheckpointBotArray;

        public Text goalText;
        public GameObject goalButton;

        public GameObject allTrampolines;

        public GameObject[] tutorialElements;

        MusicSingleton musicSingleton;
        public GameObject musicObject;

        public GameObject respawnBtn;

        public ShowAdMobBanner adMobBannerScript;
        /// <summary>
        /// Cleared in Start when the "noAd" key exists. Every banner call below is guarded by this
        /// flag.
        /// </summary>
        bool showAd = true;

        // Use this for initialization
        void Start()
        {
            // Only the key's presence is checked, not its value.
            if (PlayerPrefs.HasKey("noAd"))
            {
                showAd = false;
            }
            if (showAd)
            {
                // The banner is requested on scene load and hidden at once. It appears only with
                // the pause menu or the respawn button.
                adMobBannerScript.RequestBanner();
                adMobBannerScript.bannerView.Hide();
            }

            ShowTutorial(false);

            goalButton.SetActive(true);
            allTrampolines.SetActive(false);

            // The music object is found by name. If the scene lacks it, musicSingleton stays null
            // and every later music call checks it first.
            musicObject = GameObject.Find("Music Audio Source");
            if (musicObject)
            {
                musicSingleton = musicObject.GetComponent<MusicSingleton>();
                musicSingleton.ChangeMusic();
            }

            // Menus set the time scale to 0, and that value survives scene loads, so it is reset
            // here before the countdown.
            Time.timeScale = 1;

            string choosenMission = PlayerPrefs.GetString("ChoosenMission");
            string choosenLevel = PlayerPrefs.GetString("ChoosenLevel");

            if (choosenMission == "TimeTrial")
            {
                // The goal is stored in seconds under "Coast" + level + mission + "missionGoal".
                // For example, 150 gives 2 and 30, shown as "02:30".
                int time = PlayerPrefs.GetInt("Coast" + choosenLevel + choosenMission + "missionGoal");

                int minutes = time / 60;
                int seconds = time % 60;
                string goalTimeText = string.Format("{0:00}:{1:00}", minutes, seconds);

                goalText.text = "Drive through all the checkpoints in " + goalTimeText + " minutes";
            }
            else if (choosenMission == "Knockout")
            {
                goalText.text = "Drive through all the checkpoints and knockout " + (PlayerPrefs.GetInt("Coast" + choosenLevel + choosenMission + "missionGoal")).ToString() + " opponents";
                // 600000 seconds, about 166 hours, keeps the clock from ending this mission in
                // practice. The counter shows "0" because TickSeconds only updates it for
                // TimeTrial.
                timeToCompleteLevel = 600000;
                timeLeft = 600000;
                timeCounterText.text = "0";
            }
            else if (choosenMission == "Arcade")
            {
                goalText.text = "Drive through all the checkpoints and get " + (PlayerPrefs.GetInt("Coast" + choosenLevel + choosenMission + "missionGoal")).ToString() + " points";
                timeToCompleteLevel = 600000;
                timeLeft = 600000;
                timeCounterText.text = "0";
            }


            playerPoints = PlayerPrefs.GetInt("PlayerPoints");
            playerCrystals = PlayerPrefs.GetInt("PlayerCrystals");

            pointsText.text = playerPoints.ToString();
            crystalText.text = playerCrystals.ToString();
            nextLevelBtn.SetActive(false);

            // Freeride skips both the level setup and the countdown: trampolines on, bots off,
            // clock hidden, and StartGame runs after 0.3 s.
            if (PlayerPrefs.GetInt("Freeride") == 1)
            {
                allTrampolines.SetActive(true);
                goalButton.SetActive(false);
                playerTransform.position = playerStartPositionsOnLevels[1].position;
                playerTransform.rotation = playerStartPositionsOnLevels[1].rotation;

                bot1Obj.SetActive(false);
                bot2Obj.SetActive(false);
                bot3Obj.SetActive(false);
                bot4Obj.SetActive(false);

                timeToCompleteLevel = 600000;
                timeLeft = 600000;
                timeCounterObject.SetActive(false);

                startTimer.text = "FREERIDE";

                Invoke("StartGame", .3f);
            }
            else
            {
                //MOVE BOTS TO THEIR POSITIONS
                for (int i = 1; i < 6; i++)
                {
                    // Level names map to array slots by number, so "Level3" matches i = 3 and uses
                    // index 2. A name outside "Level1" to "Level5" leaves everyone at their scene
                    // positions.
                    if (choosenLevel == "Level" + i.ToString())
                    {
                        playerTransform.position = playerStartPositionsOnLevels[i - 1].position;
                        playerTransform.rotation = playerStartPositionsOnLevels[i - 1].rotation;
                        // The player controller keeps this transform as its start position.
                        playerControl.startPosition = playerStartPositionsOnLevels[i - 1];

                        bot1Obj.transform.position = bot1StartPositionsOnLevels[i - 1].position;
                        bot1Obj.transform.rotation = bot1StartPositionsOnLevels[i - 1].rotation;

                        bot2Obj.transform.position = bot2StartPositionsOnLevels[i - 1].position;
                        bot2Obj.transform.rotation = bot2StartPositionsOnLevels[i - 1].rotation;

                        bot3Obj.transform.position = bot3StartPositionsOnLevels[i - 1].position;
                        bot3Obj.transform.rotation = bot3StartPositionsOnLevels[i - 1].rotation;

                        bot4Obj.transform.position = bot4StartPositionsOnLevels[i - 1].position;
                        bot4Obj.transform.rotation = bot4StartPositionsOnLevels[i - 1].rotation;
                    }
                }

                CheckPointsCollector playerCheckPointsCollector = playerTransform.gameObject.GetComponent<CheckPointsCollector>();

                // This switch runs after the mission branch, so levels 3 to 5 overwrite its time.
                // A Knockout on Level4 ends up with 220 seconds, not 600000. Levels 1 and 2 keep
                // the mission or inspector value.
                switch (choosenLevel)
                {
                    case "Level1":
                        level1CheckpointPlayer.SetActive(true);
                        level1CheckpointBot.SetActive(true);

                        playerCheckPointsCollector.checkPoints = level1CheckpointPlayerArray.CheckPoints;

                        foreach (var botController in botsArray)
                        {
                            // Each bot gets the level's bot checkpoint list. SwitchCheckpointNo is
                            // then called with the bot's current nextCheckpoint, so that index now
                            // refers to the new list.
                            botController.BotCheckPoints = level1CheckpointBotArray.CheckPoints;
                            botController.SwitchCheckpointNo(botController.nextCheckpoint);
                        }
                        break;
                    case "Level2":
                        level2CheckpointPlayer.SetActive(true);
                        level2CheckpointBot.SetActive(true);

                        playerCheckPointsCollector.checkPoints = level2CheckpointPlayerArray.CheckPoints;

                        foreach (var botController in botsArray)
                        {
                            botController.BotCheckPoints = level2CheckpointBotArray.CheckPoints;
                            botController.SwitchCheckpointNo(botController.nextCheckpoint);
                        }
                        break;
                    case "Level3":
                        timeToCompleteLevel = 200;
                        timeLeft = 200;
                        level3CheckpointPlayer.SetActive(true);
                        level3CheckpointBot.SetActive(true);

                        playerCheckPointsCollector.checkPoints = level3CheckpointPlayerArray.CheckPoints;

                        foreach (var botController in botsArray)
                        {
                            botController.BotCheckPoints = level3CheckpointBotArray.CheckPoints;
                            botController.SwitchCheckpointNo(botController.nextCheckpoint);
                        }
                        break;
                    case "Level4":
                        timeToCompleteLevel = 220;
                        timeLeft = 220;
                        level4CheckpointPlayer.SetActive(true);
                        level4CheckpointBot.SetActive(true);

                        playerCheckPointsCollector.checkPoints = level4CheckpointPlayerArray.CheckPoints;

                        foreach (var botController in botsArray)
                        {
                            botController.BotCheckPoints = level4CheckpointBotArray.CheckPoints;
                            botController.SwitchCheckpointNo(botController.nextCheckpoint);
                        }
                        break;
                    case "Level5":
                        timeToCompleteLevel = 300;
                        timeLeft = 300;
                        level5CheckpointPlayer.SetActive(true);
                        level5CheckpointBot.SetActive(true);

                        playerCheckPointsCollector.checkPoints = level5CheckpointPlayerArray.CheckPoints;

                        foreach (var botController in botsArray)
                        {
                            botController.BotCheckPoints = level5CheckpointBotArray.CheckPoints;
                            botController.SwitchCheckpointNo(botController.nextCheckpoint);
                        }
                        break;
                }

                // TickStart parses this text as an integer, so it must start as a number. Freeride
                // replaces it with a word but never reaches TickStart.
                startTimer.text = "3";

            }



            // Any list assigned in the inspector is discarded here.
            tricksUIList = new List<GameObject>();

        }

        private void ShowTutorial(bool shouldShow)
        {
            foreach (var element in tutorialElements)
            {
                element.SetActive(shouldShow);
            }
        }

        public void PressStartGame()
        {
            // The first tick comes 1.5 s after the press, then one each second: "3" to "2", "2" to
            // "1", then "GO!". StartGame follows 0.3 s later, about 3.8 s after the press in
            // total.
            InvokeRepeating("TickStart", 1.5f, 1f);

            goalButton.SetActive(false);
        }

        void TickStart()
        {
            // The displayed text is the countdown's only state.
            int seconds = int.Parse(startTimer.text);
            seconds--;

            if (seconds > 0)
            {
                startTimer.text = seconds.ToString();
            }
            else
            {
                startTimer.text = "GO!";
                CancelInvoke("TickStart");
                Invoke("StartGame", .3f);
            }
        }

        public void MoveThemUp()
        {
            // Asks every popup on screen to shift upward.
            foreach (var trickUi in tricksUIList)
            {
                UITrickAnimation anim = trickUi.GetComponent<UITrickAnimation>();
                anim.MoveUp();
            }
        }
        public void AddTrickScreen(bool minusPoints, int pointsForTrick, string trickName)
        {
            // Two animation names are shown under display names; all other names pass through
            // unchanged.
            if (trickName == "Judo Air")
            {
                trickName = "Air Walk";
            }

            else if (trickName == "Trick3")
            {
                trickName = "Melon Grab";
            }
            // A minus entry changes the newest popup instead of adding one, turning its points
            // red. It expects at least one popup: on an empty list the index is -1 and the indexer
            // throws.
            if (minusPoints)
            {
                int indexToMinus = tricksUIList.Count - 1;

                GameObject newestTrick = tricksUIList[indexToMinus];
                UITrickAnimation anim = newestTrick.GetComponent<UITrickAnimation>();
                anim.pointsText.color = Color.red;
                anim.pointsText.text = pointsForTrick.ToString();
                anim.InvokeToStart();
            }
            else
            {

                float yPos = 0f;

                // Popups stack downward, with the first at y 215, the second at 170 and the third
                // at 125. With three already present, the oldest is told to destroy itself and the
                // new one also goes to 125.
                if (tricksUIList.Count == 0)
                {
                    yPos = 215f;
                }
                else if (tricksUIList.Count == 1)
                {
                    yPos = 170f;
                }
                else if (tricksUIList.Count == 2)
                {
                    yPos = 125f;
                }
                else if (tricksUIList.Count == 3)
                {
                    yPos = 125f;

                    GameObject oldestTrick = tricksUIList[0];

                    UITrickAnimation oldestAnim = oldestTrick.GetComponent<UITrickAnimation>();
                    oldestAnim.DestroyIt();
                }


                GameObject trickToAddToUI = Instantiate(trickUIPrefab, Vector3.zero, Quaternion.identity) as GameObject;
                trickToAddToUI.transform.parent = canvasObj.transform;
                UITrickAnimation trickAnim = trickToAddToUI.GetComponent<UITrickAnimation>();
                // The count before Add, which is this popup's index in the list.
                trickAnim.noInArray = tricksUIList.Count;
                trickAnim.levelManager = this;

                trickAnim.pointsText.text = "+" + pointsForTrick.ToString();

                trickAnim.trickName.text = trickName;

                tricksUIList.Add(trickToAddToUI);




                // Set after parenting, so the position is relative to the canvas.
                trickToAddToUI.transform.localPosition = new Vector3(0f, yPos, -102.7f);
            }



            // Both branches add pointsForTrick to the run total and to the saved total.
            collectedPoints += pointsForTrick;

            AddPoints(pointsForTrick);
        }

        public void ShowTutorial()
        {
            if (musicSingleton)
            {
                musicSingleton.musicSource.Play();
            }

            pauseButton.SetActive(true);
            pauseMenu.SetActive(false);
            // Freezing time also halts the level clock, because Invoke timing follows scaled time.
            Time.timeScale = 0;
            ShowTutorial(true);
        }

        public void CloseTutorial()
        {
            // When the pause menu is open, closing the tutorial leaves the game frozen until
            // CloseMenu runs.
            if (!showingMenu)
            {
                Time.timeScale = 1;
            }
            ShowTutorial(false);
        }

        void StartGame()
        {
            // A missing key reads as 0, so the tutorial opens on the very first start and the flag
            // stops it afterwards. One flag is shared by all levels.
            if (PlayerPrefs.GetInt("levelFirstTime") == 0)
            {
                ShowTutorial();
                PlayerPrefs.SetInt("levelFirstTime", 1);
            }

            startTimerObj.SetActive(false);
            startTimer.text = string.Empty;

            // Player and bots stay held until needsRestart is cleared here.
            playerControl.needsRestart = false;
            playerControl.canHit = true;

            foreach (var botController in botsArray)
            {
                botController.needsRestart = false;
            }


            // The first tick runs immediately, then one each second of scaled time.
            InvokeRepeating("TickSeconds", 0, 1);
        }

        public void NextLevel()
        {
            if (showAd)
            {
                // The banner is destroyed before leaving, since the next scene's Start requests a
                // new one.
                adMobBannerScript.bannerView.Destroy();
            }
            SceneLoadingManager.Load("ChooseMap");
        }

        void TickSeconds()
        {
            timeLeft--;

            // On time out, the pause menu opens without its resume button and the finish title
            // reads "TIME OUT!".
            if (timeLeft <= 0)
            {
                pauseMenu.SetActive(true);
                resumeBtn.SetActive(false);

                finishTitle.SetActive(true);
                finishText.text = "TIME OUT!";

                if (isTrickLevel)
                {
                    if (collectedPoints >= pointsToGet)
                    {
                        finishText.text = "SUCCESS!";
                        nextLevelBtn.SetActive(true);

                        string choosenLevel = PlayerPrefs.GetString("ChoosenLevel");
                        string choosenMap = PlayerPrefs.GetString("ChoosenMap");

                        if (choosenLevel == "Level1")
                        {
                            choosenLevel = "Level2";
                        }
                        else if (choosenLevel == "Level2")
                        {
                            choosenLevel = "Level3";
                        }
                        else if (choosenLevel == "Level3")
                        {
                            choosenLevel = "Level4";
                        }
                        else if (choosenLevel == "Level4")
                        {
                            choosenLevel = "Level5";
                        }

                        PlayerPrefs.SetString("ChoosenLevel", choosenLevel);

                        PlayerPrefs.SetString(choosenMap + choosenLevel, "opened");

                        PlayerPrefs.Save();



                    }
                    else
                    {
                        finishText.text = "YOU LOOSE!";

                        level1CheckpointPlayer.SetActive(true);
                        level2CheckpointPlayer.SetActive(true);
                        level3CheckpointPlayer.SetActive(true);
                        level4CheckpointPlayer.SetActive(true);
                        level5CheckpointPlayer.SetActive(true);
                    }
                }

                // Repeating stops here. The display code below still runs once more, showing
                // "00:00".
                CancelInvoke("TickSeconds");

                Supersonic.Agent.showRewardedVideo();

            }

            // For example, timeLeft 179 gives 2 minutes and 59 seconds, shown as "02:59". Other
            // missions keep the "0" set in Start.
            var totalSeconds = (int)timeLeft;
            var minutes = totalSeconds / 60;
            var seconds = totalSeconds % 60;
            var secText = string.Format("{0:00}:{1:00}", minutes, seconds);

            string choosenMission = PlayerPrefs.GetString("ChoosenMission");

            if (choosenMission == "TimeTrial")
            {
                timeCounterText.text = secText;

            }
        }

        public void AddPoints(int pointsToAdd)
        {
            playerPoints += pointsToAdd;
            pointsText.text = playerPoints.ToString();
            // Written without PlayerPrefs.Save. A later Save elsewhere, or Unity's save on quit,
            // writes it to disk.
            PlayerPrefs.SetInt("PlayerPoints", playerPoints);
        }

        public void AddCrystals(int crystalsToAdd)
        {
            playerCrystals += crystalsToAdd;
            crystalText.text = playerCrystals.ToString();
            // Same pattern as AddPoints, for the "PlayerCrystals" key.
            PlayerPrefs.SetInt("PlayerCrystals", playerCrystals);
        }

        public void RestartLevel()
        {
            if (showAd)
            {
                // Destroyed for the same reason as in NextLevel.
                adMobBannerScript.bannerView.Destroy();
            }
            Time.timeScale = 1;
            // Reloads the current scene by its build index, so Start runs its whole setup again.
            Application.LoadLevel(Application.loadedLevel);
        }
        public void GoToMenu()
        {
            if (showAd)
            {
                // Destroyed before loading the main menu.
                adMobBannerScript.bannerView.Destroy();
            }
            Time.timeScale = 1;
            SceneLoadingManager.Load("MainMenu");
        }


        public void ShowMenu()
        {
            // Read by CloseTutorial so that it does not unfreeze time under this menu.
            showingMenu = true;

            Time.timeScale = 0;

            if (musicSingleton)
            {
                musicSingleton.musicSource.Pause();
            }

            pauseButton.SetActive(false);
            pauseMenu.SetActive(true);

            if (showAd)
            {
                adMobBannerScript.bannerView.Show();
            }
        }

        //PAUSE ON APPLICATION PAUSE
        void OnApplicationPause(bool isPaused)
        {
            // Backgrounding the app opens the pause menu, so play stays frozen on return.
            if (isPaused)
            {
                ShowMenu();
            }
        }

        public void CloseMenu()
        {
            // Clearing the flag lets the tutorial close normally again.
            showingMenu = false;
            Time.timeScale = 1;

            if (musicSingleton)
            {
                musicSingleton.musicSource.Play();
            }

            pauseButton.SetActive(true);
            pauseMenu.SetActive(false);

            if (showAd)
            {
                adMobBannerScript.bannerView.Hide();
            }
        }

        public void ShowRespawnScreen()
        {
            // The banner appears together with the respawn button and is hidden again in
            // HideRespawnScreen.
            respawnBtn.SetActive(true);

            if (showAd)
            {
                adMobBannerScript.bannerView.Show();
            }
        }

        public void HideRespawnScreen()
        {
            respawnBtn.SetActive(false);
            if (showAd)
            {
                adMobBannerScript.bannerView.Hide();
            }
        }

    }
}
