using UnityEngine;
using Xunit;

/// <summary>Jobs 12-20: the scene components on the engine stand-in's frame loop.</summary>
public class ComponentTests : GameTest
{
    class Probe : MonoBehaviour
    {
        public int cntActivate;
        void OnActivate() { cntActivate++; }
    }

    [Fact]
    public void GameObjActivator_AtOnceAfterDelayAfterLoadAndDropsNull()
    {
        GameObjActivator activator = null;
        GameObject panel = null;
        Probe probe = null;
        // Registers a scene with nothing in it, so that LoadLevel("Empty") below has something to
        // load.
        Engine.scenes["Empty"] = () => { };
        Engine.Build(() =>
        {
            activator = new GameObject("Activator").AddComponent<GameObjActivator>();
            panel = new GameObject("Panel");
            probe = Scene.Child(panel, "Button").AddComponent<Probe>();
            panel.SetActive(false);
            // Both objects are kept on load; without this the level load below would destroy them
            // before the delayed activation runs.
            Object.DontDestroyOnLoad(activator);
            Object.DontDestroyOnLoad(panel);
        });
        // A delay of 0 acts at once, with no frame run: the panel is active and its child got
        // exactly one OnActivate.
        activator.SetActivation(panel, 0f);
        Assert.True(panel.activeSelf);
        Assert.Equal(1, probe.cntActivate);

        // Half a second of delay: still active after 0.4 s, inactive after 0.6 s.
        activator.SetDeactivation(panel, 0.5f, false);
        Scene.Run(0.4f);
        Assert.True(panel.activeSelf);
        Scene.Run(0.2f);
        Assert.False(panel.activeSelf);

        Application.LoadLevel("Empty");
        // With the third argument true the activation waits for the load: the first frame leaves
        // the panel inactive, the second activates it.
        activator.SetActivation(panel, 0f, true);
        Engine.Frame(Scene.frameTime);
        Assert.False(panel.activeSelf);
        Engine.Frame(Scene.frameTime);
        Assert.True(panel.activeSelf);

        // A null object is only reported with a message naming parameter 'obj'; the log must hold
        // no "Error".
        activator.SetActivation(null, 0.1f);
        Scene.Run(0.2f);
        Assert.Contains("parameter 'obj' is null", log.ToString());
        Assert.DoesNotContain("Error", log.ToString());
    }

    [Fact]
    public void Camera2D_FollowsEasesOffsetsAndReturnsIntoRange()
    {
        Start();
        Camera2D cam = gm.mainCamera.GetComponent<Camera2D>();
        // With a main menu offset of 2 and a start position at y 1, the first frame puts the
        // camera at y 3.
        cam.offsetY_MainMenu = 2;
        gm.startPos.position = new Vector3(0, 1, 0);
        Engine.Frame(Scene.frameTime);
        Assert.Equal(new Vector3(5, 3, 0), cam.transform.position);
        // The distance eases to within 0.1 of 8 in two seconds, and moveToDistance is cleared to 0
        // once it gets there.
        cam.moveToDistance = 8;
        Scene.Run(2);
        Assert.InRange(cam.distance, 7.9f, 8.1f);
        Assert.Equal(0, cam.moveToDistance);

        // After game over the camera stands at the target's height, 3, with no menu offset added.
        gm.ShowGameOver();
        Scene.Run(1);
        Transform target = new GameObject("Target").transform;
        target.position = new Vector3(0, 3, 0);
        cam.target = target;
        Engine.Frame(Scene.frameTime);
        Assert.Equal(new Vector3(5, 3, 0), cam.transform.position);
        target.position = new Vector3(0, 3.4f, 0);      // Inside the dead zone.
        Engine.Frame(Scene.frameTime);
        Assert.Equal(3, cam.transform.position.y);
        // Target from 3.4 to 4.4 moves the camera from y 3 to 4, and z follows the target's 6
        // directly.
        target.position = new Vector3(0, 4.4f, 6);      // Above it: the camera moves by the target's step.
        Engine.Frame(Scene.frameTime);
        Assert.Equal(new Vector3(5, 4, 6), cam.transform.position);

        // With no target the camera's z returns in two seconds into the range 2 to 3.
        cam.target = null;
        Scene.Run(2);
        Assert.InRange(cam.transform.position.z, 2, 3);
        cam.target = target;
        // A side move of 30 drops the target, and z falls below 2 in one frame.
        cam.MoveSide(new Vector2(30, 0));
        Engine.Frame(Scene.frameTime);
        Assert.Null(cam.target);
        Assert.True(cam.transform.position.z < 2);
    }

