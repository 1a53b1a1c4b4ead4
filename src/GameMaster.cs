/*
 * Runs the whole flow of the game, from the logo and main menu through levels, replays, game over,
 * victory and the result screens, and keeps the run state that those screens read. The other code
 * reaches one instance through the static accessor, and Start keeps its root, cameras and UI alive
 * across scene loads. Scene changes are deferred: LoadLevel only records a name, and Update
 * performs the load a few frames later. Panels are switched mostly through a GameObjActivator with
 * delays, so many of them appear only after the new scene has loaded. The character is placed in
 * two steps: the first call arms a timer, and Update finishes the placement once activateCharDelay
 * has passed.
 */
using UnityEngine;
using System;
using System.Collections;

public class GameMaster : MonoBehaviour
{
    private static GameMaster _firstInstance = null;
    public static GameMaster instance
    {
        get
        {
            if (_firstInstance == null)
            {
                // The search runs only while nothing is cached. If no object is found, a warning
                // is logged, null is returned, and the next access searches again.
                _firstInstance = FindObjectOfType(typeof(GameMaster)) as GameMaster;
                if (_firstInstance == null)
                {
                    Debug.LogWarning("GameMaster object is not found!");
                }
            }
            return _firstInstance;
        }
    }
    
    public string version;

	// Общие объекты.
	//
    public Transform character;
    /// <summary>
    /// StartGame replaces this with the selected knight's prefab, and SetCharacterToStart
    /// instantiates it whenever character is null. It must therefore be a GameObject prefab, or the
    /// cast there fails.
    /// </summary>
    public UnityEngine.Object characterPrefab;
    public Transform startPos;
    public GameObject uiRoot;
    public Transform mainCamera;
    public Transform uiCamera;
    public Transform pseudoCamera;
	
	// Игровые данные.
	//
    [HideInInspector]
    public int cntLife;
    [HideInInspector]
    public int cntHeart;
    [HideInInspector]
    public int cntElixir;
    [HideInInspector]
    public int cntDaisy;
    [HideInInspector]
    public int levelCurrent;
    [HideInInspector]
    public bool isAppStarted;
    [HideInInspector]
    public bool isGameStarted;
    [HideInInspector]
    public bool isGameOver;
    [HideInInspector]
    public bool isGamePaused;
    [HideInInspector]
    public bool isDestructionTimer;            // Управление движением объекта Destruction
    /// <summary>
    /// This is the z coordinate reached by Destruction. Update advances it while isDestructionTimer
    /// is set, and Finish compares it with the character's z. It is parked at -100 outside play and
    /// set relative to the character when the character is placed.
    /// </summary>
    public float destructionDistance;
    /// <summary>
    /// This counts seconds since SetCharacterToStart armed the activation. Update retries the
    /// placement once the count exceeds activateCharDelay.
    /// </summary>
    private float activateCharTimer;           // Таймер активации персонажа
    private bool isActivateCharTimer;
    /// <summary>
    /// DestructionStop fills this in, and the Lucky and Champion checks in Finish read it. It keeps
    /// the last stored value, or zero if it was never set.
    /// </summary>
    private Vector3 finishCharPosition = Vector3.zero;

    public float cameraDistanceMainMenu = 5;
    public float cameraDistanceLevel = 8;
    public int levelMax = 1;
    [HideInInspector]
    public int levelStart = 1;
    [HideInInspector]
    public int levelAccess = 1;
    [HideInInspector]
    public bool isFirstStart = true;
    public float destructionSpeed = 5;
    /// <summary>
    /// This is an offset on z from the character's start. With -20, Destruction begins 20 units
    /// behind, and at destructionSpeed 5 it closes that gap in 4 seconds if the character stands
    /// still.
    /// </summary>
    public float destructionStart = -20;
    public float activateCharDelay = 1f;
    /// <summary>
    /// Lucky is earned when the gap between the character and Destruction at the finish is at most
    /// this many units.
    /// </summary>
    public float achivmentLucky_Distance = 1.5f;
    /// <summary>
    /// Champion is earned when that finish gap, divided by the character's z, reaches at least this
    /// fraction.
    /// </summary>
    public float achivmentChampion_Part = 0.4f;

