// The start's scenes: MainMenu and SampleScene built in code, as the editor's scene files would
// hold them. Art and sound are blank placeholders: named sprites and clips, no files.
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Each builder runs inside Engine.Load, which calls Awake on the new objects only after the
/// builder returns, so fields set after AddComponent are in place before any Awake.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Also read by Host.Click to tell the roulette's buttons from the others.
    /// </summary>
    public const string RouletteCanvas = "RuletaCanvas";

    public static void Register()
    {
        Engine.AddScene("MainMenu", BuildMainMenu);
        Engine.AddScene("SampleScene", BuildSampleScene);
    }

    private static void BuildMainMenu()
    {
        Place("Main Camera", 0, 0, "MainCamera").AddComponent<Camera>();
        var menu = Place("MainmenuManager").AddComponent<MainmenuManager>();
        var canvas = Place("Canvas");
        canvas.AddComponent<Canvas>();
        // Each button object is named as the command that Host capitalises to click it.
        AddButton("Play", canvas, menu.NextScene);
        AddButton("Exit", canvas, menu.ExitGame);
        MusicPlayer();
    }

    private static void BuildSampleScene()
    {
        var cameraObject = Place("Main Camera", 0, 0, "MainCamera");
        cameraObject.transform.localPosition = new Vector3(0, 0, -10);
        var game = Place("GameController").AddComponent<GameController>();
        game.cam = cameraObject.AddComponent<Camera>();
        cameraObject.AddComponent<CameraShake>();
        game.camAnimator = cameraObject.AddComponent<Animator>();

        var hud = Place("HUD");
        hud.AddComponent<Canvas>();
        game.scoreTxt = Place("ScoreTxt", parent: hud).AddComponent<TMP_Text>();
        game.healthTxt = Place("HealthTxt", parent: hud).AddComponent<TMP_Text>();
        game.moneyTxt = Place("MoneyTxt", parent: hud).AddComponent<TMP_Text>();
        game.maxHealth = 3;
        // These are prefabs taken out of the scene by Present, so only copies made with
        // Instantiate take part in frames and physics.
        game.presentsList = new[] { Present("Present1"), Present("Present2"), Present("Present3") };
        game.gameEndedSound = Sound(game.gameObject, "game_ended", 1.5f);

        var pause = Place("PauseCanvas");
        game.pauseCanvas = pause.AddComponent<Canvas>();
        AddButton("Resume", pause, game.ResumeGame);
        AddButton("Exit", pause, game.ExitGame);
        // Deactivated after its buttons are added, so Resume and Exit go inactive with it and are
        // neither updated nor found until the canvas is shown.
        pause.SetActive(false);

        var portals = Place("PortalController").AddComponent<PortalController>();
        portals.gameController = game;
        portals.spawnPoints = new GameObject[5];
        portals.animations = new Animator[5];
        for (int i = 0; i < 5; i++)
        {
            // Five spawn points along y = 6: i from 0 to 4 gives x = -8, -4, 0, 4 and 8, the same
            // span as the player's minX and maxX.
            portals.spawnPoints[i] = Place("SpawnPoint" + (i + 1), -8 + 4 * i, 6);
            portals.animations[i] = portals.spawnPoints[i].AddComponent<Animator>();
        }
        game.portalController = portals;

        // The catch portal is the player's trigger box.
        var player = Place("Player", 0, -3);
        var movement = player.AddComponent<PlayerMovement>();
        movement.gameController = game;
        movement.animator = player.AddComponent<Animator>();
        movement.minX = -8;
        movement.maxX = 8;
        // With no body of its own, this trigger only touches objects with a Rigidbody2D; against a
        // 1 by 1 present it overlaps when the centres are within 1.25 across and 1 up or down.
        var portal = player.AddComponent<BoxCollider2D>();
        portal.size = new Vector2(1.5f, 1);
        portal.isTrigger = true;
        var catcher = player.AddComponent<PresentController>();
        catcher.gameController = game;
        catcher.collectPresentSound = Sound(player, "collect_present", 0.5f);

        var ground = Place("Ground", 0, -5);
        // A solid box without a body: a falling present stops on it with its centre at y = -4,
        // since the half heights add to 1, and both sides get OnCollisionEnter2D.
        ground.AddComponent<BoxCollider2D>().size = new Vector2(40, 1);
        ground.AddComponent<DestroyPresents>().gameController = game;

        // The roulette, away from the play area: the camera faces it at a yaw of 180.
        var ruleta = Place("Ruleta", 100, 0).AddComponent<RuletaPuntero>();
        SetSerialized(ruleta, "numeroCasillas", 15);
        SetSerialized(ruleta, "puntero", Place("Puntero", parent: ruleta.gameObject).transform);
        SetSerialized(ruleta, "nombresCasillas", new[] { "Multiplicador", "Velocidad +", "Puntuacion -", "Portal +",
            "Regalos lentos", "Vida -", "Velocidad -", "Vida +", "Velocidad +", "Puntuacion -", "Portal +",
            "Regalos lentos", "Vida -", "Velocidad -", "Vida +" });
        ruleta.gameController = game;
        ruleta.girarRuletaSound = Sound(ruleta.gameObject, "girar_ruleta", 4);

        // At x = 100 with the roulette, and named RouletteCanvas so Host.Click can see which
        // buttons need the camera turned.
        var canvas = Place(RouletteCanvas, 100, 0);
        canvas.AddComponent<Canvas>();
        AddButton("Spin", canvas, ruleta.GirarRuleta);
        AddButton("Back", canvas, game.ChangeToGameView);
        var powers = Place("PowerupPowerdownmanager").AddComponent<PowerupPowerdownmanager>();
        powers.gameController = game;
        powers.playerMovement = movement;
        powers.presentController = catcher;
        powers.portalController = portals;
        // The portal handed to the power manager is the player object with its trigger box.
        powers.portal = player;
        var powersTxt = Place("PowersTxt", parent: canvas);
        powers.powersTxt = powersTxt.AddComponent<TMP_Text>();
        powers.textAnimator = powersTxt.AddComponent<Animator>();
        powers.elfa = Place("Elfa", parent: canvas);
        powers.elfa.AddComponent<Image>();
        powers.spritesElfa = new[] { new Sprite { name = "elfa_triste" }, new Sprite { name = "elfa_feliz" } };
        powers.happySound = Sound(Place("HappySound", parent: canvas), "happy", 1);
        powers.badSound = Sound(Place("BadSound", parent: canvas), "bad", 1);
        ruleta.alCaerEnCasilla.AddListener(powers.CuandoCaigaEnCasilla);

        // The drop portal sits 6 above the conveyor belt, both beside the roulette and away from
        // the play area.
        var drop = Place("DropPresentsCollectedPortal", 104, 6).AddComponent<DropPresentsCollectedPortal>();
        drop.gameController = game;
        drop.dropPresentsAnimator = drop.gameObject.AddComponent<Animator>();
        var belt = Place("ConveyorBelt", 104, 0);
        var beltBox = belt.AddComponent<BoxCollider2D>();
        beltBox.size = new Vector2(6, 1);
        beltBox.isTrigger = true;
        belt.AddComponent<ConveyorBeltBehaviour>();

        MusicPlayer();
    }

    private static GameObject Present(string tag)
    {
        // Its tag equals its name, which is how Host.Status finds the spawned copies.
        var present = Place(tag, 0, 0, tag);
        present.AddComponent<Rigidbody2D>();
        present.AddComponent<BoxCollider2D>();
        Sound(present, tag + "_broken", 0.5f);
        Place("Particles", parent: present).AddComponent<ParticleSystem>();
        // Removed from the object list together with its Particles child, so the prefab itself
        // never gets Awake, Update or physics.
        return Engine.Prefab(present);
    }

    private static void MusicPlayer()
    {
        var music = Place("MusicPlayer").AddComponent<AudioPlayer>();
        SetSerialized(music, "audioSource", music.gameObject.AddComponent<AudioSource>());
        // Clips last 4, 3 and 5 seconds of unscaled time, so the 4-second clip ends after 200
        // frames of 0.02 s.
        SetSerialized(music, "playlist", new[] { Clip("Villancico", 4), Clip("Campanas", 3), Clip("Nieve", 5) });
    }

    private static GameObject Place(string name, float x = 0, float y = 0, string tag = "Untagged", GameObject parent = null)
    {
        var go = new GameObject(name) { tag = tag };
        // The parent is set before the position, so x and y are relative to the parent.
        go.transform.parent = parent?.transform;
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    private static void AddButton(string name, GameObject canvas, UnityAction onClick) =>
        Place(name, parent: canvas).AddComponent<Button>().onClick.AddListener(onClick);

    /// <summary>
    /// Only a name and a length: AudioSource uses the length to tell when a clip has stopped.
    /// </summary>
    private static AudioClip Clip(string name, float length) => new AudioClip { name = name, length = length };

    private static AudioSource Sound(GameObject go, string clip, float length)
    {
        var source = go.AddComponent<AudioSource>();
        source.clip = Clip(clip, length);
        return source;
    }

    // What the editor's serializer sets in a private [SerializeField] field.
    private static void SetSerialized(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
}