    [Fact]
    public void AirBalloon_ShowsSelectedKnightThenMainMenu()
    {
        Start();
        Play("Lars", 6);
        gm.NextLevel(1);
        Scene.Run(1);
        // Level 6 is followed by GameVictory (see NextLevel in GameMasterTests); here the camera
        // follows the balloon carrying only the chosen knight.
        GameObject balloon = GameObject.Find("AirBalloon");
        Assert.Same(balloon.transform, gm.mainCamera.GetComponent<Camera2D>().target);
        Assert.True(balloon.transform.Find("KnightLars").gameObject.activeSelf);
        Assert.False(balloon.transform.Find("KnightPikelot").gameObject.activeSelf);
        // After 31 more seconds the game is back on MainMenu with its panel shown.
        Scene.Run(31);
        Assert.Equal("MainMenu", Application.loadedLevelName);
        Assert.True(gm.panelMainMenu.activeSelf);
    }

    [Fact]
    public void Bonus_CountsForPlayerHidesThenDeactivatesAfterSound()
    {
        Start();
        Bonus[] bonuses = new Bonus[4];
        Collider player = null, stone = null;
        Engine.Build(() =>
        {
            // Bonus types 0 to 3, each with a trigger collider, a half-second sound and a child
            // mesh with a renderer.
            for (int i = 0; i < 4; i++)
            {
                bonuses[i] = new GameObject("Bonus").AddComponent<Bonus>();
                bonuses[i].bonusType = i;
                bonuses[i].gameObject.AddComponent<Collider>();
                bonuses[i].gameObject.AddComponent<AudioSource>().clipLength = 0.5f;
                Scene.Child(bonuses[i].gameObject, "Mesh").AddComponent<Renderer>();
            }
            player = new GameObject("Player").AddComponent<Collider>();
            player.tag = "Player";
            stone = new GameObject("Stone").AddComponent<Collider>();
        });
        // A collider not tagged Player adds nothing.
        bonuses[1].gameObject.SendMessage("OnTriggerEnter", stone, SendMessageOptions.DontRequireReceiver);
        Assert.Equal(0, gm.cntHeart);
        // From nine hearts, the four bonuses leave hearts at 0 and one life, elixir and daisy
        // each.
        gm.cntHeart = 9;
        foreach (Bonus bonus in bonuses)
            bonus.gameObject.SendMessage("OnTriggerEnter", player, SendMessageOptions.DontRequireReceiver);
        Assert.Equal(0, gm.cntHeart);
        Assert.Equal(1, gm.cntLife);
        Assert.Equal(1, gm.cntElixir);
        Assert.Equal(1, gm.cntDaisy);
        // The mesh is hidden at once; the object itself stays active until its 0.5 s sound ends:
        // active at 0.4 s, inactive at 0.6 s.
        Assert.False(bonuses[3].transform.Find("Mesh").GetComponent<Renderer>().enabled);
        Scene.Run(0.4f);
        Assert.True(bonuses[3].gameObject.activeSelf);
        Scene.Run(0.2f);
        Assert.False(bonuses[3].gameObject.activeSelf);
    }

    /// <summary>
    /// Makes a cart at z with three road parts 5 apart (z, z+5, z+10); only the last may be named
    /// lastPart, and the speed curve is a single key of 0.2.
    /// </summary>
    CartMotor MakeCart(float z, string lastPart)
    {
        CartMotor cart = null;
        Engine.Build(() =>
        {
            cart = new GameObject("Cart").AddComponent<CartMotor>();
            cart.transform.position = new Vector3(0, 0, z);
            cart.speed = new AnimationCurve(new Keyframe(0, 0.2f));
            cart.roadParts = new Transform[3];
            for (int i = 0; i < 3; i++)
            {
                cart.roadParts[i] = new GameObject(i < 2 ? "Road" : lastPart).transform;
                cart.roadParts[i].position = new Vector3(0, 0, z + 5 * i);
            }
        });
        return cart;
    }

    [Fact]
    public void CartMotor_WaitsRunsAndStopsOrFallsOff()
    {
        Start();
        Play("Pikelot", 1);
        // The destruction is held still at 0, so only the character's position starts the carts.
        gm.isDestructionTimer = false;
        gm.destructionDistance = 0;
        CartMotor stopping = MakeCart(30, "Road-stop");
        CartMotor falling = MakeCart(60, "Road");
        // With the character far away the cart waits at z 30.
        Scene.Run(1);
        Assert.Equal(30, stopping.transform.position.z);
        // The character at z 28 starts the cart; it comes to rest between 40 and 40.5, at the last
        // part, named Road-stop, and stays there.
        gm.character.position = new Vector3(0, 0, 28);
        Scene.Run(3);
        Assert.InRange(stopping.transform.position.z, 40, 40.5f);
        Scene.Run(1);
        Assert.InRange(stopping.transform.position.z, 40, 40.5f);
        Assert.True(stopping.gameObject.activeSelf);

        // Without a stop part the cart leaves the road: its y drops below 0, and three seconds
        // later it is deactivated.
        gm.character.position = new Vector3(0, 0, 58);
        Scene.Run(3);
        Assert.True(falling.transform.position.y < 0);
        Scene.Run(3);
        Assert.False(falling.gameObject.activeSelf);
    }

