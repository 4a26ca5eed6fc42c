/*
 * Drive level 1 through the Game harness and check core rules: a colour match clears only from
 * three balls and scores for each, stars follow score thresholds and are kept when the score
 * falls, and ending a level pays its reward once.
 */
using UnityEngine;
using Xunit;
using T = BallSpriteDefine.BallSpriteType;

public class RuleTests
{
	[Fact]
	public void ThreeOfAColourClearAndTwoDoNot()
	{
		Game.Start("level 1");
		Game.Put(0, 2, T.b_3);
		Game.ShootAt(1, 2, T.b_3);
		// Two touching balls of one colour stay on the board and score nothing.
		Assert.Equal(T.b_3, Game.At(0, 2).type);
		Assert.Equal(T.b_3, Game.At(1, 2).type);
		Assert.Equal(0, Game.Level.score);
		Game.ShootAt(0, 3, T.b_3);
		Assert.Equal(T.b_0, Game.At(0, 2).type);
		Assert.Equal(T.b_0, Game.At(1, 2).type);
		Assert.Equal(T.b_0, Game.At(0, 3).type);
		Assert.Equal(3 * 5, Game.Level.score);
	}

	[Fact]
	public void StarsComeAtTheScoreBarsThresholdsAndAreNotTakenBack()
	{
		Game.Start("level 1");
		// Each pair straddles a threshold: 531 and 532 for the first star, then 1166 for the
		// second and 1828 and 1829 for the third.
		Game.Level.score = 531;
		Assert.Equal(0, Game.Level.star);
		Game.Level.score = 532;
		Assert.Equal(1, Game.Level.star);
		Game.Level.score = 1166;
		Assert.Equal(2, Game.Level.star);
		Game.Level.score = 1828;
		Assert.Equal(2, Game.Level.star);
		Game.Level.score = 1829;
		Assert.Equal(3, Game.Level.star);
		Game.Level.score = 0;
		Assert.Equal(3, Game.Level.star);
		Game.Do("wait 1");
		Assert.True(Game.Level.scoreStar[2].activeSelf);
	}

	[Fact]
	public void ALevelEndsOnce()
	{
		Game.Start("level 1");
		Game.Put(8, 2, T.b_18);
		Game.ShootAt(8, 3, T.b_4);
		Assert.True(Game.Level.outOffBall.activeSelf);
		Game.Level.Win();
		Assert.False(Game.Field.endGame);
		Game.Do("press bNoThanks");
		Game.Do("wait 4");
		Assert.Equal(305, GameManager.dataSave.coin);
		// Flipping isWiner after the reward was paid must not pay again, so coin stays 305.
		Game.Level.winLosePopup.isWiner = true;
		Game.Level.winLosePopup.isWiner = false;
		Assert.Equal(305, GameManager.dataSave.coin);
		Assert.Equal(1, GameManager.dataSave.levelMax);
	}
}
