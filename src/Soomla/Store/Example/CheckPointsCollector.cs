/*
 * Tracks the player's progress through route checkpoints and shows the end-of-level result. Start
 * reads the chosen map, level and mission from PlayerPrefs unless Freeride is set to 1, shows the
 * first checkpoint and selects the level's trace checkpoint list. Each Checkpoint trigger hides
 * that object and calls SwitchCheckpointNo, which keeps one checkpoint visible at a time. Reaching
 * the end pauses the game, scores the run by mission type, saves records and completion flags
 * under keys joined from map, level and mission, reports new records to a leaderboard and may call
 * UnlockNextLevel. The trace checkpoint index is kept separately.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Soomla.Store.Example
{
    public class CheckPointsCollector : MonoBehaviour
    {
        public List<GameObject> checkPoints;
        /// <summary>
        /// Index of the checkpoint to reach next; a value equal to the list count means the route
        /// is finished.
        /// </summary>
        public int nextCheckpoint;
        public GameObject menuUI;
        public GameObject nextLevelButton;
        public GameObject finishTitle;
        public Text finishText;
        public GameObject finishTimeObj;
        public Text finishTimeText;
        public Text openedTricksText;
        public GameObject openedTricksObj;
        public GameObject resumeBtn;
        public LevelManager levelManager;
        public RigidSkaterControl playerControl;
        private List<GameObject> traceCheckpoints;
        public List<GameObject> traceCheckpointsLevel1;
        public List<GameObject> traceCheckpointsLevel2;
        public List<GameObject> traceCheckpointsLevel3;
        public List<GameObject> traceCheckpointsLevel4;
        public List<GameObject> traceCheckpointsLevel5;
        public GameObject wrongWayTitle;
        /// <summary>
        /// Index into the selected trace list, moved by SwitchTraceCheckpoint and
        /// FindNextTraceCheckpoint.
        /// </summary>
        public int nextTraceCheckPoint;
        private Transform nextTraceCheckPointTransform;
        public Transform traceAngle;
        /// <summary>
        /// These stay empty in Freeride, since Start only reads them otherwise.
        /// </summary>
        string choosenMap = string.Empty;
        string choosenLevel = string.Empty;
        string choosenMission = string.Empty;

        // Use this for initialization
        void Start()
        {
    
            if (PlayerPrefs.GetInt("Freeride") != 1)
            {
                // These must be set before SwitchCheckpointNo runs, because its finish branch
                // builds its keys from them.
                choosenMap = PlayerPrefs.GetString("ChoosenMap");
                choosenLevel = PlayerPrefs.GetString("ChoosenLevel");
                choosenMission = PlayerPrefs.GetString("ChoosenMission");
            
            
                SwitchCheckpointNo(nextCheckpoint);
            
                // The level must be one of Level1 to Level5, since the lines below index the
                // selected list.
                switch (choosenLevel)
                {
                    case "Level1":
                        traceCheckpoints = traceCheckpointsLevel1;
                        break;
                    case "Level2":
                        traceCheckpoints = traceCheckpointsLevel2;
                        break;
                    case "Level3":
                        traceCheckpoints = traceCheckpointsLevel3;
                        break;
                    case "Level4":
                        traceCheckpoints = traceCheckpointsLevel4;
                        break;
                    case "Level5":
                        traceCheckpoints = traceCheckpointsLevel5;
                        break;
                }
            
                // Activates the parent object of the first trace checkpoint, bringing it and its
                // children into the scene.
                traceCheckpoints[0].transform.parent.gameObject.SetActive(true);
                nextTraceCheckPointTransform = traceCheckpoints[nextTraceCheckPoint].transform;
            }
        }


        private void SwitchCheckpointNo(int checkpointNo)
        {
            // All checkpoints are hidden first, so at most one is active after this call.
            foreach (var cp in checkPoints)
            {
                cp.SetActive(false);
            }

        
            // For example, with 6 checkpoints, the trigger on index 5 makes nextCheckpoint 6 and
            // ends the level.
            if (checkpointNo == checkPoints.Count)
            {
                menuUI.SetActive(true);
                // A timeScale of 0 halts time-scaled updates while the result menu is shown.
                Time.timeScale = 0;
                nextLevelButton.SetActive(true);
                if (choosenMission == "TimeTrial")
                {
                    // finishPlace counts the bots that already finished, so the player's place is
                    // one more.
                    int place = levelManager.finishPlace + 1;
                
                    string placeText = string.Empty;

                
                
                    // Elapsed time is the level limit minus the time left, truncated to whole
                    // seconds. For example, 200 - 73.6 = 126.4, which is stored as 126 and shown
                    // as 02:06.
                    var finishTimer = levelManager.timeToCompleteLevel - levelManager.timeLeft;
                
                    var finishTimeInt = (int)finishTimer;
                
                    // Completion needs a time strictly below the stored goal for this map, level
                    // and mission.
                    if (finishTimeInt < PlayerPrefs.GetInt(choosenMap+choosenLevel + choosenMission + "missionGoal"))
                    {
                        PlayerPrefs.SetString(choosenMap+choosenLevel + choosenMission + "complete", "completed");
                    
                        levelManager.AddTrickScreen(false, 500, "Complete!");
                    }
                
                

                
                    // Places 1 to 3 show a reward screen of 500, 200 or 100 and try to unlock the
                    // next level; later places only get a "th" suffix.
                    if (place == 1)
                    {
                        placeText = "1st !!!";
                        levelManager.AddTrickScreen(false, 500, "1st place");

                        UnlockNextLevel();

                    } else if (place == 2)
                    {
                        placeText = "2nd !!!";
                        levelManager.AddTrickScreen(false, 200, "2nd place");

                        UnlockNextLevel();


                    } else if (place == 3)
                    {
                        placeText = "3rd !!!";
                        levelManager.AddTrickScreen(false, 100, "3rd place");
                        UnlockNextLevel();

                    } else
                    {
                        placeText = place + "th";
                    }
                    finishText.text = "You finished " + placeText;

                    finishTitle.SetActive(true);


                    // Lower is better in time trials, so a new record is a time below the stored
                    // one.
                    var finishTimeBefore = PlayerPrefs.GetInt(choosenMap + choosenLevel + choosenMission);
                
                    if (finishTimeInt < finishTimeBefore)
                    {
                        //new record!
                        PlayerPrefs.SetInt(choosenMap + choosenLevel + choosenMission, finishTimeInt);

                        // Time trial leaderboards are 1 to 5 for Level1 to Level5; an unmatched
                        // level reports to 0.
                        int leaderBoardId = 0;
                    
                        switch (choosenLevel)
                        {
                            case "Level1":
                                leaderBoardId = 1;
                                break;
                            case "Level2":
                                leaderBoardId = 2;
                                break;
                            case "Level3":
                                leaderBoardId = 3;
                                break;
                            case "Level4":
                                leaderBoardId = 4;
                                break;
                            case "Level5":
                                leaderBoardId = 5;
                                break;
                        }
                    
                        MainMenuPlayServices.ReportScore(finishTimeInt, leaderBoardId);
                    }
                
                
                    // For example, 126 seconds gives 2 minutes and 6 seconds.
                    int minutes = finishTimeInt / 60;
                    int seconds = finishTimeInt % 60;
                
                
                    var finishTimeString = string.Format("{0:00}:{1:00}", minutes, seconds);


                    finishTimeText.text = "Complete level in " + finishTimeString;

                    finishTimeObj.SetActive(true);
                    Supersonic.Agent.showRewardedVideo ();

                } else if (choosenMission == "Knockout")
                {
                    // Knockout and Arcade use a count as the score, where higher is better, and
                    // they need a count strictly above the goal.
                    int playerKnockoutNumber = playerControl.numberOfKnockouts;


                    finishTimeText.text = "You Knockouted " + playerKnockoutNumber + " opponents";



                    var knockoutBefore = PlayerPrefs.GetInt(choosenMap + choosenLevel + choosenMission);


                    if (playerKnockoutNumber > knockoutBefore)
                    {
                        //new record!
                        PlayerPrefs.SetInt(choosenMap + choosenLevel + choosenMission, playerKnockoutNumber);

                        // Knockout leaderboards are 11 to 15 for Level1 to Level5.
                        int leaderBoardId = 0;
                    
                        switch (choosenLevel)
                        {
                            case "Level1":
                                leaderBoardId = 11;
                                break;
                            case "Level2":
                                leaderBoardId = 12;
                                break;
                            case "Level3":
                                leaderBoardId = 13;
                                break;
                            case "Level4":
                                leaderBoardId = 14;
                                break;
                            case "Level5":
                                leaderBoardId = 15;
                                break;
                        }
                    
                        MainMenuPlayServices.ReportScore(playerKnockoutNumber, leaderBoardId);
                    }



                    if (playerKnockoutNumber > PlayerPrefs.GetInt(choosenMap + choosenLevel + choosenMission + "missionGoal"))
                    {
                        finishText.text = "Success";
                        PlayerPrefs.SetString(choosenMap + choosenLevel + choosenMission + "complete", "completed");

                        levelManager.AddTrickScreen(false, 1000, "Complete!");
                        UnlockNextLevel();
                    } else
                    {
                        finishText.text = "FAILED";
                    }
                    Supersonic.Agent.showRewardedVideo ();
                } else if (choosenMission == "Arcade")
                {
                    int points = playerControl.numberOfCollectedScore;

                    finishText.text = "You get " + points + " points";

                    var pointsBefore = PlayerPrefs.GetInt(choosenMap + choosenLevel + choosenMission);


                    if (points > pointsBefore)
                    {
                        //new record!
                        PlayerPrefs.SetInt(choosenMap + choosenLevel + choosenMission, points);

                        // Arcade leaderboards are 6 to 10 for Level1 to Level5.
                        int leaderBoardId = 0;
                    
                        switch (choosenLevel)
                        {
                            case "Level1":
                                leaderBoardId = 6;
                                break;
                            case "Level2":
                                leaderBoardId = 7;
                                break;
                            case "Level3":
                                leaderBoardId = 8;
                                break;
                            case "Level4":
                                leaderBoardId = 9;
                                break;
                            case "Level5":
                                leaderBoardId = 10;
                                break;
                        }
                    
                        MainMenuPlayServices.ReportScore(points, leaderBoardId);
                    }


                    if (points > PlayerPrefs.GetInt(choosenMap + choosenLevel + choosenMission + "missionGoal"))
                    {
                        finishText.text = "Success";
                        PlayerPrefs.SetString(choosenMap + choosenLevel + choosenMission + "complete", "completed");

                        levelManager.AddTrickScreen(false, 1000, "Complete!");
                        UnlockNextLevel();
                    } else
                    {
                        finishText.text = "FAILED";
                    }
                    Supersonic.Agent.showRewardedVideo ();
                }
                // Resume is hidden because the run is over. The return avoids indexing one past
                // the end of checkPoints.
                resumeBtn.SetActive(false);
                return;
            }
        
        
            checkPoints[checkpointNo].SetActive(true);
        }


        /// <summary>
        /// Acts only when all three missions of the level are complete. It picks the level after
        /// choosenLevel, stores two trick unlock flags, marks the new level chosen and opened, and saves.
        /// choosenLevel stays the played level. Level5 has no case, so it only rewrites its own keys.
        /// </summary>
        void UnlockNextLevel()
        {
            string nextLevel = choosenLevel;
        
            // These keys match the "complete" strings written in SwitchCheckpointNo, so every
            // mission of this level must have met its goal on some run.
            if (PlayerPrefs.GetString(choosenMap + choosenLevel + "TimeTrialcomplete") == "completed"
            && PlayerPrefs.GetString(choosenMap + choosenLevel + "Knockoutcomplete") == "completed"
            && PlayerPrefs.GetString(choosenMap + choosenLevel + "Arcadecomplete") == "completed")
            {
                if (choosenLevel == "Level1")
                {
                    nextLevel = "Level2";
                    PlayerPrefs.SetInt("Backside 360", 1);
                    PlayerPrefs.SetInt("Backside 5-0", 1);
                    
                    openedTricksObj.SetActive(true);
                    openedTricksText.text = "Congratulations! You have unlocked Backside 360 and Backside 5-0";
                } else if (choosenLevel == "Level2")
                {
                    nextLevel = "Level3";
                    PlayerPrefs.SetInt("Backside 720", 1);
                    PlayerPrefs.SetInt("360 flip", 1);
                    
                    openedTricksObj.SetActive(true);
                    openedTricksText.text = "Congratulations! You have unlocked Backside 720 and 360 flip";
                } else if (choosenLevel == "Level3")
                {
                    nextLevel = "Level4";
                    PlayerPrefs.SetInt("Backside 1080", 1);
                    PlayerPrefs.SetInt("Trick3", 1);
                    
                    
                    openedTricksObj.SetActive(true);
                    openedTricksText.text = "Congratulations! You have unlocked Backside 1080 and Melon Grab";
                } else if (choosenLevel == "Level4")
                {
                    nextLevel = "Level5";
                
                    PlayerPrefs.SetInt("Spin KickTrick", 1);
                    PlayerPrefs.SetInt("Judo Air", 1);
                    
                    
                    openedTricksObj.SetActive(true);
                    openedTricksText.text = "Congratulations! You have unlocked Spin KickTrick and Air Walk";

                }
                PlayerPrefs.SetString("ChoosenLevel", nextLevel);
                PlayerPrefs.SetString(choosenMap + nextLevel, "opened");
                PlayerPrefs.Save();
            }
        }


        // Update is called once per frame
        private void Update()
        {
        }

        private void SwitchTraceCheckpoint()
        {
            print("SwitchTraceCheckpoint");

            // Advances to the following entry of the selected trace list and caches its transform.
            nextTraceCheckPoint++;
            nextTraceCheckPointTransform = traceCheckpoints[nextTraceCheckPoint].transform;

        }

        public void FindNextTraceCheckpoint()
        {
            RaycastHit hit;

            // Casts up to 500 units along this object's forward axis, hitting only the
            // TraceCheckpoints layer.
            Vector3 raydir = transform.TransformDirection(Vector3.forward);

            var layer = LayerMask.GetMask("TraceCheckpoints");
            if (Physics.Raycast(transform.position, raydir, out hit, 500f, layer))
            {
                print("found");
                Debug.DrawLine(transform.position, hit.point, Color.magenta);

                if (hit.collider.gameObject.tag == "traceCheckPoint")
                {
                    nextTraceCheckPointTransform = hit.collider.transform;

                    // The index is recovered by matching the hit object in the list; if the object
                    // isn't listed, the previous index stays.
                    foreach (var tr in traceCheckpoints)
                    {
                        if (nextTraceCheckPointTransform.gameObject == tr)
                        {
                            nextTraceCheckPoint = traceCheckpoints.IndexOf(tr);
                        }
                    }
                }
            }
        }

        #region collision Detect

        void OnTriggerEnter(Collider other)
        {
            // Inactive objects don't fire triggers, so only the one checkpoint that
            // SwitchCheckpointNo left active can be collected. Hiding it stops a second trigger.
            if (other.tag == "Checkpoint")
            {
                other.gameObject.SetActive(false);

                nextCheckpoint++;
                SwitchCheckpointNo(nextCheckpoint);
            }
        }

        #endregion
    
    }
}