	// Объекты и флаги, определяющие состояние приложения.
	//
    public GameObject panelMainMenu;
    public GameObject panelMainMenuPopup;
    public GameObject panelGameControl;
    public GameObject panelGameControlMobile;
    public GameObject panelGameOver;
    public GameObject panelPauseMenu;
    public GameObject panelGameVictory;
    public GameObject panelIntro;
    public GameObject panelLoading;
    public GameObject panelMap;
    public GameObject panelSelectKnight;
    public GameObject panelGameResult;
    public GameObject panelGameMedal;
    public GameObject panelMessage;
    public GameObject panelMessageOK;
    public GameObject panelAchivments;
    public GameObject panelOptions;
    public GameObject panelAuthors;
    public GameObject panelLogo;
    public GameObject panelPurchases;
    public GameObject panelDailyRewards;

    [HideInInspector]
    public bool isUnityAndroid;

    [HideInInspector]
    public AudioSource audioMusic;
    [HideInInspector]
    public GameObjActivator goActivator;
	
	// Monetization.
	//
    public bool isAdsUsing = true;
	public string AdUnitID_Banner;
	public string AdUnitID_Interstitial;
    public float delay_AdUnitID_Interstitial = 1f;
    public string urlPurchaseReg = "http://zenvedor.example/unity/purchasereg.php";
    /// <summary>
    /// This is the number of Update calls to wait before a deferred scene load. With 3, the counter
    /// goes 0→1→2→3, and the load happens on the fourth Update after LoadLevel.
    /// </summary>
    private int delayFrameLoadLevel = 3;
    private int counterFrameLoadLevel;
    private bool isLoadLevel;
    /// <summary>
    /// A second LoadLevel call made before the load fires replaces this name and restarts the frame
    /// count, so only the last request is loaded.
    /// </summary>
    private string loadLevelName = string.Empty;
    private bool isAdsStarted;
	
    /// <summary>
    /// Подготовка игры к запуску.
    /// </summary>
    private void Start()
    {
        // Every flow below loads a new scene, so these objects would otherwise be destroyed on the
        // first load.
        DontDestroyOnLoad(gameObject);
        DontDestroyOnLoad(startPos.gameObject);
        DontDestroyOnLoad(uiRoot);
        DontDestroyOnLoad(mainCamera.gameObject);
        DontDestroyOnLoad(pseudoCamera.gameObject);

        // These assignments override the Inspector values. isAdsUsing can still be cleared a few
        // lines below when the player owns the ad-free option.
        isUnityAndroid = true;
        isAdsUsing = true;

         // This reads the AudioSource on the main camera. The menu and level flows reuse it with
         // Play and Stop.
         audioMusic = mainCamera.audio;
 
        // Сворачиваем все панели приложения.
        panelMainMenu.SetActive(false);
        panelMainMenuPopup.SetActive(false);
        panelGameControl.SetActive(false);
        panelGameControlMobile.SetActive(false);
        panelGameOver.SetActive(false);
        panelPauseMenu.SetActive(false);
        panelGameVictory.SetActive(false);
        panelIntro.SetActive(false);
        panelLoading.SetActive(false);
        panelMap.SetActive(false);
        panelSelectKnight.SetActive(false);
        panelGameResult.SetActive(false);
        panelGameMedal.SetActive(false);
        panelAchivments.SetActive(false);
        panelOptions.SetActive(false);
        panelAuthors.SetActive(false);
        panelPurchases.SetActive(false);
        panelDailyRewards.SetActive(false);

        // The logo is the only panel left on. ShowMainMenu schedules its removal after one second,
        // because isAppStarted is still false at that point.
        panelLogo.SetActive(true);

        // All delayed panel switches go through this component, so it must sit on the same
        // GameObject. Otherwise every SetActivation call below fails.
        goActivator = GetComponent<GameObjActivator>();   // Обрабатыватель отложенной активации (де-активации) объекта

        // The saved data must be read first, because levelAccess, adsFree and the language below
        // all come from it.
        PlayerData.Read();

        levelAccess = PlayerData.levelAccess;
        
        if (PlayerData.adsFree)
        {
            isAdsUsing = false;
        }

        if (Localization.instance != null)
        {
            PlayerData.CheckLanguage();
            Localization.instance.currentLanguage = PlayerData.language;    // установка языка из сохранения
        }

        // This is called before isAppStarted is set, so the first pass fades out the logo instead
        // of showing the loading panel.
        ShowMainMenu();

        isAppStarted = true;
    }

