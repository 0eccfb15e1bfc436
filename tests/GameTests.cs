/*
 * Drives the menu and game scenes through typed host commands and single engine steps, then checks
 * the game's state. The helpers look objects up again on each access, so after a scene load or a
 * destroy they see the current scene. StepUntil is the common clock: most tests step until a
 * condition holds and assert that it held within the frame budget. CatchUntil steers the player
 * under falling presents. Every test begins with Start, which seeds Random with 1 before building
 * the host, so spawn positions and random spins repeat from run to run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Each test plays the scenes that the start builds, through its typed commands.
public class GameTests
{
    /// <summary>
    /// The object is looked up by name on every call, so properties built on this read whichever
    /// object holds that name at that moment.
    /// </summary>
    private static T Find<T>(string name) where T : Component => GameObject.Find(name).GetComponent<T>();
    private static GameController Game => Find<GameController>("GameController");
    private static RuletaPuntero Ruleta => Find<RuletaPuntero>("Ruleta");
    private static Transform Player => GameObject.Find("Player").transform;
    /// <summary>
    /// Gathers the objects of all three present tags. Caught or destroyed presents drop out on the
    /// next access.
    /// </summary>
    private static GameObject[] Falling => new[] { "Present1", "Present2", "Present3" }.SelectMany(GameObject.FindGameObjectsWithTag).ToArray();

    /// <summary>
    /// Frames are a budget, not a count to run: stepping stops as soon as done holds.
    /// </summary>
    private static bool StepUntil(Func<bool> done, int frames = 3000)
    {
        // done is checked before each step, so a condition that already holds costs no step.
        for (int i = 0; i < frames && !done(); i++) Engine.Step();
        // done runs once more here, so predicates with side effects (a steering command, a
        // counter) run one extra time. The result is what the callers assert.
        return done();
    }

    // Walks under the lowest present still above the player until done.
    private static void CatchUntil(Host host, Func<bool> done)
    {
        // Each check of the predicate issues one command, so steering and stepping alternate until
        // done or 3000 checks.
        Assert.True(StepUntil(() =>
        {
            // Takes the present nearest to landing that is still above the player. Presents
            // already below the player cannot be caught and are ignored.
            var next = Falling.Where(p => p.transform.position.y > Player.position.y).OrderBy(p => p.transform.position.y).FirstOrDefault();
            // With nothing to chase, dx stays 0 and the player waits.
            float dx = next == null ? 0 : next.transform.position.x - Player.position.x;
            // The 0.3 dead zone stops the player from wobbling once under the target: dx = 0.5
            // walks right, while dx = -0.2 waits.
            host.Run(dx > 0.3f ? "d" : dx < -0.3f ? "a" : "wait");
            return done();
        }));
    }

    private static void CatchOne(Host host)
    {
        // Each catch pays one, so a rise in money marks exactly when the next catch has landed.
        int money = Game.money;
        CatchUntil(host, () => Game.money > money);
    }

    /// <summary>
    /// No one steers here, so the round ends only when misses drain health and the roulette view
    /// starts.
    /// </summary>
    private static void LoseRound() => Assert.True(StepUntil(() => Game.rouletteViewIsRunning));

    // Presents still falling when the round ended can still be caught: this waits them out.
    private static void LoseRoundAndSettle()
    {
        LoseRound();
        Assert.True(StepUntil(() => Falling.Length == 0));
    }

    /// <summary>
    /// The fixed seed makes the drop sequence, and so which presents are caught or missed, the same
    /// in every test.
    /// </summary>
    private static Host Start(string scene)
    {
        UnityEngine.Random.InitState(1);
        return new Host(scene);
    }

    /// <summary>
    /// Steers the roulette to a chosen slot, waits for it to stop and returns where it landed.
    /// </summary>
    private static int ForcedSpin(int slot)
    {
        Ruleta.GirarHaciaCasilla(slot);
        Assert.True(StepUntil(() => !Ruleta.EstaGirando()));
        return Ruleta.ObtenerCasillaActual();
    }

    // MainmenuManager, AudioPlayer
    [Fact]
    public void MenuPlayLoadsTheGameKeepingTheMenuMusic()
    {
        var host = Start("MainMenu");
        // Lets the music run first, so there is a positive play time to compare after the scene
        // load.
        host.Run("wait 25");
        var music = AudioPlayer.Instance;
        var source = music.GetComponent<AudioSource>();
        float time = source.time;

        host.Run("play");
        host.Run("wait");
        Assert.Equal("SampleScene", Engine.sceneName);
        Assert.NotNull(GameObject.Find("GameController"));
        // The same instance after the load means the menu's player was kept and no new one
        // replaced it.
        Assert.Same(music, AudioPlayer.Instance);
        Assert.True(source.isPlaying && source.time > time);
        // Only one MusicPlayer exists, so the new scene did not add a second one.
        Assert.Single(GameObject.FindGameObjectsWithTag("Untagged"), go => go.name == "MusicPlayer");

        // A fresh host, since the previous one has already left the menu.
        host = Start("MainMenu");
        host.Run("exit");
        Assert.True(host.Quit);
    }

    // PlayerMovement
    [Fact]
    public void KeysMoveFlipAndAnimateThePlayer()
    {
        var host = Start("SampleScene");
        var animator = Player.GetComponent<Animator>();
        // Ten frames right reach x = 4 and five frames left return to 2, which the asserts tie to
        // 0.4 units a frame from x = 0.
        host.Run("d 10");
        Assert.Equal(4f, Player.position.x, 3);
        Assert.Equal(0f, Player.eulerAngles.y);
        Assert.True(animator.GetBool("isWalking"));
        host.Run("left 5");
        Assert.Equal(2f, Player.position.x, 3);
        Assert.Equal(180f, Player.eulerAngles.y);
        host.Run("wait");
        Assert.True(animator.GetBool("isStopped"));
        Assert.False(animator.GetBool("isWalking"));
    }

    [Fact]
    public void MovementStopsAtMaxXAndWhilePausedOrAfterTheRound()
    {
        var host = Start("SampleScene");
        // Sixty frames at 0.4 would reach 24, so the 8 here shows the clamp.
        host.Run("d 60");
        Assert.Equal(8f, Player.position.x);
        host.Run("esc");
        // While paused, "a" neither moves nor flips the player.
        host.Run("a 5");
        Assert.Equal(8f, Player.position.x);
        Assert.Equal(0f, Player.eulerAngles.y);
        host.Run("esc");
        LoseRound();
        // After the round ends, input is ignored again even though the game is not paused.
        host.Run("a 5");
        Assert.Equal(8f, Player.position.x);
        Assert.Equal(0f, Player.eulerAngles.y);
    }

    // PortalController
    [Fact]
    public void PresentsDropFromTheSpawnPointsOncePerCooldown()
    {
        var host = Start("SampleScene");
        var portals = Find<PortalController>("PortalController");
        // The first drop waits for a delay of more than 100 frames.
        host.Run("wait 100");
        Assert.Empty(Falling);
        Assert.True(StepUntil(() => Falling.Length > 0));
        var first = Falling.Single();
        // Matches the present to the spawn point it fell from by x, to find that portal's
        // animator.
        int point = Array.FindIndex(portals.spawnPoints, p => p.transform.position.x == first.transform.position.x);
        Assert.InRange(first.transform.position.y, 5.9f, 6f);
        Assert.True(portals.animations[point].GetBool("drop"));

        int frames = 0;
        // frames++ < 0 is always false, so it only counts the checks until a second present
        // appears. That gap is the cooldown, about 50 frames.
        Assert.True(StepUntil(() => Falling.Any(p => !ReferenceEquals(p, first)) || frames++ < 0));
        Assert.InRange(frames, 49, 51);

        // After the round ends and the last presents settle, 200 more frames bring no new drop.
        LoseRoundAndSettle();
        host.Run("wait 200");
        Assert.Empty(Falling);
    }

    // PresentController
    [Fact]
    public void CatchingAPresentScoresByTierAndPaysOne()
    {
        var host = Start("SampleScene");
        var sound = Find<PresentController>("Player").collectPresentSound;
        var caught = Game.presentsCollectedDuringGame;
        CatchUntil(host, () => caught.Contains(1) && caught.Contains(2) && caught.Contains(3));
        // Each catch scores 50 times its tier: tiers 1, 2 and 3 give 50 + 100 + 150 = 300.
        Assert.Equal(caught.Sum(tier => 50 * tier), Game.score);
        Assert.Equal(caught.Count, Game.money);
        Assert.True(sound.isPlaying);
        host.Run("wait");
        // One frame later no present is left level with the player, so caught presents are
        // removed.
        Assert.DoesNotContain(Falling, p => Math.Abs(p.transform.position.y - Player.position.y) < 1);
    }

    [Fact]
    public void TheMultiplierTriplesTheCatchScore()
    {
        var host = Start("SampleScene");
        host.Run("wait");
        Find<PresentController>("Player").multiplierActive = true;
        CatchUntil(host, () => Game.presentsCollectedDuringGame.Contains(2));
        // With the multiplier a catch scores 150 times its tier, three times the usual 50.
        Assert.Equal(Game.presentsCollectedDuringGame.Sum(tier => 150 * tier), Game.score);
    }

    // DestroyPresents, CameraShake
    [Fact]
    public void AMissCostsHealthAndShakesTheCamera()
    {
        var host = Start("SampleScene");
        var camera = Camera.main.transform;
        // The player never moves from the start, so a present more than 2 units to the side is
        // sure to be missed.
        Assert.True(StepUntil(() => Falling.Any(p => Math.Abs(p.transform.position.x) > 2)));
        Assert.True(StepUntil(() => Game.currentHealth < 3));
        // The lowest present left is the one that just hit the ground.
        var missed = Falling.OrderBy(p => p.transform.position.y).First();
        Assert.Equal(2, Game.currentHealth);
        Assert.True(missed.transform.GetComponentInChildren<ParticleSystem>().isPlaying);
        Assert.True(missed.GetComponent<AudioSource>().isPlaying);
        host.Run("wait");
        // At rest the sum is exactly -10, so any other value means the camera is offset by the
        // shake.
        Assert.NotEqual(-10f, camera.localPosition.z + Math.Abs(camera.localPosition.x) + Math.Abs(camera.localPosition.y));
        host.Run("wait 20");
        // Unity's overloaded == treats a destroyed object as null, which is why these checks use
        // == and not Assert.Null.
        Assert.True(missed != null);
        host.Run("wait 5");
        Assert.True(missed == null);
        // Once the missed present is gone, the camera is back at (0, 0, -10).
        Assert.Equal((0f, 0f, -10f), (camera.localPosition.x, camera.localPosition.y, camera.localPosition.z));
    }

    // GameController: HUD and round end
    [Fact]
    public void HudShowsTheCountsAndZeroHealthTurnsToTheRoulette()
    {
        var host = Start("SampleScene");
        host.Run("wait");
        Assert.Equal(("Score: 0", "Health: 3", "Money: 0"), (Game.scoreTxt.text, Game.healthTxt.text, Game.moneyTxt.text));
        LoseRound();
        Assert.False(Game.gameIsRunning);
        Assert.Equal(180f, Game.cam.transform.eulerAngles.y);
        Assert.True(Game.camAnimator.GetBool("goToRoulette"));
        Assert.False(Game.camAnimator.GetBool("toGame"));
        Assert.True(Game.gameEndedSound.isPlaying);
    }

    [Fact]
    public void TheRoundEndsOnceAndBackRestoresMaxHealthAsAPowerLeftIt()
    {
        var host = Start("SampleScene");
        LoseRound();
        host.Run("wait 60");
        // Sixty frames on, the end sound is still playing past one second, so the round end fired
        // once and did not restart the sound.
        Assert.True(Game.gameEndedSound.time > 1f);
        // Slot 7 is forced for free. It leaves max health at 4, which back then fills.
        Assert.Equal(7, ForcedSpin(7));
        host.Run("back");
        Assert.Equal(4, Game.currentHealth);
        Assert.Equal("Health: 4", Game.healthTxt.text);
    }

    // GameController: pause
    [Fact]
    public void EscapePausesAndEscapeOrResumeGoesOn()
    {
        var host = Start("SampleScene");
        // 280 frames ensure at least one present is mid-fall before pausing.
        host.Run("wait 280");
        host.Run("esc");
        Assert.True(Game.isGamePaused && Game.pauseCanvas.gameObject.activeSelf);
        Assert.Equal(0f, Time.timeScale);
        float y = Falling.First().transform.position.y;
        host.Run("wait 20");
        // With timeScale 0, the present stays frozen for twenty frames.
        Assert.Equal(y, Falling.First().transform.position.y);
        // A second esc unpauses, and the resume button must do the same.
        host.Run("esc");
        Assert.False(Game.isGamePaused || Game.pauseCanvas.gameObject.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        host.Run("esc");
        host.Run("resume");
        Assert.False(Game.isGamePaused || Game.pauseCanvas.gameObject.activeSelf);
        Assert.Equal(1f, Time.timeScale);
        host.Run("esc");
        host.Run("exit");
        Assert.True(host.Quit);
    }

    // DropPresentsCollectedPortal, ConveyorBeltBehaviour
    [Fact]
    public void CaughtPresentsRideTheBeltOncePerVisit()
    {
        var host = Start("SampleScene");
        CatchOne(host);
        CatchOne(host);
        LoseRound();
        int caught = Game.presentsCollectedDuringGame.Count;
        // A gameplay present placed over the belt, which must not be carried like the caught ones.
        var passer = UnityEngine.Object.Instantiate(Game.presentsList[0], new Vector3(104, 2, 0), Quaternion.identity);
        var seen = new HashSet<GameObject>();
        bool carried = false;
        // Watches 400 frames. The predicate never ends the loop early, so the result is ignored.
        StepUntil(() =>
        {
            foreach (var present in GameObject.FindGameObjectsWithTag("SpawnedPresent"))
            {
                // The set gathers every present that appears across the frames, counting each
                // once.
                seen.Add(present);
                carried |= present.GetComponent<Rigidbody2D>().linearVelocity.x == 4f;
            }
            return false;
        }, 400);
        // One belt present for each caught present means each was dropped exactly once.
        Assert.Equal(caught, seen.Count);
        Assert.True(carried);
        // By the end each belt present has been destroyed.
        Assert.All(seen, present => Assert.True(present == null));
        Assert.True(passer != null && passer.transform.position.y < -1, "a gameplay present falls through the belt");
        Assert.True(Find<DropPresentsCollectedPortal>("DropPresentsCollectedPortal").dropPresentsAnimator.GetBool("dropPresent"));
    }

    // RuletaPuntero
    [Fact]
    public void SpinCostsTwentyFiveAndTurnsAtLeastThreeTimesToASlot()
    {
        var host = Start("SampleScene");
        LoseRound();
        // Enough money for one spin: 30 - 25 leaves 5.
        Game.money = 30;
        int landed = -1;
        string name = null;
        Ruleta.alCaerEnCasilla.AddListener(slot => landed = slot);
        Ruleta.alCaerEnCasillaNombre.AddListener(slotName => name = slotName);
        var pointer = GameObject.Find("Puntero").transform;
        float turned = 0, angle = pointer.eulerAngles.z;

        host.Run("spin");
        Assert.Equal(5, Game.money);
        Assert.True(Ruleta.EstaGirando());
        Assert.True(Ruleta.girarRuletaSound.isPlaying);
        Assert.True(StepUntil(() =>
        {
            // Adds each frame's turn modulo 360 so the total survives the wrap: 350 to 10 adds (10
            // - 350 + 360) % 360 = 20.
            turned += (pointer.eulerAngles.z - angle + 360) % 360;
            angle = pointer.eulerAngles.z;
            return !Ruleta.EstaGirando();
        }));
        Assert.True(turned >= 3 * 360);
        Assert.Equal(landed, Ruleta.ObtenerCasillaActual());
        // Slots sit 24 degrees apart, so slot 7 rests at 168.
        Assert.Equal(landed * 24f, pointer.eulerAngles.z, 2);
        Assert.NotNull(name);
    }

    [Fact]
    public void SpinBelowTwentyFiveChangesNothing()
    {
        var host = Start("SampleScene");
        // Settling first lets late catches land, so the money checked is final. With this seed it
        // stays below 25.
        LoseRoundAndSettle();
        int money = Game.money;
        Assert.True(money < 25);
        host.Run("spin");
        Assert.False(Ruleta.EstaGirando());
        Assert.False(Ruleta.girarRuletaSound.isPlaying);
        Assert.Equal(money, Game.money);
    }

    [Fact]
    public void RandomSpinsNeverRepeatAndAForcedSpinIsFree()
    {
        var host = Start("SampleScene");
        LoseRoundAndSettle();
        int money = Game.money;
        int previous = ForcedSpin(4);
        Assert.Equal(4, previous);
        Assert.Equal(money, Game.money);

        // Enough money for exactly twenty paid spins.
        Game.money = 25 * 20;
        for (int i = 0; i < 20; i++)
        {
            host.Run("spin");
            Assert.True(StepUntil(() => !Ruleta.EstaGirando()));
            // A paid spin never lands on the slot it started from.
            Assert.NotEqual(previous, Ruleta.ObtenerCasillaActual());
            previous = Ruleta.ObtenerCasillaActual();
        }
    }

    [Fact]
    public void SlotNamesAreRaisedOnlyWhenTheirCountMatches()
    {
        var host = Start("SampleScene");
        host.Run("wait");
        var names = new List<string>();
        Ruleta.alCaerEnCasillaNombre.AddListener(names.Add);
        ForcedSpin(3);
        // Slot 3 raises its name once.
        Assert.Equal(new[] { "Portal +" }, names);
        // Replaces the private name list with three entries, so the name count no longer matches
        // the slots.
        typeof(RuletaPuntero).GetField("nombresCasillas", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Ruleta, new[] { "a", "b", "c" });
        ForcedSpin(1);
        // With the counts mismatched, no name is raised and the list keeps only the earlier name.
        Assert.Single(names);
    }

    // PowerupPowerdownmanager
    [Fact]
    public void TheSlotAppliesItsPowerWithTextElfAndSound()
    {
        var host = Start("SampleScene");
        LoseRoundAndSettle();
        int score = Game.score;
        var powers = Find<PowerupPowerdownmanager>("PowerupPowerdownmanager");
        var elf = powers.elfa.GetComponent<Image>();
        // Slot 0 turns on the score multiplier with the happy elf and sound.
        ForcedSpin(0);
        Assert.True(powers.presentController.multiplierActive);
        Assert.Equal(("Multiplicador de puntuacion", "elfa_feliz"), (powers.powersTxt.text, elf.sprite.name));
        Assert.True(powers.happySound.isPlaying);
        Assert.True(powers.textAnimator.GetBool("showTxt"));
        // Slot 2 takes 1000 from the score with the sad elf and the bad sound.
        ForcedSpin(2);
        Assert.Equal(score - 1000, Game.score);
        Assert.Equal(("Restar puntuacion", "elfa_triste"), (powers.powersTxt.text, elf.sprite.name));
        Assert.True(powers.badSound.isPlaying);
    }

    // GameController.ChangeToGameView
    [Fact]
    public void BackToTheGameStartsANewRound()
    {
        var host = Start("SampleScene");
        CatchOne(host);
        LoseRound();
        host.Run("wait 150");
        host.Run("back");
        Assert.True(Game.gameIsRunning && !Game.rouletteViewIsRunning);
        Assert.Equal(3, Game.currentHealth);
        // The caught-present list of the last round is cleared.
        Assert.Empty(Game.presentsCollectedDuringGame);
        Assert.Equal(0f, Game.cam.transform.eulerAngles.y);
        Assert.True(Game.camAnimator.GetBool("toGame"));
        Assert.False(Game.camAnimator.GetBool("goToRoulette"));
        // The new round again holds its first drop back for more than 98 frames.
        host.Run("wait 98");
        Assert.Empty(Falling);
        Assert.True(StepUntil(() => Falling.Length > 0, 200));
    }

    // AudioPlayer
    [Fact]
    public void MusicPlaysEachClipOnceACycleMovesOnAndCanBeSkipped()
    {
        var host = Start("MainMenu");
        var source = AudioPlayer.Instance.GetComponent<AudioSource>();
        var played = new List<string> { source.clip.name };
        float time = source.time;
        Assert.True(StepUntil(() =>
        {
            // A play time lower than last frame's means a new clip has started, so its name is
            // recorded.
            if (source.time < time) played.Add(source.clip.name);
            time = source.time;
            return played.Count == 6;
        }));
        // Each run of three clips plays three different clips, one cycle each.
        Assert.Equal(3, played.Take(3).Distinct().Count());
        Assert.Equal(3, played.Skip(3).Distinct().Count());
        host.Run("wait 10");
        host.Run("skip");
        // Skip starts the next clip at the beginning.
        Assert.True(source.time < 0.05f);
        host.Run("volume 2");
        // Volume is clamped to the range 0 to 1.
        Assert.Equal(1f, source.volume);
        host.Run("volume -1");
        Assert.Equal(0f, source.volume);
    }
}
