/*
 * Drives the colouring game end to end through Scenes: Boot sets up audio and the home level,
 * Painting opens a picture and returns its PanelDraw, and Play runs text commands such as touches
 * at screen coordinates, message sends, waits and keys. xUnit builds a new instance for each test,
 * so the constructor wipes the save folder and boots again, and Dispose resets what single tests
 * change. Most checks either search console text that the stubs print, caught by Output, or read
 * layer pixels from item1's textures.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// One test for each thing the game does, through the example's scenes, touches and button taps. Item 1's pixel
/// (column, row) lies at screen (608 + column, 344 + row); its blue region starts at column 32, its red one ends at 31.
/// </summary>
public class GameTests : IDisposable
{
	/// <summary>
	/// The paint tests depend on palette entry 1 giving yellow, and the win test checks
	/// currentColor after sending it.
	/// </summary>
	const string pickYellow = "send panel_down onColor 1";
	static readonly Color yellow = new Color(1, 1, 0), white = Color.white;
	/// <summary>
	/// By the item 1 mapping this starts at column 32, row 8, the first blue column, and ends at
	/// column 28 in red. The tests still expect only blue to fill.
	/// </summary>
	static readonly string[] strokeInBlue = { "down 640 352", "move 636 352", "up" };
	/// <summary>
	/// Drags from the done button out to (900, 200). Afterwards the tests expect a tiny(Clone)
	/// sticker in the scene.
	/// </summary>
	static readonly string[] stickerOff = { "down 1190 110", "move 1100 110", "move 900 200", "up" };
	readonly ItselfAudio audio;
	readonly AudioManagerScript am;

	public GameTests()
	{
		// Saved layers are written under this folder, so deleting it keeps one test's saves from
		// being restored in another.
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "colouring-tests");
		if (Directory.Exists(Application.persistentDataPath))
			Directory.Delete(Application.persistentDataPath, true);
		ADControl.getInstance().IsShow = false;
		audio = Scenes.Boot();
		am = AudioManagerScript.getInstance();
	}

	public void Dispose()
	{
		// Tests change these flags and the width. Without stopHaha, the laughter would go on
		// sounding through later waits.
		Exchange.isEffect = Exchange.isBGSound = true;
		Screen.width = 1280;
		am.stopHaha();
		am.muteEffect();
	}

	static string Output(Action run)
	{
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		// The finally puts the real console back even when a step throws, so a failed test does
		// not leave later output going into this writer.
		try
		{
			run();
		}
		finally
		{
			Console.SetOut(console);
		}
		return output.ToString();
	}

	static string Play(params string[] lines) => Output(() => Array.ForEach(lines, Scenes.Play));

	static GameObject Part(PanelDraw panel, int layer, string name) => panel.transform.Find("item1").Find("line" + layer).Find(name).gameObject;

	static Color[] Pixels(PanelDraw panel, int layer) => Part(panel, layer, "draw").GetComponent<SpriteRenderer>().sprite.texture.GetPixels();

	/// <summary>
	/// Textures are 64 pixels wide and read row by row, so (40, 8) is index 8 * 64 + 40 = 552.
	/// </summary>
	static Color Pixel(PanelDraw panel, int layer, int column, int row) => Pixels(panel, layer)[row * 64 + column];

	static int AudioSources() => UnityEngine.Object.FindObjectsOfType<AudioSource>().Length;

	[Fact]
	public void Boot_ClearsSavedSettingsLoadsTheSoundBundleThenHome()
	{
		// Emptying both arrays first makes the name checks prove that Boot(true) filled them
		// again.
		Array.Clear(audio.effects);
		Array.Clear(audio.nums);
		string output = Output(() => Scenes.Boot(true));
		Assert.Contains("saved settings cleared\nsound bundle loaded: 16 clips\nlevel loaded: home", output);
		Assert.Equal(new[] { "1", "2", "3", "4", "5", "6" }, audio.effects.Select(c => c.name));
		// Number voices sit at index n - 1, so num10 is at 9.
		Assert.Equal("num10", audio.nums[9].name);
	}

	[Fact]
	public void Music_PlaysTheHomeTrackStopsItAndStaysOffWhenMusicIsOff()
	{
		am.setBGmusic(true, "map");
		Assert.True(audio.m_AudioBG.isPlaying);
		Assert.Equal(audio.acBGHome, audio.m_AudioBG.clip);
		am.setBGmusic(false, "map");
		Assert.False(audio.m_AudioBG.isPlaying);
		Exchange.isBGSound = false;
		am.setBGmusic(true, "map");
		Assert.False(audio.m_AudioBG.isPlaying);
	}

	[Fact]
	public void UiSounds_EachPlaysOnASourceOfItsOwnThatGoesWithItsClip()
	{
		// The same one-second wait that later removes the seven new sources runs first, so the
		// baseline counts no source that is still about to go.
		Play("wait 1");
		int sources = AudioSources();
		GameObject father = new GameObject("father");
		string output = Output(() =>
		{
			am.playButton();
			am.playButton("nor");
			am.playOMAButton();
			am.playFindButton();
			am.playOMAMapButton();
			am.playPenSmile();
			am.playSuccess(father);
		});
		// Each of the seven calls adds one source, and playSuccess(father) puts its source on the
		// given object.
		Assert.Equal(sources + 7, AudioSources());
		Assert.NotNull(father.GetComponent<AudioSource>());
		foreach (string clip in new[] { "button", "omaButton", "findButton", "omaMapButton", "penSmile", "success" })
			Assert.Contains("sound: " + clip, output);
		Play("wait 1");
		Assert.Equal(sources, AudioSources());
	}

	[Fact]
	public void UiSounds_AreSilentWhenEffectsAreOff()
	{
		Exchange.isEffect = false;
		int sources = AudioSources();
		string output = Output(() =>
		{
			am.playButton();
			am.playOMAButton();
			am.playPenSmile();
			am.playSuccess();
			am.playEffect(1);
		});
		Assert.DoesNotContain("sound:", output);
		Assert.Equal(sources, AudioSources());
	}

	[Fact]
	public void EffectAndNumberVoices_PlayOneAtATimeOnTheSharedSourceAndCanBeMuted()
	{
		am.playEffect(1);
		Assert.Equal("1", audio.m_AudioEffect.clip.name);
		am.playNum(10);
		Assert.Equal("num10", audio.m_AudioEffect.clip.name);
		Assert.True(audio.m_AudioEffect.isPlaying);
		am.muteEffect();
		Assert.False(audio.m_AudioEffect.isPlaying);
	}

	[Fact]
	public void Laughter_WaitsFiveSecondsPlaysTheFourthThenTheFifthEffectAndStopHahaEndsAndResetsIt()
	{
		am.playHaha();
		// Laughter waits five seconds: nothing by 4.5, the fourth effect by 5.5, then the fifth
		// within 6 more. After stopHaha, a new playHaha starts the five seconds over.
		Assert.DoesNotContain("sound: 4", Play("wait 4.5"));
		Assert.Contains("sound: 4", Play("wait 1"));
		Assert.Contains("sound: 5", Play("wait 6"));
		am.stopHaha();
		am.playHaha();
		Assert.Contains("sound: 4", Play("wait 5.5"));
		am.stopHaha();
		Assert.DoesNotContain("sound:", Play("wait 6"));
	}

	[Fact]
	public void Laughter_GoesOnSilentlyWhenEffectsAreTurnedOff()
	{
		am.playHaha();
		Exchange.isEffect = false;
		Assert.DoesNotContain("sound:", Play("wait 5.5"));
		// Nothing is printed, yet the clip still moves to 4 and then 5, so the laughter steps run
		// on with effects off.
		Assert.Equal("4", audio.m_AudioEffect.clip.name);
		Play("wait 6");
		Assert.Equal("5", audio.m_AudioEffect.clip.name);
	}

	[Fact]
	public void PaintSoundLoopsUntilStoppedAndTheListenerCanBeTurnedOff()
	{
		am.playPaint(true);
		Assert.True(audio.m_AudioPaint.isPlaying && audio.m_AudioPaint.loop);
		am.playPaint(false);
		Assert.False(audio.m_AudioPaint.loop);
		am.setListener(false);
		Assert.False(audio.GetComponent<AudioListener>().enabled);
		am.setListener(true);
		Assert.True(audio.GetComponent<AudioListener>().enabled);
	}

	[Fact]
	public void OpenAPicture_ShowsTheItemAsksForTheAdAndRestoresItsSavedLayers()
	{
		// An all-yellow 64 by 32 PNG is saved as layer 1 of item 1 for level 7. Layer 2 has no
		// file, so its last row, 31, must stay white.
		Texture2D saved = new Texture2D(64, 32);
		saved.SetPixels(Enumerable.Repeat(yellow, 64 * 32).ToArray());
		string folder = Path.Combine(Application.persistentDataPath, "map1", "7", "item1");
		Directory.CreateDirectory(folder);
		File.WriteAllBytes(Path.Combine(folder, "1.png"), saved.EncodeToPNG());
		PanelDraw panel = null;
		Assert.Contains("ad requested: GAME", Output(() => panel = Scenes.Painting(7, 1)));
		Assert.True(panel.transform.Find("item1").gameObject.activeInHierarchy);
		Assert.False(panel.transform.Find("item2").gameObject.activeInHierarchy);
		Assert.Equal(yellow, Pixel(panel, 1, 0, 0));
		Assert.Equal(white, Pixel(panel, 2, 0, 31));
	}

	[Fact]
	public void PickAColour_ThePaletteSendsTheChosenOneOfTheLayersMergedColours()
	{
		PanelDraw panel = Scenes.Painting(1, 1);
		Play("send panel_down onColor 3");
		Assert.Equal(new Color(0, 1, 1), panel.currentColor);
	}

	[Fact]
	public void Paint_AStrokeFillsOnlyTheTouchedRegionOfTheFirstLayerThatHasOne()
	{
		PanelDraw panel = Scenes.Painting(1, 1);
		Play(pickYellow);
		Play(strokeInBlue);
		Assert.Equal(yellow, Pixel(panel, 1, 40, 8));
		Assert.Equal(white, Pixel(panel, 1, 20, 8));
		// The touch goes down at column 12, row 28, and moves to column 16. The fill is expected
		// on layer 2, not on layer 1.
		Play("down 620 372", "move 624 372", "up");
		Assert.Equal(yellow, Pixel(panel, 2, 14, 28));
		Assert.Equal(white, Pixel(panel, 1, 14, 20));
	}

	[Fact]
	public void Paint_AStrokeThatStartsOutsideEveryLayerPaintsNothing()
	{
		PanelDraw panel = Scenes.Painting(1, 1);
		// The touch begins at column 72, past the 64-pixel width, then moves to columns 52 and 42
		// inside blue. Blue must still stay white.
		Play(pickYellow, "down 680 352", "move 660 352", "move 650 352", "up");
		Assert.Equal(white, Pixel(panel, 1, 50, 8));
	}

	[Fact]
	public void Eraser_TurnsTheRegionBackToWhite()
	{
		PanelDraw panel = Scenes.Painting(1, 1);
		Play(pickYellow);
		Play(strokeInBlue);
		Assert.Equal(yellow, Pixel(panel, 1, 40, 8));
		Play("send PanelDraw onEraser");
		Play(strokeInBlue);
		Assert.Equal(white, Pixel(panel, 1, 40, 8));
	}

	[Fact]
	public void OutlineView_SwapsDrawAndOutlineAndNothingIsPaintedWhileItShows()
	{
		PanelDraw panel = Scenes.Painting(1, 1);
		Play(pickYellow, "send PanelDraw onNormalAll");
		Assert.True(Part(panel, 1, "normal").GetComponent<MeshRenderer>().enabled);
		Assert.False(Part(panel, 2, "draw").GetComponent<SpriteRenderer>().enabled);
		Play(strokeInBlue);
		Assert.Equal(white, Pixel(panel, 1, 40, 8));
		Play("send PanelDraw onNormalAll");
		Assert.True(Part(panel, 2, "draw").GetComponent<SpriteRenderer>().enabled);
	}

	[Fact]
	public void EraserAndOutlineView_EachTurnsTheOtherOff()
	{
		PanelDraw panel = Scenes.Painting(1, 1);
		// Each mode turns the other off. Eraser then outline leaves the outline on, and eraser
		// again hides it. Two outline sends then show and hide it and end the eraser, so the last
		// stroke paints yellow.
		Play(pickYellow, "send PanelDraw onEraser", "send PanelDraw onNormalAll");
		Assert.True(Part(panel, 1, "normal").GetComponent<MeshRenderer>().enabled);
		Play("send PanelDraw onEraser");
		Assert.False(Part(panel, 1, "normal").GetComponent<MeshRenderer>().enabled);
		Play("send PanelDraw onNormalAll", "send PanelDraw onNormalAll");
		Play(strokeInBlue);
		Assert.Equal(yellow, Pixel(panel, 1, 40, 8));
	}

	[Fact]
	public void Stickers_DraggedOffTheDoneButtonStayAndGoWhenDroppedBackOnIt()
	{
		Scenes.Painting(1, 1);
		Assert.Contains("sprite tiny(Clone): tiny1", Play(stickerOff));
		Assert.NotNull(GameObject.Find("tiny(Clone)"));
		// Dragged from (990, 200) to (1200, 60), back over the done button, the sticker is
		// expected to be gone.
		Play("down 990 200", "move 1000 150", "move 1200 60", "up");
		Assert.Null(GameObject.Find("tiny(Clone)"));
		Assert.Matches(@"sprite buttonDone: tiny\d+", Play("send PanelDraw onDone"));
	}

	[Fact]
	public void Finish_ShowsTheScoreWithTheScreenLockedAndClosingItClearsTheStickers()
	{
		PanelDraw panel = Scenes.Painting(1, 1);
		Play(pickYellow);
		Play(strokeInBlue);
		Play(stickerOff);
		int painted = Pixels(panel, 1).Count(c => c.a != 0 && c != white);
		// Counts the opaque, non-white pixels of layer 1. For example, 768 painted gives 768 /
		// 1536 = 0.5, halved to 0.25, times 40 is 10, plus 60 scores 70.
		int score = (int)Mathf.Round((float)(painted / 1536.0) / 2 * 40 + 60);
		Assert.Contains("text panelScore(Clone): " + score, Play("send PanelDraw onBack"));
		// While the score panel shows, the done button's collider is off. Closing the panel turns
		// it back on and removes the stickers.
		Assert.False(panel.buttonDone.GetComponent<BoxCollider>().enabled);
		Play("send panelScore(Clone) onClose");
		Assert.True(panel.buttonDone.GetComponent<BoxCollider>().enabled);
		Assert.Null(GameObject.Find("panelScore(Clone)"));
		Assert.Null(GameObject.Find("tiny(Clone)"));
	}

	[Fact]
	public void Finish_WithNothingPaintedClearsTheStickersAtOnce()
	{
		Scenes.Painting(1, 1);
		Play(stickerOff);
		Assert.DoesNotContain("panelScore", Play("send PanelDraw onBack"));
		Assert.Null(GameObject.Find("tiny(Clone)"));
	}

	[Fact]
	public void Leave_TheBackKeyOpensTheExitDialogCloseResumesAndQuitSavesTheLayersAndLoadsMap2()
	{
		Scenes.Painting(2, 1);
		Play(pickYellow);
		Play(strokeInBlue);
		Assert.Contains("sprite panelExit(Clone): fanhui", Play("key Escape"));
		Play("send panelExit(Clone) onClose");
		Assert.Null(GameObject.Find("panelExit(Clone)"));
		Assert.False(ADControl.getInstance().IsShow);
		Assert.Contains("level loaded: map2", Play("send PanelDraw onButtonBack", "send panelExit(Clone) onQuit"));
		string saved = Path.Combine(Application.persistentDataPath, "map1", "2", "item1");
		Assert.True(File.Exists(Path.Combine(saved, "1.png")) && File.Exists(Path.Combine(saved, "2.png")));
	}

	[Fact]
	public void RestReminder_OpensTheRestDialogAndInputIsIgnoredUntilItsQuit()
	{
		PanelDraw panel = Scenes.Painting(1, 1);
		// The rest command opens the same exit panel with the xiuxi sprite. Strokes are ignored
		// until onQuit closes it.
		Assert.Contains("sprite panelExit(Clone): xiuxi", Play(pickYellow, "rest"));
		Play(strokeInBlue);
		Assert.Equal(white, Pixel(panel, 1, 40, 8));
		Play("send panelExit(Clone) onQuit");
		Assert.Null(GameObject.Find("panelExit(Clone)"));
		Play(strokeInBlue);
		Assert.Equal(yellow, Pixel(panel, 1, 40, 8));
	}

	[Fact]
	public void AfterAWin_ItemsAreDraggedWithinTheirRangeTappingOneOpensItAndBackLeavesForHome()
	{
		PanelDraw panel = Scenes.Painting(1, 0);
		// The win scene shows the items.
		panel.transform.Find("item2").gameObject.SetActive(true);
		// A 300-pixel drag from 840 to 1140 leaves the panel at x = 1, so the move is held within
		// its range.
		Play("send PanelDraw playWin", "down 840 360", "move 900 360", "move 1140 360", "up");
		Assert.Equal(1f, panel.transform.position.x);
		Play("down 940 360", "up", pickYellow);
		Assert.Equal(yellow, panel.currentColor);
		Scenes.Painting(1, 0);
		Assert.Contains("level loaded: home", Play("send PanelDraw onBack", "send panelExit(Clone) onQuit"));
	}

	[Fact]
	public void LevelLoad_ClearsTheMessengerListeners()
	{
		int heard = 0;
		Messenger.AddListener("test", () => heard++);
		Messenger.Broadcast("test");
		Application.LoadLevel("map2");
		Messenger.Broadcast("test");
		Assert.Equal(1, heard);
	}

	[Fact]
	public void Vibrate_VibratesThePhone()
	{
		Assert.Contains("vibrate", Output(Vibrate.VibrateFunc));
	}

	[Fact]
	public void SafeCall_CallsTheMethodOnTheAndroidActivity()
	{
		AndroidUnityInteraction loader = UnityEngine.Object.FindObjectsOfType<AndroidUnityInteraction>()[0];
		Assert.Contains("android call: com.unity3d.player.UnityPlayer.currentActivity.showToast(hello)", Output(() => loader.safeCall("showToast", "hello")));
	}

	[Fact]
	public void AScreenWiderThan16By9WidensTheBackground()
	{
		Assert.Equal(1f, Scenes.Painting(1, 1).bg.transform.localScale.x);
		Screen.width = 1600;
		// 1600 / 1280 = 1.25, checked to three decimal places. At width 1280 the scale stays 1.
		Assert.Equal(1.25f, Scenes.Painting(1, 1).bg.transform.localScale.x, 3);
	}
}