    /// <summary>
    /// Регулярное обновление состояния игры и приложения.
    /// </summary>
    private void Update()
    {
        // Движение объекта Destruction.
        if (isDestructionTimer)
        {
            // For example, a speed of 5 and a frame of 0.02 s add 0.1 units per frame.
            destructionDistance += destructionSpeed * Time.deltaTime;
        }

        // Время запаздывания для активации персонажа.
        if (isActivateCharTimer)
        {
            activateCharTimer += Time.deltaTime;
            if (activateCharTimer > activateCharDelay)
            {
                // SetCharacterToStart returns false while the new scene has no _StartPosition yet.
                // The flag then stays set, and the placement is retried on every following frame.
                if (SetCharacterToStart())      // Если успешная активация персонажа, то заканчиваем попытки.
                {
                    isActivateCharTimer = false;
                }
            }
        }

        if (isLoadLevel)
        {
            // The Update that reaches delayFrameLoadLevel issues the load and clears the flag, so
            // each request loads exactly once.
            if (counterFrameLoadLevel >= delayFrameLoadLevel)
            {
                Application.LoadLevel(loadLevelName);
                isLoadLevel = false;
            }
            else
            {
                counterFrameLoadLevel++;
            }
        }
    }

    /// <summary>
    /// Показать главное меню.
    /// </summary>
    public void ShowMainMenu()
    {
        isGameStarted = false;

        isDestructionTimer = false;     // Отключим управление Destruction
        destructionDistance = -100f;    // Уводим Destruction подальше от персонажа (т.к. он может быть рядом, если мы перешли сюда из игры)
        
        // Панели.
        panelGameControl.SetActive(false);
        panelGameControlMobile.SetActive(false);
        panelGameVictory.SetActive(false);
        panelGameOver.SetActive(false);
        panelGameResult.SetActive(false);

        if (isAppStarted)   // При перезагрузке игры.
        {
            panelLoading.SetActive(true);
        }
        // The final true makes the activator wait until the scene load has finished, as well as
        // the half second, before the menu appears.
        goActivator.SetActivation(panelMainMenu, 0.5f, true);

        if (character)      // Персонаж может быть из предыдущей игры.
        {
            character.gameObject.SetActive(false);
        }

        // Уровень.
        LoadLevel("MainMenu");

        //--- Offscreen.
        if (isAppStarted)
        {
            // On a return from a game the loading panel fades out. On the first launch, the logo
            // fades out instead.
            goActivator.SetDeactivation(panelLoading, 0.5f, true);
        }
        else
        {
            goActivator.SetDeactivation(panelLogo, 1f, true);
        }
        SetCameraPosition(startPos, cameraDistanceMainMenu, 0f);    // Ставим камеру в начальную позицию.
        audioMusic.Play();
        // The first call here starts the banner plugin, because isAdsStarted is still false.
        AdsShow();
        // This may hide the menu after 2 seconds and show the daily reward panel after 2.5
        // seconds.
        CheckDailyRewards();
    }

    /// <summary>
    /// Начать игру в выбранном уровне.
    /// </summary>
    /// <param name="level">Номер уровня.</param>
    public void StartGame(int level)
    {
        AdsHide();

        // Level 0 stands for the intro scene rather than a numbered level.
        if (level == 0)
        {
            ShowIntro();
        }
        else
        {
            // CheckGameOver decrements lives and replays while the count stays at zero or above. A
            // value of 2 therefore gives three attempts: 2→1, 1→0, then 0→-1 ends the run.
            cntLife = 2;
            cntHeart = 0;
            cntElixir = 0;
            cntDaisy = 0;
            isGameOver = false;
            isGameStarted = true;
            isFirstStart = false;
            isDestructionTimer = false;

            // Zero is the marker NextLevel reads to start at levelStart instead of stepping.
            levelCurrent = 0;
            levelStart = level;
            LumosAnalytics.RecordEvent("Level_start", levelStart.ToString() + " level", true);
            
            // SetCharacterToStart names each clone "Character" plus the knight name. A mismatch
            // means another knight is selected, so the old clone is destroyed, and the null
            // reference causes a fresh instantiation.
            if (character != null && character.name != "Character" + UISelectKnight.knightInfo.nameKnight)
            {
                Destroy(character.gameObject);
                character = null;
            }

            characterPrefab = UISelectKnight.knightInfo.prefab;

            // With levelCurrent at 0, this loads levelStart and resets the collected items.
            NextLevel(0);
        }
    }

