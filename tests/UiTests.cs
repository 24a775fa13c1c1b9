/*
 * Builds small UI hierarchies in code with the StandIn Host and checks each QuaviTro UI component
 * over frames of given length. The tests cover screen switching and title keys, tweened show and
 * hide, button effects and sound, and the recycling list view. They also cover the weapon and lock
 * displays, pilot portrait fades and gamepad-dependent parts. Host.Add fills the named fields of a
 * new component and Host.Frame advances time by the given seconds, so assertions read scale,
 * position or active state after a known elapsed time.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using QuaviTro;
using QuaviTro.Test;
using QuaviTro.UI;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class UiTests : WorldTest
{
    /// <summary>
    /// Every UI node gets a RectTransform; SetParent with false keeps its local values, and a null
    /// parent leaves it at the root.
    /// </summary>
    static GameObject UI(string name, GameObject parent = null)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent?.transform, false);
        return go;
    }

    /// <summary>
    /// Each screen starts inactive with a child UIView wired as its View field, added after any
    /// extra fields the caller passes.
    /// </summary>
    static T Screen<T>(GameObject root, string name, params (string, object)[] fields) where T : ViewScreen
    {
        var go = UI(name, root);
        go.SetActive(false);
        var view = Host.Add<UIView>(UI("View", go));
        return Host.Add<T>(go, fields.Append(("View", (object)view)).ToArray());
    }

    static (GameState, TitleScreen, ViewScreen, ViewScreen) BuildScreens()
    {
        var state = Host.Asset<GameState>();
        var root = UI("Screens");
        var title = Screen<TitleScreen>(root, "Title", ("GameState", state));
        var leaders = Screen<ViewScreen>(root, "Leaders");
        var achievements = Screen<ViewScreen>(root, "Achievements");
        Host.Add<Screens>(root, ("ScreenCapo", Host.Asset<ScreenCapo>()), ("TitleScreen", title),
            ("LeaderboardScreen", leaders), ("AchievementsScreen", achievements));
        // The title is shown before any frame runs, which the first-tick key test depends on.
        Screens.S.ShowTitleScreen();
        return (state, title, leaders, achievements);
    }

    [Fact]
    public void ScreensOpenOneAtATimeAndTitleKeysAct()
    {
        var (state, title, leaders, achievements) = BuildScreens();
        // This first frame is the one on which the title ignores keys, so Space is pressed only
        // after it.
        Host.Frame();
        Host.PressKey(KeyCode.Space);
        Host.Frame();
        Assert.True(state.Playing);
        Host.PressKey(KeyCode.Escape);
        Host.Frame();
        Assert.True(Host.QuitRequested);

        // EndGame clears Playing so that the later Space on the Leaders screen can be shown not to
        // start play.
        state.EndGame();
        title.DoLeadersClicked();
        Host.Frame();
        Assert.True(leaders.gameObject.activeSelf);
        Assert.False(title.gameObject.activeSelf);
        Host.PressKey(KeyCode.Space);
        Host.Frame();
        Assert.False(state.Playing);

        title.DoAchievementsClicked();
        Host.Frame();
        Assert.True(achievements.gameObject.activeSelf);
    }

    [Fact]
    public void TitleIgnoresKeysOnTheFirstTickAfterShow()
    {
        var (state, _, _, _) = BuildScreens();
        Host.PressKey(KeyCode.Space);
        Host.PressKey(KeyCode.Escape);
        Host.Frame();
        Assert.False(state.Playing);
        Assert.False(Host.QuitRequested);
        Host.PressKey(KeyCode.Space);
        Host.Frame();
        Assert.True(state.Playing);
    }

    [Fact]
    public void ViewScreenShowsItsCaseAndHidesOnlyAfterTheLongestOutro()
    {
        var tweener = Host.Asset<Tweener>();
        var screenGo = UI("Screen");
        screenGo.SetActive(false);
        var caseGo = UI("Case", screenGo);
        var a = Host.Add<TweenedView>(UI("A", caseGo), ("Tweener", tweener), ("ShowDelay", 0.5f));
        var b = Host.Add<TweenedView>(UI("B", caseGo), ("Tweener", tweener), ("HideDelay", 0.25f));
        var c = Host.Add<UIView>(UI("C", caseGo), ("KeepHidden", true));
        c.gameObject.SetActive(false);
        var screen = Host.Add<ViewScreen>(screenGo, ("View", Host.Add<ViewCase>(caseGo)));
        screen.Show();
        Assert.False(c.gameObject.activeSelf);
        // A waits its 0.5 s ShowDelay, so at 0.25 s it is still at zero scale while B is already
        // full size.
        Host.Frame(0.25f);
        Assert.Equal(Vector3.zero, a.transform.localScale);
        Assert.Equal(Vector3.one, b.transform.localScale);
        Host.Frame(0.5f);
        Assert.Equal(Vector3.one, a.transform.localScale);

        // B's 0.25 s HideDelay makes it the longest outro: the screen is still active 0.25 s after
        // Hide and is off by 0.375 s.
        screen.Hide();
        Host.Frame(0.25f);
        Assert.True(screenGo.activeSelf);
        Host.Frame(0.125f);
        Assert.False(screenGo.activeSelf);
        Assert.Equal(Vector3.zero, b.transform.localScale);
    }

    [Fact]
    public void BuildStatusShowsUpdateViewsOnlyWhenAnUpdateIsAvailable()
    {
        using var server = new VersionServer { Latest = "99.0" };
        var capo = Host.Asset<VersionCapo>(("LatestUrl", server.Url));
        var go = UI("Status");
        var update = Host.Add<UIView>(UI("Update", go));
        var get = Host.Add<UIView>(UI("Get", go));
        Host.Add<BuildStatusUI>(go, ("VersionCapo", capo), ("UpdateAvailableView", update), ("GetUpdateView", get)).Show();
        Assert.False(update.gameObject.activeSelf || get.gameObject.activeSelf);
        // The request runs off the main thread, so frames are stepped up to 200 times with 10 ms
        // sleeps until the result shows both views.
        for (int i = 0; i < 200 && !get.gameObject.activeSelf; i++)
        {
            Thread.Sleep(10);
            Host.Frame();
        }
        Assert.True(update.gameObject.activeSelf && get.gameObject.activeSelf);
    }

    /// <summary>
    /// Makes a one-clip sound prefab whose clip carries the given name, so Playing can count its
    /// sources.
    /// </summary>
    static OneOffSndFx Snd(string name)
    {
        var go = Host.Prefab(name);
        go.AddComponent<AudioSource>();
        var clip = AudioClip.Create(name, 44100, 1, 44100, false);
        return Host.Add<OneOffSndFx>(go, ("ClipSet", Host.Asset<SndFxClipSet>(("Clips", new[] { clip }))));
    }

    static int Playing(string clip)
    {
        // Counts the playing AudioSources in the whole world whose clip has the given name.
        return Engine.Objects.SelectMany(g => g.GetComponents<AudioSource>()).Count(s => s.isPlaying && s.clip.name == clip);
    }

    [Fact]
    public void ButtonPopsInClicksWithSoundAndRollsOverAfterTheQuietPeriod()
    {
        var fx = Host.Asset<UIAudioFx>(("ClickSndFxPrefab", Snd("Click")), ("RolloverSndFxPrefab", Snd("Roll")));
        var go = UI("Button");
        var button = go.AddComponent<Button>();
        var bfx = Host.Add<ButtonFx>(go, ("Tweener", Host.Asset<Tweener>()), ("UIAudioFx", fx));
        var scale = go.transform;
        var e = new PointerEventData(null);
        // The button pops in from below full size: it is partway at 0.05 s and at exactly 1 after
        // 0.175 s.
        Host.Frame(0.05f);
        Assert.InRange(scale.localScale.x, 0.01f, 0.99f);
        Host.Frame(0.125f);
        Assert.Equal(1f, scale.localScale.x);

        bfx.OnPointerEnter(e);
        Host.Frame(0.0625f);
        Assert.Equal(1.05f, scale.localScale.x, 3);
        // The first hover, 0.175 s in, gives no rollover sound; the one at 0.3625 s, after more
        // frames, does.
        Assert.Equal(0, Playing("Roll"));
        bfx.OnPointerExit(e);
        Host.Frame(0.0625f);
        Assert.Equal(1f, scale.localScale.x, 3);

        button.OnPointerClick(e);
        Assert.Equal(1, Playing("Click"));
        Host.Frame(0.0625f);
        // A click squeezes the button below full size within one 0.0625 s frame.
        Assert.InRange(scale.localScale.x, 0.8f, 0.95f);

        bfx.OnPointerEnter(e);
        Assert.Equal(1, Playing("Roll"));

        // A world label floats up by the offset from where it stands, under a moved parent too.
        var label = new GameObject("Label").transform;
        label.SetParent(new GameObject("Anchor").transform);
        label.parent.position = new Vector3(10f, 0f, 0f);
        Host.Asset<Tweener>().FloatUp(label);
        Host.Frame(1f);
        // The parent sits at (10, 0, 0), so one second of FloatUp adds (0, 3, -10) to it.
        Assert.Equal(new Vector3(10f, 3f, -10f), label.position);
    }

    [Fact]
    public void JigglePingPongsFromItsOriginUntilDisabled()
    {
        var go = UI("Jiggle");
        var rt = (RectTransform)go.transform;
        rt.anchoredPosition = new Vector2(5f, 7f);
        Host.Add<UIJiggle>(go);
        Host.Frame(0.25f);
        // Starting from (5, 7), y falls by 8.5 every 0.25 s and x rises by 3.125 and then by
        // 0.625; once the object is inactive, a further frame leaves y at -10.
        Assert.Equal(8.125f, rt.anchoredPosition.x, 3);
        Assert.Equal(-1.5f, rt.anchoredPosition.y, 3);
        Host.Frame(0.25f);
        Assert.Equal(8.75f, rt.anchoredPosition.x, 3);
        Assert.Equal(-10f, rt.anchoredPosition.y, 3);
        go.SetActive(false);
        Host.Frame(0.25f);
        Assert.Equal(-10f, rt.anchoredPosition.y, 3);
    }

    // A 500 high list of 60 high rows, spacing and padding 10, after its first frame.
    static RectTransform List<P>(int cache = 16) where P : ListContentProvider
    {
        var go = UI("List");
        var content = UI("Content", go);
        var viewport = UI("Viewport", go);
        ((RectTransform)viewport.transform).sizeDelta = new Vector2(300f, 500f);
        Host.Add<ScrollRect>(go, ("m_Content", content.transform), ("m_Viewport", viewport.transform));
        var proto = UI("Cell", go);
        var cell = Host.Add<TestCellView>(proto, ("_Title", proto.AddComponent<TextMeshProUGUI>()));
        Host.Add<ListView>(go, ("_ContentProvider", Host.Add<P>(go, ("_PrototypeCellView", cell), ("_MaxViewCacheSize", cache))));
        // One frame builds the first window of cells.
        Host.Frame();
        return (RectTransform)content.transform;
    }

    // The indices of the shown rows, each checked to sit at its row's place.
    static int[] Rows(RectTransform content)
    {
        var rows = new List<int>();
        foreach (RectTransform t in content)
        {
            if (t.gameObject.activeSelf)
            {
                // The row index is read from the cell text after its first five characters, and
                // its place is checked against the layout: row k's top lies at 10 + 70k, so row 3
                // sits at -220.
                int k = int.Parse(t.GetComponent<TMP_Text>().text.Substring(5));
                Assert.Equal(-(10 + 70 * k), t.anchoredPosition.y);
                rows.Add(k);
            }
        }
        return rows.OrderBy(k => k).ToArray();
    }

    [Fact]
    public void ListShowsAWindowOfCellsAndReusesThemWhenScrolled()
    {
        var content = List<TestListContentProvider>();
        // 700010 is the padding of 10 at each end plus 10000 rows of 60 with 9999 gaps of 10, and
        // nine cells cover the 500 high viewport at the top.
        Assert.Equal(700010f, content.sizeDelta.y);
        Assert.Equal(Enumerable.Range(0, 9), Rows(content));
        // The scroll range is 700010 - 500 = 699510, so this position scrolls 225 down: row 3 is
        // the first shown, and the same nine cells are reused for rows 3 to 11.
        content.parent.GetComponent<ScrollRect>().verticalNormalizedPosition = 1f - 225f / 699510f;
        Assert.Equal(Enumerable.Range(3, 9), Rows(content));
        Assert.Equal(9, content.childCount);

        var empty = List<AchievementContentProvider>();
        // With no rows, the content is only its two paddings of 10 and holds no cells.
        Assert.Equal(20f, empty.sizeDelta.y);
        Assert.Equal(0, empty.childCount);
    }

    [Fact]
    public void ListEndShowsOnlyTheLastRowsAndTheCacheCapDestroysExtras()
    {
        // With a cap of 4, jumping to the end, where only rows 9992 to 9999 are shown, leaves five
        // of the nine first cells destroyed after the next frame.
        var content = List<TestListContentProvider>(4);
        var first = content.Cast<Transform>().Select(t => t.gameObject).ToArray();
        content.parent.GetComponent<ScrollRect>().verticalNormalizedPosition = 0f;
        Assert.Equal(Enumerable.Range(9992, 8), Rows(content));
        Host.Frame();
        Assert.Equal(5, first.Count(go => go == null));
    }

    [Fact]
    public void WeaponViewAndLockIndicatorShowWhatTheyAreGiven()
    {
        var icon = new Sprite();
        var db = Host.Asset<WeaponDb>(("Recs", new[] { new WeaponRec { Kind = WeaponKind.Laser, Icon = icon, Name = "Laser" } }));
        var go = UI("Weapon");
        var view = Host.Add<WeaponView>(go, ("Icon", go.AddComponent<Image>()), ("Name", go.AddComponent<TextMeshProUGUI>()),
            ("Tweener", Host.Asset<Tweener>()), ("WeaponDb", db));
        // Passing false shows the icon and name without the scale punch; the default call pushes
        // the scale above 1.
        view.ShowWeapon(WeaponKind.Laser, false);
        Host.Frame(0.0625f);
        Assert.Same(icon, go.GetComponent<Image>().sprite);
        Assert.Equal("Laser", go.GetComponent<TMP_Text>().text);
        Assert.Equal(1f, go.transform.localScale.x);
        view.ShowWeapon(WeaponKind.Laser);
        Host.Frame(0.0625f);
        Assert.True(go.transform.localScale.x > 1f);

        var lockGo = new GameObject("Lock");
        lockGo.transform.localScale = new Vector3(2f, 2f, 2f);
        var indicator = Host.Add<Missile_Lock_Indicator>(lockGo, ("n_locks_text", lockGo.AddComponent<TextMeshProUGUI>()),
            ("lock_time_fill", lockGo.AddComponent<Image>()), ("line", lockGo.AddComponent<LineRenderer>()));
        indicator.Origin = new GameObject("Origin").transform;
        indicator.Origin.position = new Vector3(0f, 10f, 0f);
        // With the object at scale 2 and the origin at (0, 10, 0), the line's second point is
        // (origin - lock position) / 2 = (-4, 10, 0) / 2 = (-2, 5, 0).
        indicator.Update_Lock(new Vector3(4f, 0f, 0f), 0.5f, 7);
        Assert.Equal(new Vector3(4f, 0f, 0f), lockGo.transform.position);
        Assert.Equal(new Vector3(-2f, 5f, 0f), lockGo.GetComponent<LineRenderer>().GetPosition(1));
        Assert.Equal("7", lockGo.GetComponent<TMP_Text>().text);
        Assert.Equal(0.5f, lockGo.GetComponent<Image>().fillAmount);
    }

    // Profiles Normal, HighG, Shooting, Damage, after the first frame.
    static EmotionEngine Emotions(float fade, out CanvasGroup[] g)
    {
        var go = UI("Pilot");
        g = new[] { "Normal", "HighG", "Shooting", "Damage" }.Select(n => UI(n, go).AddComponent<CanvasGroup>()).ToArray();
        var ee = Host.Add<EmotionEngine>(go, ("FadeDuration", fade), ("NormalProfile", g[0]), ("HighGProfile", g[1]),
            ("ShootingProfile", g[2]), ("TakingDamageProfile", g[3]));
        Host.Frame(0.0625f);
        return ee;
    }

    [Fact]
    public void PortraitsCrossFadeOverFadeDuration()
    {
        var ee = Emotions(0.25f, out var g);
        // Stamping damage now starts a cross fade from Normal to Damage; two frames later their
        // alphas are 0.25 and 0.75, summing to 1.
        ee.LastDamageTs = Time.time;
        Host.Frames(2, 0.0625f);
        Assert.Equal(0.25f, g[3].alpha, 3);
        Assert.Equal(0.75f, g[0].alpha, 3);
        Host.Frames(3, 0.0625f);
        Assert.Equal(1f, g[3].alpha);
        // Once the fade is done, the Normal profile is deactivated and not just transparent.
        Assert.False(g[0].gameObject.activeSelf);
    }

    [Fact]
    public void PortraitPriorityIsHighGThenShootingThenDamage()
    {
        var ee = Emotions(0.01f, out var g);
        // All three stamps are equal, so the order in which the profiles come up shows the
        // priority.
        ee.LastHighGTs = ee.LastShootingTs = ee.LastDamageTs = Time.time;
        var seen = new List<int>();
        for (int i = 0; i < 20; i++)
        {
            Host.Frame(0.0625f);
            var on = Enumerable.Range(0, 4).Where(k => g[k].gameObject.activeSelf).ToArray();
            // A profile is recorded only when it is the single active one and differs from the
            // last one recorded, so frames where two profiles are fading are skipped.
            if (on.Length == 1 && (seen.Count == 0 || seen[^1] != on[0]))
            {
                seen.Add(on[0]);
            }
        }
        Assert.Equal(new[] { 1, 2, 3, 0 }, seen);
    }

    [Fact]
    public void GamepadPartsFollowJoystickNamesAndCursorFollowsEnable()
    {
        // An empty joystick name alone counts as no gamepad; after a named pad is added, the parts
        // are checked again only once the object is re-enabled.
        Host.SetJoystickNames("");
        Assert.False(Gamepad.IsGamepadPresent());
        var keyboard = new Sprite();
        var pad = new Sprite();
        var shown = new GameObject("PadHint");
        var go = new GameObject("Pad");
        var image = go.AddComponent<Image>();
        Host.Add<GamepadEnabler>(go, ("Target", shown));
        Host.Add<GamepadImageSwapper>(go, ("Image", image), ("KeyboardSprite", keyboard), ("GamepadSprite", pad));
        Host.Add<SetCursor>(go, ("OnEnableAction", SetCursor.CursorAction.Hide), ("OnDisableAction", SetCursor.CursorAction.Show));
        Assert.False(shown.activeSelf);
        Assert.Same(keyboard, image.sprite);
        Assert.False(Cursor.visible);

        // Disabling runs the OnDisable Show action, making the cursor visible again.
        go.SetActive(false);
        Assert.True(Cursor.visible);
        Host.SetJoystickNames("", "Pad");
        go.SetActive(true);
        Assert.True(shown.activeSelf);
        Assert.Same(pad, image.sprite);
    }
}
