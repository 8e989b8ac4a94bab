/*
 * Drives the game headless through the example's Scenes and the stub Host. Each test starts at the
 * menu or a stage, sets Host.pressed or Host.key for one frame, steps Host.Frame, and then checks
 * the MainMenu and MainControl fields, Host.drawn, PlayerPrefs and the console output. The tests
 * share static state: Host's objects and scene, DATA.gd, the MainControl flags, Time.timeScale and
 * the PlayerPrefs file. For that reason the assembly attribute runs them one at a time, and each
 * test starts through Menu.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests {

	// A start of the game at the menu, by default with the saved prefs cleared.
	static MainMenu Menu(bool clear = true) {
		if (clear) PlayerPrefs.DeleteAll();
		// DATA reads PlayerPrefs only when it is built, so it is rebuilt after the prefs change;
		// this also starts menuAS and menuLC at zero and lvlCar at null.
		DATA.gd = new DATA();
		Scenes.Start();
		// One frame wakes and starts the menu scripts, which Scenes.Start only builds.
		Host.Frame();
		return Scenes.Find<MainMenu>();
	}

	static void Frames(int n) { for (int i = 0; i < n; i++) Host.Frame(); }
	/// <summary>
	/// Host.Frame clears pressed and key at its end, so each press or key lasts exactly one frame;
	/// Scenes.Stage names each MainControl texture after its field, so "playBtn" presses the button
	/// drawn with the field playBtn.
	/// </summary>
	static void Press(string texture) { Host.pressed = texture; Host.Frame(); }
	static void Escape() { Host.key = KeyCode.Escape; Host.Frame(); }
	/// <summary>
	/// Sets the roll directly, then one frame lets Car.Update read transform.up; at 180 degrees the
	/// up has y -1, which counts as a crash while the run goes.
	/// </summary>
	static void Roll(float degrees) { MainControl.mc.carScript.transform.rotation = Quaternion.Euler(0, 0, degrees); Host.Frame(); }
	static bool Drawn(string start) => Host.drawn.Any(d => d.StartsWith(start));
	static bool Open(GameObject button) => button.GetComponent<Button>().interactable;

	// From the menu through "levelload" to the stage's opening panel.
	static MainControl Stage(string scene) { Menu().loadFreeLvl(scene); Frames(3); return MainControl.mc; }
	/// <summary>
	/// Stage's three frames work as follows: the first ends by loading levelload, the second runs
	/// levelLoad.Start and loads the stage, and the third starts the stage and draws its opening
	/// panel, so Run's press reaches the play button.
	/// </summary>
	static MainControl Run(string scene) { MainControl mc = Stage(scene); Press("playBtn"); return mc; }

	static string Said(Action a) {
		StringWriter w = new StringWriter();
		TextWriter was = Console.Out;
		Console.SetOut(w);
		// Console.Out is put back in finally, so a failing action still leaves later output on the
		// console.
		try { a(); } finally { Console.SetOut(was); }
		return w.ToString();
	}

	static string Texts(MainMenu m) => string.Join(" ", m.txtMusic.text, m.txtControlType.text, m.txtSteerPos.text, m.txtSteerRate.text, m.txtReturnRate.text);

	[Fact]
	public void MenuOpensOnTheMainPanelWithOneBannerMusicAnAdPreloadAndTheDefaultCar() {
		MainMenu m = Menu();
		Assert.Single(m.uiPanels, p => p.activeSelf);
		Assert.True(m.uiPanels[0].activeSelf);
		Assert.Single(new[] { m.btnB1, m.btnB2, m.btnB3, m.btnB4 }, b => b.activeSelf);
		Assert.True(m.audio.isPlaying);
		Assert.True(AppLovin.HasPreloadedInterstitial());
		Assert.Equal("RW1_1-5", DATA.gd.lvlCar);
	}

	[Fact]
	public void MenuShowsAnInterstitialOnlyBelowTheRatioOfAdsToOpenings() {
		Menu();
		// Each reopen is one frame, and the stub Advertisement is ready from the frame after
		// Initialize or after a show, so an ad is ready every time; the skipped second showing
		// therefore comes from the ratio alone.
		Func<string> reopen = () => Said(() => { Host.LoadScene("menu"); Host.Frame(); });
		Assert.Contains("ad: Unity Ads", reopen());
		Assert.DoesNotContain("ad:", reopen());
		Assert.Contains("ad: Unity Ads", reopen());
	}

	[Fact]
	public void BackGoesToThePanelBelow() {
		MainMenu m = Menu();
		m.setMenuPanel(3);
		m.setMenuPanel(9);
		// Back (-1) returns to the panel opened before: 9 goes back to 3, then 3 goes back to 0.
		m.setMenuPanel(-1);
		Assert.Single(m.uiPanels, p => p.activeSelf);
		Assert.True(m.uiPanels[3].activeSelf);
		m.setMenuPanel(-1);
		Assert.True(m.uiPanels[0].activeSelf);
	}

	[Fact]
	public void ExitQuits() {
		Assert.Contains("quit", Said(() => Menu().exitGame()));
	}

	[Fact]
	public void FreeRoamLocksPastTheProgressAndLoadsThroughLevelload() {
		MainMenu m = Menu();
		// With lastLvl 2, the fourth free roam button (index 3) takes the locked sprite;
		// Scenes.Buttons numbers the buttons from 1, so index 2 reads "3".
		PlayerPrefs.SetInt("lastLvl", 2);
		m.prepareLvlMenu();
		Assert.Equal("3", m.btnLevel[2].GetComponent<Text>().text);
		Assert.Equal("btnLocked", m.btnLevel[3].GetComponent<Image>().sprite.name);
		m.selectLevelFree("freeroam2");
		Assert.True(m.uiPanels[9].activeSelf);
		m.loadFreeLvl("freeroam1");
		// loadFreeLvl goes through levelload: one frame loads it, and a second lets
		// levelLoad.Start load the stage.
		Host.Frame();
		Assert.Equal("levelload", Host.scene);
		Host.Frame();
		Assert.Equal("freeroam1", Host.scene);
	}

	[Fact]
	public void OldStageListLoadsOnlyAnOpenStage() {
		MainMenu m = Menu();
		// With fresh prefs only stage 1 is open, so stage 2 requests no scene.
		m.loadStageLvl(2);
		Assert.Null(Host.sceneToLoad);
		m.loadStageLvl(1);
		Frames(2);
		Assert.Equal("level1", Host.scene);
	}

	[Fact]
	public void LocationStagesOpenByTheirOwnProgress() {
		MainMenu m = Menu();
		PlayerPrefs.SetInt("lastLvlN1", 1);
		// Rebuilt so that lastLvlN1 is reread; with it at 1, the location's second stage opens and
		// the third stays locked.
		DATA.gd = new DATA();
		m.setLocationStages(1);
		Assert.True(Open(m.btnLevelN[1]));
		Assert.False(Open(m.btnLevelN[2]));
		m.selectLevelN(3);
		Assert.True(m.uiPanels[0].activeSelf);
		m.selectLevelN(2);
		Assert.True(m.uiPanels[9].activeSelf);
		// Location 1's second stage is level7, since gameData lists level6 to level10 for that
		// location.
		Assert.Equal("level7", DATA.gd.levelToLoad);
		m.setLocationStages(0);
		Assert.False(Open(m.btnLevelN[1]));
	}

	[Fact]
	public void CarMenuTurnsThePreviewHeldAtTheEndsAndPlaysTheChosenCar() {
		MainMenu m = Menu();
		m.setLocationStages(0);
		m.selectLevelN(1);
		Assert.False(m.cmc.GetComponent<carDriver>().enabled);
		Frames(30);
		Assert.True((m.cmc.transform.rotation * new Vector3(0, 0, 1)).x > 0.2f);
		m.cleanCarMenu();
		Assert.DoesNotContain(Host.objects, o => o.GetComponent<Car>() != null);
		// Stepping below the first car keeps the choice there; three steps up from it stop at the
		// third and last entry of carClassA.
		m.carSpawn(-1);
		Assert.Equal("RW1_1-5", m.cmc.name);
		for (int i = 0; i < 3; i++) m.carSpawn(1);
		Assert.Equal("RW1_3-5", m.cmc.name);
		m.loadGame();
		Frames(3);
		Assert.Equal("RW1_3-5", MainControl.mc.carScript.gameObject.name);
	}

	[Fact]
	public void OptionsClampSaveShowAndLoadOnTheNextStart() {
		MainMenu m = Menu();
		m.prepareOptMenu();
		Assert.Equal("ON Touch Right Normal Normal", Texts(m));
		// Arguments past the ends are clamped to the end values; music is saved inverted, so the
		// stored 1 means off.
		m.setMusic(); m.setControlType(5); m.setSteerPos(5); m.setSteerRate(-5); m.setReturnRate(5);
		Assert.Equal("OFF Tilt Left Low Fast", Texts(m));
		Assert.False(m.rrElements[0].activeSelf);
		Assert.Equal(1, PlayerPrefs.GetInt("optMusicOn"));
		// Menu(false) keeps the prefs just saved, so the new start reads them and the music stays
		// off.
		m = Menu(false);
		Assert.False(m.audio.isPlaying);
		m.prepareOptMenu();
		Assert.Equal("OFF Tilt Left Low Fast", Texts(m));
		m.setMusic(); m.setControlType(-5); m.setSteerPos(-5); m.setSteerRate(5); m.setReturnRate(-5);
		Assert.Equal("ON Touch Right High Slow", Texts(m));
		Assert.True(m.audio.isPlaying);
	}

	[Fact]
	public void BannersShowOneAndOpenTheirAddress() {
		MainMenu m = Menu();
		// Twenty draws each leave exactly one banner active.
		for (int i = 0; i < 20; i++) {
			m.showBanner();
			Assert.Single(new[] { m.btnB1, m.btnB2, m.btnB3, m.btnB4 }, b => b.activeSelf);
		}
		Assert.Contains("open http://localhost/b1", Said(() => m.clickBanner("http://localhost/b1")));
	}

	[Fact]
	public void StageWaitsFrozenBehindTheOpeningPanelUntilPlay() {
		MainControl mc = Stage("level1");
		// The opening panel holds game time at 0, and the play button sets the scale to 0.8.
		Assert.Equal(0, Time.timeScale);
		Assert.True(Drawn("box Complete the obstacle course"));
		Assert.False(mc.carScript.audio.isPlaying);
		Press("playBtn");
		Assert.Equal(0.8f, Time.timeScale);
		Assert.True(mc.carScript.audio.isPlaying);
	}

	[Fact]
	public void OpeningPanelTellsTheStageTypeAndClosesToTheMenu() {
		Stage("level5");
		Assert.True(Drawn("box Push the ball"));
		Stage("freeroam1");
		Assert.True(Drawn("box Have fun"));
		Press("closeBtn");
		Host.Frame();
		Assert.Equal("menu", Host.scene);
	}

	[Fact]
	public void ClockShowsRealSecondsButNotInFreeRoam() {
		Run("level1");
		// 120 frames of 1/60 s make 2 s; scaled by the timeScale of 0.8 they would be only 1.6 s,
		// so 0:02.0 shows unscaled time.
		Frames(120);
		Assert.Contains("label 0:02.0", Host.drawn);
		Run("freeroam1");
		Assert.False(Drawn("label 0:"));
	}

	[Theory]
	[InlineData(5.38f, "label 0:05.4")]
	[InlineData(12.28f, "label 0:12.3")]
	[InlineData(64.99f, "label 1:05.0")]
	public void ClockTextPadsSecondsAndKeepsOneDecimal(float before, string shown) {
		Run("level1").gameTime = before;
		// One more frame adds under 0.02 s: 64.99 becomes about 65.01 and is shown as 1:05.0,
		// while 5.38 becomes 05.4 with the seconds padded to two digits.
		Host.Frame();
		Assert.Contains(shown, Host.drawn);
	}

	[Fact]
	public void EscapePausesTheRunUntilPlayOrClose() {
		MainControl mc = Run("level1");
		Escape();
		Assert.True(Drawn("box Game paused"));
		Assert.False(mc.carScript.audio.isPlaying);
		Press("playBtn");
		Assert.False(MainControl.PAUSE);
		Assert.True(mc.carScript.audio.isPlaying);
		Escape();
		Press("closeBtn");
		Host.Frame();
		Assert.Equal("menu", Host.scene);
	}

	[Fact]
	public void EscapeDoesNotPauseOnTheOpeningPanelOrAfterTheEnd() {
		Stage("level1");
		// Escape leaves PAUSE unset both on the opening panel and after the finish.
		Escape();
		Assert.False(MainControl.PAUSE);
		Press("playBtn");
		Scenes.Enter("finish");
		Escape();
		Assert.False(MainControl.PAUSE);
	}

	[Fact]
	public void ResetPutsTheCarBackAtTheLastResetPointPassed() {
		Transform car = Run("level1").carScript.transform;
		car.position = new Vector3(5, 1, 20);
		Press("resetBtn");
		Assert.Equal(new Vector3(0, 0.4f, 0), car.position);
		// resetPoint2 stands at z 100 with no rotation, so the reset also undoes the 30 degree
		// roll.
		Scenes.Enter("resetPoint2");
		car.position = new Vector3(5, 1, 120);
		Roll(30);
		Press("resetBtn");
		Assert.Equal(new Vector3(0, 0.4f, 100), car.position);
		Assert.Equal(1f, car.up.y, 3);
	}

	[Fact]
	public void FinishSavesTheRecordsAndNextAndTheMenuOpenTheNextStage() {
		MainMenu m = Menu();
		m.setLocationStages(0);
		m.selectLevelN(1);
		m.loadGame();
		Frames(3);
		Press("playBtn");
		// 30 frames of 1/60 s are 0.5 s, which is the record saved as timeL1.
		Frames(30);
		Scenes.Enter("finish");
		Host.Frame();
		Assert.True(Drawn("box New stage record"));
		Assert.Equal(1, PlayerPrefs.GetInt("lastLvl"));
		Assert.Equal(0.5f, PlayerPrefs.GetFloat("timeL1"), 2);
		Press("nextBtn");
		Host.Frame();
		Assert.Equal("level2", Host.scene);
		Assert.Equal(2, DATA.gd.currLevel);
		Press("closeBtn");
		Frames(2);
		Scenes.Find<MainMenu>().setLocationStages(0);
		Assert.True(Open(Scenes.Find<MainMenu>().btnLevelN[1]));
	}

	[Fact]
	public void FinishedKeepsOnlyFasterTimesAndRaisesTheLocationsProgress() {
		MainControl mc = Run("level15");
		DATA.gd.lvlLocation = 2;
		DATA.gd.currLevel = 5;
		mc.gameTime = 50;
		mc.Finished();
		Assert.Equal(5, PlayerPrefs.GetInt("lastLvlN2"));
		mc.endMsg = "";
		mc.gameTime = 60;
		DATA.gd.currLevel = 4;
		// The slower 60 s run at stage 4 neither lowers location 2's progress of 5 nor replaces
		// the 50 s times.
		mc.Finished();
		Assert.Equal("", mc.endMsg);
		Assert.Equal(50, PlayerPrefs.GetFloat("timeL15"));
		Assert.Equal(50, PlayerPrefs.GetFloat("lvlTime15"));
		Assert.Equal(5, DATA.gd.lastLvlN[2]);
		mc.gameTime = 40;
		mc.Finished();
		Assert.Equal("New stage record", mc.endMsg);
		Assert.Equal(40, PlayerPrefs.GetFloat("lvlTime15"));
		MainControl.END = true;
		Host.Frame();
		Assert.False(Drawn("button nextBtn"));
	}

	[Fact]
	public void CrashOnTheRoofShowsTheFailPanelAndReplaysTheSameStage() {
		Run("level2");
		Roll(180);
		Assert.True(Drawn("box You have crashed"));
		Press("replayBtn");
		Host.Frame();
		Assert.Equal("level2", Host.scene);
		Run("freeroam3");
		Roll(180);
		Press("replayBtn");
		Host.Frame();
		Assert.Equal("freeroam3", Host.scene);
	}

	[Fact]
	public void CarCrashesFinishesAndResetsOnlyWhileTheRunGoes() {
		MainControl mc = Stage("level1");
		Roll(180);
		Scenes.Enter("finish");
		Press("resetBtn");
		// Before play the run is not going, so the roll, the finish and the reset all leave the
		// car as it is, still at the finish's z of 150.
		Assert.False(mc.carScript.isCrashed);
		Assert.False(MainControl.END);
		Assert.Equal(150, mc.carScript.transform.position.z);
		Roll(0);
		Press("playBtn");
		Scenes.Enter("finish");
		// Once END is set, a second finish saves no progress and a roll no longer crashes the car.
		PlayerPrefs.SetInt("lastLvl", 0);
		Scenes.Enter("finish");
		Roll(180);
		Assert.Equal(0, PlayerPrefs.GetInt("lastLvl"));
		Assert.False(mc.carScript.isCrashed);
		Stage("level1");
		Press("playBtn");
		Roll(180);
		// Once the car has crashed, the reset button leaves it upside down, with its up y still at
		// -1.
		Press("resetBtn");
		Assert.Equal(-1, Scenes.Find<Car>().transform.up.y, 3);
	}

	[Fact]
	public void LevelloadLoadsTheSceneAskedFor() {
		Menu();
		DATA.gd.levelToLoad = "level4";
		Host.LoadScene("levelload");
		Host.Frame();
		Assert.Equal("level4", Host.scene);
	}

	[Fact]
	public void AntiRollPushesGroundedWheelsByTheirDifferenceInTravelEachPhysicsStep() {
		Transform car = Run("level1").carScript.transform;
		var forces = car.GetComponent<Rigidbody>().forces;
		// A slow frame of 0.11 s is 0.088 s of game time: four physics steps of 0.02 s.
		Host.frameTime = 0.11f;
		// finally restores the 1/60 s frame, since every later test shares Host.frameTime.
		try { Roll(5); } finally { Host.frameTime = 1 / 60f; }
		// Four steps with one force per wheel each give 8 forces, and each step's pair is equal
		// and opposite.
		Assert.Equal(8, forces.Count);
		// The left wheel is 0.3315 from the ground along its -up (travel 0.158), the right 0.4715 (0.858).
		Assert.Equal(3486, forces[0].force.y, 0);
		Assert.Equal(-3486, forces[1].force.y, 0);
		Roll(10);
		// One step (0.008 s left over and 0.0133 s of frame); the right wheel is out of reach, so
		// counts as fully out and only the left is pushed.
		Assert.Single(forces);
		Assert.Equal(5783, forces[0].force.y, 0);
	}

	[Fact]
	public void FpsLabelShowsTheSmoothedFrameTime() {
		Run("level1");
		Frames(120);
		// The label follows Time.deltaTime: 1/60 s scaled by 0.8 is 13.3 ms, or 75 fps.
		Assert.Contains("label 13.3 ms (75 fps)", Host.drawn);
	}
}