    /// <summary>
    /// Показать вступительный ролик /Интро/.
    /// </summary>
    public void ShowIntro()
    {
        panelMainMenu.SetActive(false);
        panelLoading.SetActive(true);
        
        audioMusic.Stop();

        // Уровень.
        Application.LoadLevel("Intro");

        goActivator.SetActivation(panelIntro, 0f, true);
        goActivator.SetDeactivation(panelLoading, 0f, true);
    }

    /// <summary>
    /// Перейти на следующий уровень.
    /// </summary>
    /// <param name="level">Шаг перехода по уровням для достижения следующего.</param>
    public void NextLevel(int level)
    {
        AdsHide();
        
        if (levelCurrent == 0)      // В самом начале игры.
        {
            levelCurrent = levelStart;
            cntHeart = 0;
            cntElixir = 0;
            cntDaisy = 0;
        }
        else
        {
            // For example, levelCurrent 3 with a step of 1 gives 4, while a step of 0 replays
            // level 3.
            levelCurrent += level;      // Текущий уровень.
            cntDaisy = 0;
            // A replay requested after lives ran out continues with one spare life. For example,
            // cntLife -1 becomes 1.
            if (level == 0 && cntLife < 0)
            {
                cntLife = 1;
            }
        }

        // For example, with levelMax 1, finishing level 1 and stepping by 1 gives 2 > 1, which
        // leads to the victory scene.
        if (levelCurrent > levelMax)        // Пройдены все уровни - заключаем игру - победа.
        {
            ShowVictory();
        }
        else                                // Выбран определенный уровень.
        {
            if (character)
            {
                character.gameObject.SetActive(false);
            }
            panelMainMenu.SetActive(false);
            panelIntro.SetActive(false);        // Может быть переход на следующий уровень из интра.
            panelLoading.SetActive(true);

            // Destruction stays frozen until the deferred character placement sets the flag again.
            isDestructionTimer = false;

            // Уровень.
            destructionDistance = destructionStart;
            // The scene name is built from the number, so level 4 loads "Level4", which must exist
            // among the build scenes.
            LoadLevel("Level" + levelCurrent);

            goActivator.SetDeactivation(panelLoading, 0.5f, true);
            goActivator.SetActivation(panelGameControl, 0.5f, true);
            if (isUnityAndroid)
            {
                goActivator.SetActivation(panelGameControlMobile, 0.5f, true);
            }
            isGameStarted = true;
            SetCameraPosition(startPos, cameraDistanceLevel, 0f);    // Ставим камеру для данного уровня.
            audioMusic.Play();
            
            // This call only arms the timer. Update completes the placement after
            // activateCharDelay seconds, when the loaded scene provides _StartPosition.
            SetCharacterToStart();      // Активируем и ставим персонажа в точку старта. 
        }
    }

