// The host's part: builds what the game's scenes would hold (the engine's scene files are not here)
// and a builder per scene name for the engine stand-in's level loads.
using System.Reflection;
using UnityEngine;

public static class Scene
{
    public const float frameTime = 1f / 30;
    public static readonly string[] knights = { "Pikelot", "Agnarr", "Lars" };
    public static readonly int[] prices = { 0, 1000, 2000 };

    /// <summary>
    /// The objects of the first scene: GameMaster and every object its fields name.
    /// </summary>
    public static GameMaster Build()
    {
        GameMaster gm = null;
        Engine.Build(() =>
        {
            GameObject go = new GameObject("GameMaster");
            gm = go.AddComponent<GameMaster>();
            go.AddComponent<GameObjActivator>();
            gm.levelMax = 6;
            gm.startPos = new GameObject("StartPos").transform;
            gm.pseudoCamera = new GameObject("PseudoCamera").transform;
            GameObject cam = new GameObject("Main Camera");
            Camera2D cam2D = cam.AddComponent<Camera2D>();
            cam2D.moveSpeed = new AnimationCurve(new Keyframe(0, 2), new Keyframe(1, 10));
            cam2D.moveSpeedSide = new AnimationCurve(new Keyframe(0, 0.1f), new Keyframe(1, 1));
            cam.AddComponent<AudioSource>().clipLength = 600;
            gm.mainCamera = cam.transform;

            gm.uiRoot = new GameObject("UI Root");
            gm.uiRoot.AddComponent<Localization>();
            foreach (FieldInfo f in typeof(GameMaster).GetFields())
            {
                if (f.Name.StartsWith("panel"))
                {
                    GameObject panel = Child(gm.uiRoot, "P" + f.Name.Substring(1));
                    panel.AddComponent<UIPanel>();
                    panel.SetActive(false);
                    f.SetValue(gm, panel);
                }
            }

            GameObject select = gm.panelSelectKnight;
            select.AddComponent<UISelectKnight>();
            foreach (string name in new[] { "ButtonPlay", "ButtonReturn", "ButtonMedals" })
                Child(select, name).AddComponent<UISelectKnight>();
            Child(Child(select, "PanelBuy"), "ButtonBuy").AddComponent<UISelectKnight>();
            Label(select, "LabelPrice").AddComponent<UISelectKnight>();
            GameObject labelName = Label(select, "LabelNameKnight");
            labelName.AddComponent<UILocalize>();
            labelName.AddComponent<UISelectKnight>();

            gm.panelPurchases.AddComponent<UIPurchases>();
            foreach (string name in new[] { "ButtonReturn", "Button_5000", "Button_10000", "Button_FullAccess" })
                Child(gm.panelPurchases, name).AddComponent<UIPurchases>();

            gm.panelPauseMenu.AddComponent<UIPauseMenu>();
            Child(gm.panelPauseMenu, "ButtonResume").AddComponent<UIPauseMenu>();
            GameObject endGame = Child(gm.panelPauseMenu, "ButtonEndGame");
            GameObject hint = Label(endGame, "Label");
            hint.AddComponent<UILocalize>();
            endGame.AddComponent<UIPauseMenu>().labelMessage = hint.GetComponent<UILabel>();

            foreach (GameObject message in new[] { gm.panelMessage, gm.panelMessageOK })
            {
                message.AddComponent<UIMessage>().labelMessage = Label(message, "LabelMessage").GetComponent<UILabel>();
                Child(message, "ButtonOK").AddComponent<UIMessage>();
            }
            gm.panelGameResult.AddComponent<UIGameResult>();
            gm.panelGameMedal.AddComponent<UIGameMedal>();

            // Prefabs: inactive objects kept across loads.
            GameObject[] prefabs = new GameObject[knights.Length];
            for (int i = 0; i < knights.Length; i++)
            {
                prefabs[i] = new GameObject("Prefab" + knights[i]);
                prefabs[i].AddComponent<InputController>();
                prefabs[i].SetActive(false);
                Object.DontDestroyOnLoad(prefabs[i]);
            }

            Engine.scenes["MainMenu"] = () =>
            {
                for (int i = 0; i < knights.Length; i++)
                {
                    KnightInfo knight = new GameObject(knights[i]).AddComponent<KnightInfo>();
                    knight.nameKnight = knights[i];
                    knight.price = prices[i];
                    knight.prefab = prefabs[i];
                }
            };
            for (int i = 1; i <= gm.levelMax; i++)
            {
                Engine.scenes["Level" + i] = () =>
                {
                    new GameObject("_StartPosition").transform.position = new Vector3(0, 0, 20);
                    new GameObject("_DestructionLine").AddComponent<AudioSource>().clipLength = 600;
                };
            }
            Engine.scenes["Intro"] = () => { };
            Engine.scenes["GameOver"] = () => { };
            Engine.scenes["GameVictory"] = () =>
            {
                AirBalloon balloon = new GameObject("AirBalloon").AddComponent<AirBalloon>();
                balloon.knightPikelot = Child(balloon.gameObject, "KnightPikelot");
                balloon.knightAgnarr = Child(balloon.gameObject, "KnightAgnarr");
                balloon.knightLars = Child(balloon.gameObject, "KnightLars");
                foreach (Transform knight in balloon.transform)
                    knight.gameObject.SetActive(false);
            };
        });
        return gm;
    }

    /// <summary>Runs frames for the given game seconds (at time scale 1).</summary>
    public static void Run(float seconds)
    {
        for (float t = 0; t < seconds - 0.001f; t += frameTime)
            Engine.Frame(frameTime);
    }

    public static GameObject Child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        return go;
    }

    static GameObject Label(GameObject parent, string name)
    {
        GameObject go = Child(parent, name);
        go.AddComponent<UILabel>();
        return go;
    }
}
