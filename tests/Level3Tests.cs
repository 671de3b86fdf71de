/*
 * Plays level 3 through GameRun, each test in its own run from a saved game at map level 3. Play
 * skips the intro and drags the zone tool onto the face so the category bar shows. A category
 * button followed by a numbered icon then applies a look. The tests check the STEP flags on
 * Level3PageManager.Instance, slot sprite paths, lock overlays and interactable flags, unlock
 * prefs and log lines.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Level 3, make-up: the four categories and the Nail popup, the locked
/// make-up icons, and the rules they rest on.</summary>
public class Level3Tests
{
	static Level3PageManager Page => Level3PageManager.Instance;
	/// <summary>
	/// A slot's sprite name, a path, looked up the same way as in the level 1 tests and compared
	/// with EndsWith.
	/// </summary>
	static string Slot(string name) => Page.storyController.slots.Find(name).GetComponent<SpriteRenderer>().sprite.name;

	/// <summary>Opens level 3 from a saved game, skips the intro and sends the zone tool over the
	/// face, which brings up the category bar.</summary>
	static void Play(GameRun run)
	{
		run.SavedGame(3).Start("level3");
		run.Wait(4);
		run.Click("btnSkip");
		run.Wait(2);
		run.Drag("firstBar/Tool1", "face");
		run.Wait(3);
	}

	static void Nail(GameRun run, float hold)
	{
		run.Drag("firstBar/Tool2", "hand");
		run.Wait(2);
		run.Drag("polish", "nails", hold);
	}

	[Fact]
	public void FourCategoriesAndNailsFinishTheLevelAndUnlockLevel4()
	{
		using var run = new GameRun();
		run.SavedGame(3).Start("MapPage");
		run.Wait(2);
		run.Click("level3");
		run.WaitFor("scene: level3");
		run.Wait(3);
		Assert.EndsWith("spa/hair/1_1.png", Slot("model_hair"));
		run.Click("btnSkip");
		run.Wait(2);
		run.Drag("firstBar/Tool1", "face");
		run.Wait(3);
		// Category i takes icon i+1 (eye 1, eyeshadow 2, blusher 3, lips 4), and each pick shows
		// that category's tick.
		string[] kinds = { "btnEye", "btnEyeshadow", "btnBlusher", "btnLips" };
		for (int i = 0; i < 4; i++)
		{
			run.Click(kinds[i]);
			run.Click("btn" + (i + 1));
			run.Wait(0.1f);
			Assert.True(run.Active("yes" + (i + 1)));
		}
		Assert.EndsWith("makeup/eye/1.png", Slot("model_moren"));
		Assert.EndsWith("makeup/eyeshadow/2.png", Slot("eyeshadow"));
		Assert.EndsWith("makeup/closeeye/2.png", Slot("model_closeeye _1"));
		Assert.EndsWith("makeup/blusher/3.png", Slot("blusher"));
		Assert.EndsWith("makeup/rouge/4.png", Slot("mouth_1_1"));
		Assert.True(run.Active("slots/eyeshadow") && run.Active("slots/blusher"));
		// All four categories are done, but btnNext waits until the Nail popup gives step 5.
		Assert.False(run.Active("btnNext"));

		run.Click("btnBack");
		run.Wait(1);
		Nail(run, 2);
		run.Click("btnComplete");
		run.Wait(5);
		Assert.True(Page.STEP_1 && Page.STEP_2 && Page.STEP_3 && Page.STEP_4 && Page.STEP_5);
		Assert.True(run.Active("yes5"));
		Assert.False(run.Active("polish"));
		Assert.Equal(4, PlayerPrefs.GetInt("UnlockMapLevel"));

		run.Click("btnNext");
		run.Wait(3);
		Assert.Equal("Thank you! I look wonderful now!", run.Find<Text>("talkUI/text").text);
		run.Click("btnSkip");
		run.Wait(3);
		Assert.True(run.Logged("particle: levelfinishParticle"));
		Assert.Equal(2, run.Count("scene: MapPage"));
		Assert.Equal(4, PlayerPrefs.GetInt("CurrentLv"));
		run.Wait(2);
		Assert.Equal(2, run.Count("particle: togetherParticle"));
		Assert.True(run.Find<Button>("level4").enabled);
	}

	[Fact]
	public void FullDecoraIconStaysLockedUntilTheUnlockMessage()
	{
		using var run = new GameRun();
		Play(run);
		run.Click("btnEye");
		Assert.True(run.Active("btn10/lock"));
		Assert.False(run.Find<Button>("btn10").interactable);
		Assert.False(run.Active("btn7/lock"));
		// The click reaches the locked icon, but it is not interactable, so nothing is applied: no
		// step and no selection mark.
		run.Click("btn10");
		Assert.False(Page.STEP_1);
		Assert.False(run.Active("item10/select"));

		// The unlock message clears the lock at once, saves the key checked below and opens icon
		// 10 in the lips list too.
		Messenger.Broadcast("event_unlock_content");
		Assert.False(run.Active("btn10/lock"));
		Assert.Equal(1, PlayerPrefs.GetInt("unlock_Level3_list0_btn20"));
		run.Click("btnLips");
		Assert.False(run.Active("btn10/lock"));
		run.Click("btn10");
		run.Wait(0.1f);
		Assert.True(Page.STEP_4 && run.Active("item10/select"));
		Assert.EndsWith("makeup/rouge/10.png", Slot("mouth_1_1"));
	}

	[Fact]
	public void SavedUnlockOpensTheIconOnlyForItsCategory()
	{
		using var run = new GameRun();
		// A saved key with list2 opens btn8 in the blusher list, the third category, and leaves
		// btn8 locked in the eye list.
		run.Saved("unlock_Level3_list2_btn16", 1);
		Play(run);
		run.Click("btnBlusher");
		Assert.False(run.Active("btn8/lock"));
		Assert.True(run.Active("btn9/lock"));
		run.Click("btnEye");
		Assert.True(run.Active("btn8/lock"));
	}

	[Fact]
	public void EachCategoryCountsOnceAndAnotherPickOnlySwapsTheSkin()
	{
		using var run = new GameRun();
		Play(run);
		run.Click("btnEye");
		run.Click("btn1");
		// A second eye pick moves the selection and the sprite to icon 5 but sets no other step
		// and logs no second particle.
		run.Click("btn5");
		run.Wait(0.5f);
		Assert.True(Page.STEP_1);
		Assert.False(Page.STEP_2 || Page.STEP_3 || Page.STEP_4);
		Assert.Equal(1, run.Count("particle: quanpingParticle"));
		Assert.EndsWith("makeup/eye/5.png", Slot("model_moren"));
		Assert.True(run.Active("item5/select"));
		Assert.False(run.Active("item1/select"));
		Assert.EndsWith("makeup/eye/icon/10.png", run.Find<Image>("btn10").sprite.name);
	}
}