    /// <summary>
    /// Scores a finished or failed level. It awards first-time medals, computes the level and daisy
    /// points and the medal count, keeps the best score, opens the next level, saves, and then
    /// opens either the medal panel or the result panel.
    /// </summary>
    public void Finish(bool isFinished)
    {
        isGameStarted = false;
        
        int scores = 0;
        
        UIGameMedal uiGameMedal = panelGameMedal.GetComponent<UIGameMedal>();
        uiGameMedal.DisableMedals();

        // The level score starts at zero, so a failed run earns only daisy points.
        UIGameResult.scoresLevel = 0;

        if (isFinished)         // Только для пройденных уровней.
        {
            // Because this is an else-if chain, at most one place medal is given per call, the
            // first one that matches. If levelMax were 5 and Forest was not yet earned, finishing
            // level 5 would give Forest, and Knight would wait for a later finish.
            if (!PlayerData.achivmentVillage && levelCurrent == 1)
            {
                PlayerData.achivmentVillage = true;     // Выбранный поход до этого уровня пройден (в число медалей уже не входит).
                
                scores = 1000;
                uiGameMedal.medals[0] = true;
                
                LumosAnalytics.RecordEvent("Achivment", "Village");
            }
            else if (!PlayerData.achivmentCave && levelCurrent == 3)
            {
                PlayerData.achivmentCave = true;     // Выбранный поход до этого уровня пройден (в число медалей уже не входит).
                
                scores = 2000;
                uiGameMedal.medals[1] = true;
                
                LumosAnalytics.RecordEvent("Achivment", "Cave");
            }
            else if (!PlayerData.achivmentForest && levelCurrent == 5)
            {
                PlayerData.achivmentForest = true;     // Выбранный поход до этого уровня пройден (в число медалей уже не входит).
                
                scores = 3000;
                uiGameMedal.medals[2] = true;
                
                LumosAnalytics.RecordEvent("Achivment", "Forest");
            }
            else if (!PlayerData.achivmentKnight && levelCurrent == levelMax)
            {
                PlayerData.achivmentKnight = true;     // Все походы пройдены (в число медалей уже не входит).
                
                scores = 5000;
                uiGameMedal.medals[5] = true;
                
                LumosAnalytics.RecordEvent("Achivment", "Knight");
            }

            // For example, a finish at z 100 with Destruction at 99 leaves a gap of 1 ≤ 1.5, which
            // adds 1500 on top of any place medal.
            if (!PlayerData.achivmentLucky && (finishCharPosition.z - destructionDistance) <= achivmentLucky_Distance)
            {
                PlayerData.achivmentLucky = true;     // Проскочили в шаге перед зубами Destruction.
                
                scores += 1500;
                uiGameMedal.medals[3] = true;

                LumosAnalytics.RecordEvent("Achivment", "Lucky");
            }
            if (!PlayerData.achivmentChampion)
            {
                // For example, a stored finish z of 100, Destruction at 50 and the character at z
                // 100 give 50 / 100 = 0.5 ≥ 0.4, so Champion is earned.
                if (((finishCharPosition.z - destructionDistance) / character.position.z) >= achivmentChampion_Part)
                {
                    PlayerData.achivmentChampion = true;     // На старте Destruction был далеко и по дороге не было вреза трапой.
                
                    scores += 1500;
                    uiGameMedal.medals[4] = true;

                    LumosAnalytics.RecordEvent("Achivment", "Champion");
                }
            }

            // For example, starting at level 2 and finishing level 4 with no medal gives 500 +
            // 250·2 = 1000. With Lucky added, the total is 2500.
            UIGameResult.scoresLevel = 500 + 250 * (levelCurrent - levelStart) + scores;    // Очки за прохождение уровня.

        }

        UIGameResult.scoresDaisy = cntDaisy * 10;                                           // Очки за ромашки.
        // For example, 1000 level points plus 12 daisies (120) give round(1120 · 0.1) = 112
        // medals. A failed run with 7 daisies gives 7 medals.
        UIGameResult.medals = Mathf.RoundToInt((UIGameResult.scoresLevel + UIGameResult.scoresDaisy) * 0.1f);   // Медали.
        int totalScores = UIGameResult.scoresLevel + UIGameResult.scoresDaisy;
        
        PlayerData.medals += UIGameResult.medals;       // Во все медали записываем медали за пройденный /или нет/ уровень.
        // The stored value is the best score: a run that beats it replaces it.
        if (totalScores > PlayerData.scores)            // Очки за все прохождения игры.
        {
            PlayerData.scores = totalScores;
        }
        
        LumosAnalytics.RecordEvent("Medals get", UIGameResult.medals);
        LumosAnalytics.RecordEvent("Medals All", PlayerData.medals);
        
        UIGameResult.isFinished = isFinished;

        // Only finishing the highest open level unlocks the next one. For example, access 3 with
        // level 3 finished becomes 4, while replaying level 2 changes nothing.
        if (isFinished && levelAccess == levelCurrent)
        {
            levelAccess = levelCurrent + 1;
            PlayerData.levelAccess = levelAccess;           // Записываем в PlayerData пройденный уровень (открытый следующий уровень)
            LumosAnalytics.RecordEvent("LevelAccess", "" + levelAccess, true);
        }
        // This counts the levels played in this run. For example, starting at 2 and ending at 4
        // gives 3.
        LumosAnalytics.RecordEvent("LevelPass", "" + (levelCurrent - levelStart + 1));

        // The save comes after all PlayerData changes above, so medals, best score, achievements
        // and access are stored together.
        PlayerData.Write();

        // No new medal leads straight to the result panel. An interstitial is requested only for a
        // failed run, and half of its delay is used, so 1 second becomes 0.5.
        if (scores == 0)
        {
            float delay = 0f;
            if (! isFinished)
            {
                delay = AdsShowInterstitial();
            }
            panelGameResult.GetComponent<UIGameResult>().Activate(delay * 0.5f);
        }
        else
        {
            panelGameMedal.GetComponent<UIGameMedal>().Activate();
        }
    }

