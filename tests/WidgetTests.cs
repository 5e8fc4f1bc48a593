/*
 * Checks UI widgets and timed effects as simulated time runs. These include the collect label
 * sliding in and out, the dash button tint, the game-over text and badges, the score label and the
 * replay indicator. It also covers the title slides, the crash fade and shake, the sliding
 * game-over panel, the glow cross-fade, the instruction hand and the fader. Scene setup on restart
 * is checked against the music, lighting, camera and immersive mode. Ui walks down from Menu's
 * transform through the named children.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using Xunit;

public class WidgetTests
{
	static Transform Ui(params string[] path)
	{
		Transform t = Object.FindObjectOfType<Menu>().transform;
		// Transform.Find returns null for a missing name, so a wrong path fails with a null
		// reference at the next lookup.
		foreach (string name in path) t = t.Find(name);
		return t;
	}

	[Fact]
	public void LabelsAndIndicatorsFollowTheGame()
	{
		GameControl gc = TestGame.Launch();
		RectTransform collect = (RectTransform)Ui("Game", "Collect");
		gc.AddSpecial("eggs");
		// The collect label starts at y -100, sits near 0 about a second after an egg is found and
		// is back at -100 by 3.5 s.
		Assert.Equal(new Vector2(0, -100), collect.anchoredPosition);
		Host.Run(1f);
		Assert.Equal("1/2 eggs", collect.GetComponent<Text>().text);
		Assert.True(collect.anchoredPosition.y > -1f);
		Host.Run(2.5f);
		Assert.Equal(new Vector2(0, -100), collect.anchoredPosition);
		Assert.Equal("play", Ui("Title", "Store").GetComponent<Image>().sprite.name);
		gc.message = "Crashed!";
		TestGame.Do(gc, "Crash");
		Assert.Equal("Crashed!", Ui("Crash", "Message").GetComponentInChildren<Text>().text);

		TestGame.Do(gc, "Start");
		TestGame.Do(gc, "TutorialNo");
		Image dash = Ui("Game", "DashButton").GetComponent<Image>();
		Input.SetMouseButton(0, true);
		Host.Run(0.05f);
		// The dash button takes buttonBackground within 0.05 s of being held and turns clear again
		// within 0.05 s of release.
		Assert.Equal(gc.buttonBackground, dash.color);
		Input.SetMouseButton(0, false);
		Host.Run(0.05f);
		Assert.Equal(Color.clear, dash.color);
		gc.wipeColor = Color.red;
		gc.AddScore(3);
		gc.GameOver();
		Assert.Equal(Color.red, Ui("Game", "Tint").GetComponent<Image>().color);
		Host.Run(2.5f);
		// A score of 3 on a first game is a new best. Quests stays hidden with alpha 0 because no
		// quest is active, while Gift and the coin doubler show.
		Assert.True(Ui("GameOver", "NewBest").gameObject.activeSelf);
		Assert.Equal("Score: 3\nBest: 3", Ui("GameOver", "Final").GetComponent<Text>().text);
		Assert.Equal(new[] { 0f, 1f, 1f }, new[] { "Quests", "Gift", "CoinDoublerVideo" }.Select(n => Ui("GameOver", n).GetComponent<CanvasGroup>().alpha));
		GameObject score = new GameObject("Score", typeof(Text), typeof(ScoreUI));
		// A new ScoreUI shows the current score when created; the UpdateScoreUI message then sets
		// the given value.
		Assert.Equal("3", score.GetComponent<Text>().text);
		score.SendMessage("UpdateScoreUI", 12);
		Assert.Equal("12", score.GetComponent<Text>().text);

		// Recording is stopped first, so Replay starts it and the Recording indicator shows.
		eReplay.StopRecording();
		TestGame.Do(gc, "Replay");
		Host.Run(0.6f);
		Assert.True(Ui("GameOver", "Recording").gameObject.activeSelf);
		Assert.Empty(Host.exceptions);
	}

	[Fact]
	public void EffectsRunOverTime()
	{
		GameControl gc = TestGame.Launch();
		Image slides = Ui("Title", "Slides").GetComponent<Image>();
		Assert.Equal("slide2", slides.sprite.name);
		Host.Run(1f);
		Assert.Equal("slide1", slides.sprite.name);

		Random.InitState(7);
		TestGame.Do(gc, "Crash");
		Image crash = Object.FindObjectOfType<AnimateUI>().GetComponent<Image>();
		RectTransform shake = (RectTransform)Ui("Crash", "Shake");
		Host.Run(0.5f);
		// The crash image fades from 1 at about one unit per second, so alpha is near 0.5 at 0.5
		// s, and the shake offset settles toward zero.
		Assert.InRange(crash.color.a, 0.4f, 0.6f);
		Assert.InRange(shake.anchoredPosition.magnitude, 0.01f, 4f);
		Host.Run(3f);
		Assert.Equal(0f, crash.color.a);
		Assert.InRange(shake.anchoredPosition.magnitude, 0f, 0.02f);
		crash.GetComponent<AnimateUI>().delay = 0.5f;
		crash.gameObject.SetActive(false);
		crash.gameObject.SetActive(true);
		Host.Run(0.75f);
		// Re-enabling restarts the fade after the 0.5 s delay, so at 0.75 s alpha is near 0.75.
		Assert.InRange(crash.color.a, 0.7f, 0.8f);

		TestGame.Do(gc, "GameOver");
		RectTransform over = (RectTransform)Ui("GameOver");
		Transform gift = Ui("GameOver", "GiftButton");
		// The game-over panel slides from x -500 to 0 in about two seconds, passing -250 at one
		// second.
		Assert.InRange(over.anchoredPosition.x, -500f, -495f);
		Host.Run(1f);
		Assert.InRange(over.anchoredPosition.x, -255f, -245f);
		float pulse = gift.localScale.x;
		Host.Run(1f);
		Assert.Equal(0f, over.anchoredPosition.x);
		Assert.NotEqual(pulse, gift.localScale.x);
		// The gift button keeps pulsing in scale between 0.8 and 1.
		Assert.InRange(gift.localScale.x, 0.8f, 1f);

		TestGame.Do(gc, "RateUs");
		Image glow = Ui("RateUs", "Glow").GetComponent<Image>();
		// The glow cross-fades toward blue and has turned back toward white by 1.1 s.
		Assert.Equal(new[] { Color.white, Color.blue }, new[] { glow.color, glow.crossFadeTarget });
		Host.Run(1.1f);
		Assert.Equal(Color.white, glow.crossFadeTarget);

		Transform instructs = Ui("Instructs");
		instructs.gameObject.SetActive(true);
		Transform hand = instructs.Find("Hand"), lines = instructs.Find("Lines");
		Host.Run(1f);
		// The hand is at y 100 after one second and at 0 after two, and by six seconds it is
		// hidden and the text has changed.
		Assert.Equal(100f, hand.position.y, 0);
		Assert.Equal("Hold to dash", lines.GetComponent<Text>().text);
		Host.Run(1f);
		Assert.Equal(0f, hand.position.y, 0);
		Host.Run(4f);
		Assert.False(hand.gameObject.activeSelf);
		Assert.Equal("Let go to stop", lines.GetComponent<Text>().text);

		Fader fader = Ui("FadeOut").GetComponent<Fader>();
		fader.delay = 0.5f;
		fader.gameObject.SetActive(true);
		Host.Run(0.75f);
		// With a 0.5 s delay the fader's alpha is between 0.2 and 0.3 at 0.75 s.
		Assert.InRange(fader.GetComponent<CanvasGroup>().alpha, 0.2f, 0.3f);
		fader.gameObject.SetActive(false);
		// The delay goes back to 0 so the fade started by Restart begins at once and reaches about
		// 0.5 by 0.5 s.
		fader.delay = 0f;

		TestGame.Do(gc, "Restart");
		Host.Run(0.5f);
		Assert.InRange(Ui("FadeOut").GetComponent<CanvasGroup>().alpha, 0.4f, 0.6f);
		Assert.Empty(Host.exceptions);
	}

	[Fact]
	public void SceneHelpersSetUpTheLevel()
	{
		GameControl gc = TestGame.Launch();
		// The request count is read first so that exactly one new immersive-mode request is
		// credited to the restart.
		int requests = ImmersiveMode.requests;
		RenderSettings.ambientLight = Color.clear;
		// Music is stopped and the ambient light cleared first, so a looping ambient clip on the
		// second AudioSource, gray light and the camera at (0, 3, -10) show what the restart set
		// up.
		gc.MusicStop();
		TestGame.Do(gc, "Restart");
		Host.Run(1f);
		AudioSource music = gc.GetComponents<AudioSource>()[1];
		Assert.True(music.isPlaying && music.loop && music.clip.name == "ambient");
		Assert.Equal(Color.gray, RenderSettings.ambientLight);
		Assert.Equal(new Vector3(0, 3, -10), Camera.main.transform.position);
		Assert.Equal(requests + 1, ImmersiveMode.requests);
		Assert.Empty(Host.exceptions);
	}
}
