/*
 * Covers level 6 from a save at level 6. Static UnlockManager indexes decide the sprites put on
 * two sets of slots, Story.slots for the girl and Story.slots2 for the couple. Tests then step
 * through four voiced lines with btnSkip, pick a pose from posBar and close the photo before
 * btnNext returns to the map. Art reads a slot's sprite name so that paths can be matched by
 * suffix.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Level 6, the vows: level 4's choices on both armatures, the four lines, the pose and
/// the photo, and the rules they rest on.</summary>
public class Level6Tests
{
	/// <summary>
	/// Read from the live singleton on each use, so it follows the running scene.
	/// </summary>
	static Level6PageStoryController Story => Level6PageManager.Instance.storyController;
	static Transform Girl(string slot) => Story.slots.Find(slot);
	static Transform Couple(string slot) => Story.slots2.Find(slot);
	static string Art(Transform slot) => slot.GetComponent<SpriteRenderer>().sprite.name;

	/// <summary>
	/// One click per voiced line, with a 1 second wait after each.
	/// </summary>
	static void Skips(GameRun run, int n)
	{
		for (int i = 0; i < n; i++)
		{
			run.Click("btnSkip");
			run.Wait(1);
		}
	}

	[Fact]
	public void ChoicesReachBothArmaturesAndThePosedPhotoEndsTheLevel()
	{
		using var run = new GameRun();
		run.SavedGame(6).Start("MapPage");
		// The indexes are set while the map is showing; the assertions below expect level6 to have
		// read them when it loaded.
		UnlockManager.hairIndex = 5;
		UnlockManager.jewelryIndex = 2;
		UnlockManager.gloveIndex = 5;
		UnlockManager.shoesIndex = 4;
		run.Wait(2);
		run.Click("level6");
		run.WaitFor("scene: level6");
		run.WaitFor("audio: play Level6/1");
		Assert.EndsWith("dress/hair/5.png", Art(Girl("dresss_hair1")));
		Assert.EndsWith("dress/hair/5.png", Art(Couple("1S")));
		Assert.EndsWith("dress/jewelry/2.png", Art(Girl("dresss_necklace")));
		// The two armatures use the choices in opposite ways: jewelry 2 gives 2.png to the girl
		// and 2_1.png to the couple, and shoes 4 gives 4.png to the couple and 4_1.png to the
		// girl.
		Assert.EndsWith("dress/jewelry/2_1.png", Art(Couple("earrings1")));
		Assert.EndsWith("dress/shoes/4.png", Art(Couple("shoe_1_R")));
		Assert.EndsWith("dress/shoes/4_1.png", Art(Girl("dresss_shoes_1")));
		Assert.EndsWith("dress/makeup.png", Art(Girl("modle_makeup")));
		// The glove choice is replaced by glove 2, whose overlay slots the couple shows.
		Assert.Equal(2, UnlockManager.gloveIndex);
		Assert.EndsWith("dress/glove/2.png", Art(Girl("dresss_glove")));
		Assert.True(Couple("2-a").gameObject.activeSelf);
		Assert.EndsWith("photo/glove/2_2_1.png", Art(Couple("2-a")));
		Assert.EndsWith("photo/glove/2_1_2.png", Art(Couple("2-1-h")));

		// Four skips play through the four lines, after which talkUI hides and posBar offers the
		// poses.
		Skips(run, 4);
		Assert.False(run.Active("talkUI"));
		Assert.True(run.Active("posBar/btnLift"));
		run.Click("btnLift");
		Assert.Equal(Level6PageUIController.MarryMode.Lift, Level6PageManager.Instance.uiController.marryMode);
		Assert.False(Host.Click("btnSkip")); // the block layer holds input while the pose plays
		run.WaitFor("audio: play UI/button_camera");
		// Once the camera sound plays, the marry armature holds the Lift state at unit scale and
		// the separate girl and man are hidden.
		Assert.Equal("Lift", Story.marry.state);
		Assert.Equal(Vector3.one, Story.marry.transform.localScale);
		Assert.False(run.Active("girl") || run.Active("man"));
		Assert.True(run.Active("btnNext"));
		run.Wait(2);
		Assert.True(run.Active("container/btnClose"));
		Assert.False(Host.Click("btnNext")); // the photo covers it until closed
		run.Click("btnClose");
		run.Wait(2);
		Assert.False(run.Active("container/btnClose"));
		run.Click("btnNext");
		run.WaitFor("scene: MapPage");
		Assert.True(run.Logged("particle: levelfinishParticle"));
		// Finishing level 6 sets CurrentLv back to 1 and records one completion.
		Assert.Equal(1, PlayerPrefs.GetInt("CurrentLv"));
		Assert.Equal(1, PlayerPrefs.GetInt("LvCompleteCount"));
	}

	[Theory]
	[InlineData(7, true)]
	[InlineData(3, false)]
	public void OnlyHairStylesWithASecondLayerShowIt(int hair, bool layer)
	{
		using var run = new GameRun();
		// Set before the scene starts, so level6 reads it on load; hair 7 has a second layer and
		// hair 3 does not.
		UnlockManager.hairIndex = hair;
		run.SavedGame(6).Start("level6");
		run.Wait(1);
		Assert.Equal(layer, Girl("dresss_hair1_1").gameObject.activeSelf);
		Assert.Equal(layer, Couple("1X").gameObject.activeSelf);
		if (layer) Assert.EndsWith("dress/hair/" + hair + "_1.png", Art(Couple("1X")));
	}

	[Fact]
	public void SkipMovesOnOnlyWhileALineIsPlaying()
	{
		using var run = new GameRun();
		run.SavedGame(6).Start("level6");
		run.Wait(1);
		// A skip during the walk-in does nothing and plays no button sound.
		run.Click("btnSkip"); // the couple is still walking in
		Assert.Equal(0, run.Count("audio: play UI/button_common"));
		run.Wait(3);
		Assert.StartsWith("I take you", Story.text.text);
		// A skip during a line stops its voice, starts the next one and shows arrow1.
		run.Click("btnSkip");
		Assert.True(run.Logged("audio: stop Level6/1"));
		Assert.True(run.Logged("audio: play Level6/2"));
		Assert.True(Story.arrow1.gameObject.activeSelf);
		Skips(run, 3);
		Assert.True(run.Active("posBar"));
		// With the vows over, a further skip plays no sound, so the count stays at 4.
		Skips(run, 1); // the vows are over
		Assert.Equal(4, run.Count("audio: play UI/button_common"));
		Assert.True(run.Active("posBar"));
	}
}