    /// <summary>
    /// Проверить - игра закончена или переигровка уровня.
    /// </summary>
    public void CheckGameOver()
    {
        cntLife--;
        if (cntLife >= 0)
        {
            isDestructionTimer = false;
            destructionDistance = -100f;    // Уводим Destruction подальше от персонажа
            // The same scene is reloaded. The persistent character is then repositioned at that
            // scene's start point by the deferred placement.
            LoadLevel("Level" + levelCurrent);
            goActivator.SetActivation(panelGameControl, 0.25f, true);
            if (isUnityAndroid)
            {
                goActivator.SetActivation(panelGameControlMobile, 0.25f, true);
            }
            SetCharacterToStart();
        }
        else
        {
            // Once lives run out, the run is scored as unfinished, which gives daisy points only.
            panelGameControlMobile.SetActive(false);
            Finish(false);
        }
    }

    /// <summary>
    /// Показать финальный экран - конец игры - GAME OVER.
    /// </summary>
    public void ShowGameOver()
    {
        isGameStarted = false;

        isDestructionTimer = false;

        panelGameControl.SetActive(false);
        panelGameControlMobile.SetActive(false);
        panelIntro.SetActive(false);
        panelLoading.SetActive(true);

        audioMusic.Stop();
        
        if (character)
        {
            character.gameObject.SetActive(false);
        }

        // Уровень.
        LoadLevel("GameOver");

        // Камера.
        SetCameraPosition(startPos, cameraDistanceMainMenu, 0f);    // Ставим камеру в начальную позицию.
        
        goActivator.SetDeactivation(panelLoading, 0.5f, true);
        goActivator.SetActivation(panelGameOver, 0.5f, true);

        AdsShow();
    }

    /// <summary>
    /// Показываем арену победы.
    /// </summary>
    public void ShowVictory()
    {
        audioMusic.Stop();
        
        panelGameControl.SetActive(false);
        panelGameControlMobile.SetActive(false);
        // The character is dereferenced here without a null check, so a character must exist when
        // this is reached.
        character.gameObject.SetActive(false);

        // Уровень.
        LoadLevel("GameVictory");

        // The victory panel appears 0.25 seconds after the call and after the scene load has
        // finished.
        goActivator.SetActivation(panelGameVictory, 0.25f, true);
    }

    public void ShowMessage(string key, GameObject panelReturn)
    {
        // UIMessage reads these static fields, so they are set before the panel is switched on.
        UIMessage.messageKey = key;

        // The field is reset first, so a return panel from an earlier message is not reused when
        // null is passed.
        UIMessage.panelReturn = null;
        if (panelReturn != null)
        {
            UIMessage.panelReturn = panelReturn;
        }

        // The panel appears at once, because a zero delay without the loading flag is processed
        // immediately, and it is switched off after 5 seconds.
        instance.goActivator.SetActivation(instance.panelMessageOK, 0f, false);
        instance.goActivator.SetDeactivation(instance.panelMessageOK, 5f, false);
    }