    [Fact]
    public void CartMotor_IdleBehindDestruction()
    {
        Start();
        Play("Pikelot", 1);
        gm.isDestructionTimer = false;
        // With the destruction at 50, past the cart at 30, the cart stays put even with the
        // character beside it.
        gm.destructionDistance = 50;
        CartMotor cart = MakeCart(30, "Road");
        Engine.Frame(Scene.frameTime);
        gm.character.position = new Vector3(0, 0, 30);
        Scene.Run(1);
        Assert.Equal(30, cart.transform.position.z);
    }

    [Fact]
    public void CrystalCave_GlowsAtApexOnlyWhileVisible()
    {
        CrystalCave crystal = null;
        Engine.Build(() =>
        {
            crystal = new GameObject("Crystal").AddComponent<CrystalCave>();
            crystal.gameObject.AddComponent<Renderer>();
            crystal.apex = Scene.Child(crystal.gameObject, "Apex").transform;
            crystal.apex.position = new Vector3(0, 5, 0);
            GameObject glow = new GameObject("Glow");
            // The glow starts inactive, and GameObject.Find skips inactive objects, so null means
            // it was never shown.
            glow.SetActive(false);
            crystal.glow = glow;
            crystal.frequency = 0.5f;
        });
        // While the renderer is not visible no glow appears; once visible, the glow is shown at
        // the apex's position (0, 5, 0).
        Scene.Run(1);
        Assert.Null(GameObject.Find("Glow"));
        crystal.renderer.isVisible = true;
        Scene.Run(1);
        Assert.Equal(new Vector3(0, 5, 0), GameObject.Find("Glow").transform.position);
    }

    [Fact]
    public void FlightObj_MovesWrapsOrKeepsDistanceToCamera()
    {
        Start();
        FlightObj flying = null, still = null;
        Engine.Build(() =>
        {
            flying = new GameObject("Bird").AddComponent<FlightObj>();
            still = new GameObject("Cloud").AddComponent<FlightObj>();
            still.direction = 0;
            still.transform.position = new Vector3(1, 2, 10);
        });
        // A default flying object moves about 3 units down z in one second.
        Scene.Run(1);
        Assert.InRange(flying.transform.position.z, -3.2f, -2.9f);
        // From z -19.95 one frame wraps the object to z 350.
        flying.transform.position = new Vector3(0, 0, -19.95f);
        Engine.Frame(Scene.frameTime);
        Assert.Equal(350, flying.transform.position.z);

        // Direction 0 keeps the distance to the camera: moving the start position to z 2 moves the
        // cloud from z 10 to 12.
        gm.startPos.position = new Vector3(0, 0, 2);
        Scene.Run(0.1f);
        Assert.Equal(new Vector3(1, 2, 12), still.transform.position);
    }

    [Fact]
    public void AnimEventObj_PlaysItsSoundWhereItHasOne()
    {
        AnimEventObj withSound = null, silent = null;
        Engine.Build(() =>
        {
            withSound = new GameObject("Anim").AddComponent<AnimEventObj>();
            withSound.gameObject.AddComponent<AudioSource>().clipLength = 1;
            silent = new GameObject("Silent").AddComponent<AnimEventObj>();
        });
        // Both objects require a receiver; no "Error" in the log means the silent object also took
        // the message and simply played nothing.
        withSound.gameObject.SendMessage("OnPlaySound", SendMessageOptions.RequireReceiver);
        silent.gameObject.SendMessage("OnPlaySound", SendMessageOptions.RequireReceiver);
        Assert.True(withSound.audio.isPlaying);
        Assert.DoesNotContain("Error", log.ToString());
    }

    [Theory]
    [InlineData(AudioController.audioTypes.Music, 0f, false, 0.8f)]
    [InlineData(AudioController.audioTypes.Sound, 0.5f, true, 0.5f)]
    [InlineData(AudioController.audioTypes.Music, 1f, true, 0.8f)]
    public void AudioController_VolumeFromSavedSettings(AudioController.audioTypes type, float saved, bool isEnabled, float volume)
    {
        // Both saved volumes get the row's value, so the row's audio type alone decides which is
        // used.
        PlayerData.volumeMusic = PlayerData.volumeSound = saved;
        AudioSource source = null;
        Engine.Build(() =>
        {
            GameObject go = new GameObject("Audio");
            go.AddComponent<AudioController>().audioType = type;
            source = go.AddComponent<AudioSource>();
            source.volume = 0.8f;
        });
        // One frame lets the controller apply the saved settings before the checks.
        Engine.Frame(Scene.frameTime);
        Assert.Equal(isEnabled, source.enabled);
        Assert.Equal(volume, source.volume);
    }
}
