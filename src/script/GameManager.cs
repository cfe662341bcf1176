/*
 * Drives the game flow and HUD: a static state that Player reads before accepting input, menu
 * actions, the move counter and a once-per-second timer. A static instance set in Awake lets other
 * code record moves and report a win. It also publishes a Discord rich-presence activity at
 * startup and pumps the SDK's callbacks every frame.
 */
using System;
using Discord;
using TMPro;
using UnityEngine;

namespace script
{
    public enum GameState
    {
        Menu,
        Init,
        Game,
        GameOver
    }

    public class GameManager : MonoBehaviour
    {
        private const long DISCORD_APP_ID = 0L;
        private Discord.Discord discord;
        private const bool useDiscord = true;
        [SerializeField] GameObject Layout;
        [SerializeField]
        Board board;

        [SerializeField] private TextMeshProUGUI versionText;


        [SerializeField] GameObject bar;
        [SerializeField] TextMeshProUGUI movesCounterText;
        [SerializeField] TextMeshProUGUI timeText;


        [SerializeField] GameObject menu;
        [SerializeField] TextMeshProUGUI startText;
        [SerializeField] GameObject continueButton;
        [SerializeField] GameObject winText;

        private int movesCounter = 0;

        /// <summary>
        /// Static, so Player can check it without a reference; it starts in Menu, so no input is
        /// handled until NewGame sets Game.
        /// </summary>
        public static GameState _gameState = GameState.Menu;

        private bool hasInit;

        private float timePassed = 0; //seconds

        public static GameManager gameManager;
        
        private void Awake()
        {
            versionText.text = Application.version;
            
            gameManager = this;
            SetupDiscord();
        }

        private void Start()
        {
            // Looked up by object name here, replacing any value set in the Inspector.
            board = GameObject.Find("Board").GetComponent<Board>();
            // Runs UpdateTime once a second; the timer only advances in the Game state, so opening
            // the menu pauses it.
            InvokeRepeating(nameof(UpdateTime), 0.0f, 1.0f);
        }

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Pause();
            }

            // Every state case is empty, so the only per-frame work is the Escape check above and
            // the callback pump below; an unlisted state value throws.
            switch (_gameState)
            {
                case GameState.Menu:
                    break;
                case GameState.Init:
                    break;
                case GameState.Game:
                    break;
                case GameState.GameOver:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // The SDK delivers the results of UpdateActivity and ClearActivity through this call,
            // so it has to run each frame.
            discord.RunCallbacks();
        }


        private void UpdateTime()
        {
            if (_gameState != GameState.Game) return;
            timePassed++;
            var t = TimeSpan.FromSeconds(timePassed);
            // The hours part appears only from one hour on, e.g. 75 seconds shows 01:15 and 3700
            // shows 01:01:40; the colons are escaped as TimeSpan custom formats require.
            string formatted = t.ToString((timePassed >= 3600 ? @"hh\:" : "") + @"mm\:ss");
            timeText.text = "Time: " + formatted;
        }

        private void SetupDiscord()
        {
            discord = new Discord.Discord(DISCORD_APP_ID, (UInt64)CreateFlags.Default);
            ActivityManager activityManager = discord.GetActivityManager();

            Activity activity = new Activity
            {
                Timestamps =
                {
                    Start = DateTimeOffset.Now.ToUnixTimeMilliseconds()
                },
                Assets =
                {
                    LargeImage = "solitaire_logo_4"
                }
            };
            activityManager.UpdateActivity(activity, (result) =>
            {
                if (result == Discord.Result.Ok)
                {
                    Debug.Log("Everything fine!");
                }
            });
        }

        public Board GetBoard() => board;

        /// <summary>
        /// Goes through the instance set in Awake, so it only works once Awake has run.
        /// </summary>
        public static void NewMove()
        {
            gameManager.movesCounter += 1;
            gameManager.movesCounterText.text = $"Moves: {gameManager.movesCounter}";
        }

        public void Quit()
        {
            discord.GetActivityManager().ClearActivity(result =>
            {
                if (result == Discord.Result.Ok)
                    Debug.Log("ClearActivity: OK");
                else
                    Debug.Log("ClearActivity: Failed!");
            });
            Application.Quit();
        }

        public void Pause()
        {
            menu.SetActive(true);
            _gameState = GameState.Menu;
        }

        public void Continue()
        {
            menu.SetActive(false);
            _gameState = GameState.Game;
        }

        public void OnWin()
        {
            // With Continue hidden, the menu shown after a win offers only a new game.
            continueButton.SetActive(false);
            menu.SetActive(true);
            winText.SetActive(true);
            Debug.Log("Win!!!");
            _gameState = GameState.GameOver;
        }

        public void NewGame()
        {
            AudioManager.Play("shuffle1");
            continueButton.SetActive(true);
            // The board is dealt first, and then the counters reset and the state switches to
            // Game, so the timer and Player input resume on the fresh layout.
            board.NewLayout();
            timePassed = 0;
            timeText.text = $"Time: 00:00";
            movesCounter = 0;
            movesCounterText.text = $"Moves: 0";
            _gameState = GameState.Game;
            hasInit = true;
            menu.SetActive(false);
            winText.SetActive(false);
            bar.SetActive(true);
            Layout.SetActive(true);
        }

        public void StartGame()
        {
            // Only relabels the start text; play itself begins in NewGame.
            startText.text = "Continue";
        }
    }
}