    /// <summary>
    /// Активация персонажа.
    /// </summary>
    private bool SetCharacterToStart()
    {
        // The method works in two passes. A call made while no activation is pending only starts
        // the timer and returns false. A call made while one is pending places or creates the
        // character and returns true, or returns false if the start point is missing.
        bool result = false;

        if (! isActivateCharTimer)
        {
            activateCharTimer = 0f;
            isActivateCharTimer = true;
        }
        else
        {
            // GameObject.Find returns only active objects, so the start point must be active in
            // the loaded scene.
            GameObject startPosObj = GameObject.Find("_StartPosition");
            if (! startPosObj)
            {
                Debug.LogWarning("_StartPosition not found! Level: " + Application.loadedLevelName);
                return false;
            }
            Transform startPos = startPosObj.transform;
            if (character == null)   // Клонирование персонажа, если не был установлен на сцене (при первом запуске).
            {
                // The first placement instantiates the prefab at the start point. The name is then
                // set so that StartGame can detect a change of knight.
                character = (Instantiate(characterPrefab, startPos.position, startPos.rotation) as GameObject).transform;
                character.gameObject.name = "Character" + UISelectKnight.knightInfo.nameKnight;
                character.GetComponent<InputController>().pseudoCamera = this.pseudoCamera;
                // The clone survives scene loads, so later levels and replays only move it.
                DontDestroyOnLoad(character.gameObject);
            }
            else    // Установка координат персонажа из точки старта - для переигровки, например.
            {
                character.position = startPos.position;
                character.rotation = startPos.rotation;
            }

            character.gameObject.SetActive(true);
            // RequireReceiver makes Unity log an error when nothing on the character handles
            // OnRestart.
            character.gameObject.SendMessage("OnRestart", SendMessageOptions.RequireReceiver);
            
            SetCameraPosition(character, cameraDistanceLevel, 0f);      // 0f - перемещение картинки по горизонтали

            isDestructionTimer = true;          // Разрешаем движение Destruction
            // For example, a start at z 0 with destructionStart -20 puts Destruction at -20.
            destructionDistance = character.position.z + destructionStart;
            isActivateCharTimer = false;
            result = true;
        }
        
        return result;
    }

    /// <summary>
    /// Points the Camera2D on the main camera at a target and sets its distance and horizontal
    /// shift. The menu flows use startPos, and the level flow uses the character.
    /// </summary>
    public void SetCameraPosition(Transform target, float distance, float moveToDistance)
    {
        Camera2D cam2D = mainCamera.GetComponent<Camera2D>();
        cam2D.target = target;
        cam2D.distance = distance;
        cam2D.moveToDistance = moveToDistance;
    }
    
    /// <summary>
    /// This freezes Destruction and stores where the character stopped. Finish reads that position,
    /// so without a call here beforehand it uses an older value or zero.
    /// </summary>
    public void DestructionStop()
    {
        isDestructionTimer = false;     // Отключим управление Destruction
        finishCharPosition = character.position;
    }
	
    /// <summary>
    /// Reward windows are 24-hour slots counted from lastReward. With a stage s, a time inside
    /// [L+24s, L+24(s+1)) does nothing, the next slot raises the stage and shows the panel,
    /// anything later restarts the streak at stage 1, and an earlier time resets the stage to 0
    /// with no panel.
    /// </summary>
    public void CheckDailyRewards()
    {
        double hourDelay = 24;
        int dailyStage = PlayerData.dailyRewardStage;
        DateTime lastReward = PlayerData.lastDailyReward;
        DateTime now = DateTime.UtcNow;
        
        if ((lastReward.AddHours(hourDelay * dailyStage) < now) && (now < lastReward.AddHours(hourDelay * (dailyStage + 1))))
        {
            return;
        }
                
        // For example, with L as the stored time and stage 2, a check 80 hours later falls in
        // 72–96, so the stage becomes 3 and the panel opens. A check 50 hours later falls in 48–72
        // and returned above.
        if ((lastReward.AddHours(hourDelay * (dailyStage + 1)) < now) && (now < lastReward.AddHours(hourDelay * (dailyStage + 2))))
        {
            PlayerData.dailyRewardStage++;
            PlayerData.Write();

            goActivator.SetDeactivation(panelMainMenu, 2f, true);
            goActivator.SetActivation(panelDailyRewards, 2.5f, true);
        }
        else if ((lastReward.AddHours(hourDelay * (dailyStage + 2))) < now)
        {
            // Backdating by 24 hours puts the current time at the start of stage 1's window, so
            // the next check returns early until a further day has passed.
            PlayerData.dailyRewardStage = 1;
            PlayerData.lastDailyReward = now.AddHours(-hourDelay);
            PlayerData.Write();

            goActivator.SetDeactivation(panelMainMenu, 2f, true);
            goActivator.SetActivation(panelDailyRewards, 2.5f, true);
        }
        else
        {
            // This covers a time before L+24s, for example a stored time ahead of the clock. The
            // streak restarts at stage 0 without a reward.
            PlayerData.dailyRewardStage = 0;
            PlayerData.lastDailyReward = now;
            PlayerData.Write();
        }
    }

	
#region Monetization.
	
