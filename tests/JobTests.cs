// One short test a job of shared/jobs.md, played through the example's levels with taps and swipes.
using UnityEngine;
using Xunit;

public class JobTests : Play {
	// 25 slashes of the bottom row, the first a combo of three fires when asked.
	static void PlayMatch(bool combo) {
		Do("tap match");
		for (int i = 0; i < 25; i++) {
			Row(0, 0, combo && i == 0 ? 0 : 1, combo && i == 0 ? 0 : 2);
			Do("swipe 0 E");
		}
	}

	[Fact]
	public void MatchResultKeepsAHigherScoreAndNotATie() {
		Begin();
		PlayMatch(true);
		Assert.Equal("Your score: 100 (new record!)", Text("scoreText"));
		Assert.Equal("old record: 0", Text("recordScoreText"));
		Do("tap again");
		PlayMatch(true);
		Assert.Equal("Your score: 100", Text("scoreText"));
		Assert.Equal("Record score: 100", Text("recordScoreText"));
		Assert.Equal(100, PlayerPrefs.GetInt("recordMatchScore"));
	}
}
