/*
 * Tests the chrono display, the colour panel's pause, the colour and line-width pickers and a
 * level button. The picker tests build their screen, run a frame so Start reads the saved
 * settings, then change a setting. They then call StandIn.Reset and build the same screen again,
 * checking that the choice outlives the reset, which leaves saved preferences in place. Some tests
 * switch MultiplayerManager.isSinglePlayer off to reach the multiplayer paths.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ScreenTests : World
{
    // Awake reads chronoObject, so it is set before the object comes alive, as the scene does.
    static Chrono MakeChrono(GameObject display)
    {
        GameObject holder = new GameObject("Chrono");
        holder.SetActive(false);
        Chrono chrono = holder.AddComponent<Chrono>();
        chrono.chronoObject = display;
        holder.SetActive(true);
        return chrono;
    }

    [Fact]
    public void ChronoCountsShowsStopsAndResets()
    {
        GameObject display = Make("ChronoText");
        Text text = display.AddComponent<Text>();
        Chrono chrono = MakeChrono(display);
        Time.timeScale = 10;
        // One frame at time scale 10 adds 0.2 s, shown as minutes:seconds.milliseconds, so the
        // text reads 00:00.200.
        StandIn.Frame();
        Assert.Equal("00:00.200", text.text);
        // 75.25 s is 1 minute 15.25 s, hence 01:15.250. Once the chrono is stopped, a further
        // frame leaves the time at 75.25.
        chrono.setTime(75.25f);
        chrono.stopChrono();
        Assert.Equal("01:15.250", text.text);
        StandIn.Frame();
        Assert.Equal(75.25f, chrono.getTime());
        // resetChrono zeroes the time and rewrites the text at once, without a frame.
        chrono.resetChrono();
        Assert.Equal("00:00.000", text.text);

        // In a multiplayer game it waits for startChrono; with a countdown it is switched off.
        MultiplayerManager.isSinglePlayer = false;
        chrono = MakeChrono(display);
        // Before startChrono a frame adds nothing; after it, one frame adds 0.2 s.
        StandIn.Frame();
        Assert.Equal(0, chrono.getTime());
        chrono.startChrono();
        StandIn.Frame();
        Assert.Equal(0.2f, chrono.getTime(), 3);

        // Only the object's name matters here, and no frame is run, so the chrono switches itself
        // off as it comes alive.
        Make("isCountDown");
        Assert.False(MakeChrono(display).gameObject.activeSelf);
    }

    [Fact]
    public void ColorPanelPausesSinglePlayerAndStopsDrawing()
    {
        ColorPanel colors = Make("ColorPanel").AddComponent<ColorPanel>();
        colors.panel = Make("Panel");
        colors.panel.SetActive(false);

        // In single player, opening the panel stops drawing and sets timeScale to 0; closing it
        // restores drawing and a timeScale of 1.
        colors.OpenPanel();
        Assert.True(colors.panel.activeSelf);
        Assert.False(DrawingManager.drawingEnabled);
        Assert.Equal(0, Time.timeScale);
        colors.ClosePanel();
        Assert.False(colors.panel.activeSelf);
        Assert.True(DrawingManager.drawingEnabled);
        Assert.Equal(1, Time.timeScale);

        MultiplayerManager.isSinglePlayer = false;
        // In multiplayer time keeps running at scale 1; closing the panel afterwards turns drawing
        // back on.
        colors.OpenPanel();
        Assert.Equal(1, Time.timeScale);
        colors.ClosePanel();
    }

    // The line settings as the colour screen holds them: DrawingManager, a line preview and two swatches, each in its frame.
    static ColorChange[] BuildColorScreen(out Image line)
    {
        Make("DrawingManager").AddComponent<DrawingManager>();
        line = Make("Line").AddComponent<Image>();
        ColorChange[] swatches = new ColorChange[2];
        for (int i = 0; i < 2; i++)
        {
            GameObject frame = Make("Frame" + i);
            frame.tag = "ColorsSelectedBackground";
            // The frame's Image starts hidden and is switched on only to mark the selected swatch.
            frame.AddComponent<Image>().enabled = false;
            GameObject swatch = Make("Swatch" + i, frame.transform);
            // Swatch 0 is (0, 0.4, 0.6) and swatch 1 is (0.2, 0.4, 0.6), so the colour picked last
            // can be told apart.
            swatch.AddComponent<Image>().color = new Color(0.2f * i, 0.4f, 0.6f);
            swatches[i] = swatch.AddComponent<ColorChange>();
            swatches[i].line = line.gameObject;
        }
        return swatches;
    }

    [Fact]
    public void ColorChangeSavesTheColourAndMarksOneSwatchAfterARestart()
    {
        Image line;
        ColorChange[] swatches = BuildColorScreen(out line);
        StandIn.Frame();
        // Picking swatch 0 and then swatch 1 leaves swatch 1 chosen. DrawingManager's start and
        // end colours and the line preview all take (0.2, 0.4, 0.6), and only swatch 1's frame is
        // marked.
        swatches[0].ChangeColor();
        swatches[1].ChangeColor();

        Color chosen = new Color(0.2f, 0.4f, 0.6f);
        DrawingManager drawing = GameObject.Find("DrawingManager").GetComponent<DrawingManager>();
        Assert.True(drawing.colorStart == chosen && drawing.colorEnd == chosen && line.color == chosen);
        Assert.False(swatches[0].transform.parent.GetComponent<Image>().enabled);
        Assert.True(swatches[1].transform.parent.GetComponent<Image>().enabled);

        // After the reset the rebuilt screen reads the saved colour back in Start and marks swatch
        // 1 again.
        StandIn.Reset();
        swatches = BuildColorScreen(out line);
        StandIn.Frame();
        Assert.True(GameObject.Find("DrawingManager").GetComponent<DrawingManager>().colorStart == chosen);
        Assert.False(swatches[0].transform.parent.GetComponent<Image>().enabled);
        Assert.True(swatches[1].transform.parent.GetComponent<Image>().enabled);
    }

    static ChangeLineWidth BuildWidthScreen()
    {
        // The red start colour lets the test see the line preview take DrawingManager's colour.
        Make("DrawingManager").AddComponent<DrawingManager>().colorStart = new Color(1, 0, 0);
        ChangeLineWidth width = Make("LineWidth").AddComponent<ChangeLineWidth>();
        width.line = Make("Line");
        width.line.AddComponent<Image>();
        // The preview starts with height 0, so any height seen later was set by ChangeLineWidth.
        width.line.AddComponent<RectTransform>().sizeDelta = new Vector2(100, 0);
        width.slider = Make("Slider").AddComponent<Slider>();
        return width;
    }

    [Fact]
    public void ChangeLineWidthTiesTheSliderToTheSavedWidth()
    {
        ChangeLineWidth width = BuildWidthScreen();
        StandIn.Frame();
        DrawingManager drawing = GameObject.Find("DrawingManager").GetComponent<DrawingManager>();
        // With nothing saved, the start width is 0.2 and the slider is placed at about 0.3745.
        Assert.Equal(0.2f, drawing.widthStart);
        Assert.Equal(0.3745f, width.slider.value, 3);
        Assert.True(width.line.GetComponent<Image>().color == new Color(1, 0, 0));

        // A slider value of 1 passed through ValueChangeCheck sets the end width to 0.367 and the
        // preview height to 50.
        width.slider.value = 1;
        width.ValueChangeCheck();
        Assert.Equal(0.367f, drawing.widthEnd, 4);
        Assert.Equal(50, width.line.GetComponent<RectTransform>().sizeDelta.y, 3);

        // After the restart, the saved 0.367 returns as the start width and the slider returns to
        // 1.
        StandIn.Reset();
        width = BuildWidthScreen();
        StandIn.Frame();
        Assert.Equal(0.367f, GameObject.Find("DrawingManager").GetComponent<DrawingManager>().widthStart, 4);
        Assert.Equal(1, width.slider.value, 3);
        Assert.Equal(50, width.line.GetComponent<RectTransform>().sizeDelta.y, 3);
    }

    [Fact]
    public void LevelButtonShowsItsCheckAndLoadsItsLevel()
    {
        // Level 7 is marked done in PlayerPrefs, and its level data 352 is stored in
        // SecurePlayerPrefs under LevelData7.
        PlayerPrefs.SetInt("Level7", 1);
        SecurePlayerPrefs.SetString("LevelData7", "352");
        LevelButtonSingleProcedural button = Make("7").AddComponent<LevelButtonSingleProcedural>();
        button.LevelNumber = 7;
        Image check = Make("Check", button.transform).AddComponent<Image>();
        check.enabled = false;

        StandIn.Frame();
        Assert.True(check.enabled);
        Assert.Equal(1, PlayerPrefs.GetInt("LevelsOpen"));

        // Loading copies the level data into the level_id pref and switches to the LevelProcedural
        // scene, which shows after a frame.
        button.LoadThisLevel();
        StandIn.Frame();
        Assert.Equal("352", PlayerPrefs.GetString("level_id"));
        Assert.Equal("LevelProcedural", SceneManager.GetActiveScene().name);
    }
}