    public void AdsStart()
	{
        // The flag is set even when ads are off, so AdsShow does not call this again.
        isAdsStarted = true;
        
		if (isAdsUsing)
		{
			AdMobUnityPlugin.StartAds(AdUnitID_Banner);
			AdMobUnityPlugin.SetPosition("bottom");
			AdMobUnityPlugin.SetBanner("SMART_BANNER");
		}
    }
    
    public void AdsShow()
    {
        if (! isAdsStarted)
        {
            AdsStart();
        }

		// adsFree is checked again here because isAdsUsing is cleared only at Start. An ad-free
		// state set later in the session therefore also stops the banner.
		if (isAdsUsing && ! PlayerData.adsFree)
		{
			AdMobUnityPlugin.ShowAds();
            AdMobUnityPlugin.RefreshAd();
		}
	}

    /// <summary>
    /// Requests an interstitial and returns how long the caller should wait. The value is 0 when
    /// ads are off, and Finish halves it before opening the result panel.
    /// </summary>
    public float AdsShowInterstitial()
	{
        float delay = 0f;
		if (isAdsUsing && ! PlayerData.adsFree)
		{
            AdMobUnityPlugin.StartInterstitial(AdUnitID_Interstitial);
            delay = delay_AdUnitID_Interstitial;
		}
        return delay;
    }

	public void AdsHide()
	{
        // Hide and stop act only on a plugin that AdsStart has started.
        if (isAdsUsing && isAdsStarted)
		{
            AdMobUnityPlugin.HideAds();
        }
	}
	
	public void AdsStop()
	{
        if (isAdsUsing && isAdsStarted)
		{
            AdMobUnityPlugin.StopAds();
        }
	}

    /// <summary>
    /// Posts the purchase details as a form to urlPurchaseReg. The fake flag only changes the title
    /// field, and the request runs in the SendMail coroutine so the frame is not blocked.
    /// </summary>
    public void SendMailPurchase(PurchaseInfo purchaseInfo, string message, bool fake)
    {
        WWWForm formp = new WWWForm();

        formp.AddField("key", "PURCHASE_REG_KEY");
        
        formp.AddField("gameId", "Knight Adventure");
        formp.AddField("orderId", purchaseInfo.orderId);
        formp.AddField("productId", purchaseInfo.productId);
        formp.AddField("purchasePayload", purchaseInfo.purchasePayload);
        formp.AddField("purchaseState", purchaseInfo.purchaseState);
        formp.AddField("purchaseTime", purchaseInfo.purchaseTime.ToString());
        formp.AddField("message", message);
        formp.AddField("title", fake ? "False purchase" : "New purchase!");
        
        StartCoroutine(SendMail(urlPurchaseReg, formp));
    }
 
    /// <summary>
    /// The coroutine waits for the request to finish. It then trims and upper-cases the reply, and
    /// any reply other than "1" is logged as a warning.
    /// </summary>
    public IEnumerator SendMail(string url, WWWForm formp)
    {
        WWW web = new WWW(url, formp);
        yield return web;
        
        string result = web.text.Trim().ToUpper();
        if (result != "1")
        {
            Debug.LogWarning("Email didn`t send (" + web.text + ")");
        }
    }

#endregion

    /// <summary>
    /// This only queues the scene. Update loads it after delayFrameLoadLevel frames, so panels
    /// switched in the same call are updated first.
    /// </summary>
    private void LoadLevel(string name)
    {
        loadLevelName = name;
        counterFrameLoadLevel = 0;
        isLoadLevel = true;
    }
}
