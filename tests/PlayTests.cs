/*
 * Plays whole turns as a player would: starting a level, aiming and releasing, matching, dropping,
 * swapping the queue, winning, running out of shots, replaying and undoing. Each test starts
 * afresh with Game.Start and drives the game with the start's text commands or Game.ShootAt. Timed
 * popups are given "wait" commands, and results are read from LevelControl, GameplayControl and
 * GameManager.dataSave.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using T = BallSpriteDefine.BallSpriteType;

public class PlayTests
{
	[Fact]
	public void StartingAStoryLevelBuildsItsBoardAndPanel()
	{
		Game.Start("level 1");
		Assert.Equal(15, Game.Level.numBall);
		Assert.Equal(2, Game.Level.targetNeed);
		Assert.Equal("0/2", Game.Level.tTargetValue.text);
		Assert.Equal(T.b_1, Game.At(5, 0).type);
		Assert.Equal("1", Game.At(5, 2).flag);
		// Row 1 is one slot short, so listAllBalls holds null at x 10.
		Assert.Null(Game.Field.listAllBalls[1][10]);
		Assert.Equal(T.b_1, Game.Field.currentBulletBall.type);
		Assert.Equal(new[] { "tut_aim", "tut_babies" }, TutorialManager.instance.tutorialStepList);
		Assert.All(Game.Level.ingamePowerUpList, slot => Assert.True(slot.gameObject.activeSelf));
		// An unknown level or command returns an error text and leaves the running level as it
		// was.
		Assert.Contains("there is no level 9", Game.Do("level 9"));
		Assert.Contains("unknown command: jump", Game.Do("jump"));
		Assert.Equal(15, Game.Level.numBall);
	}

	[Fact]
	public void AShotBouncesOffTheWallAndSnapsIntoASlotBesideTheBallItTouches()
	{
		Game.Start("level 1");
		string aim = Game.Do("aim -2.7 1");
		// Matched as text, with each coordinate to two decimals in the form Vector3.ToString
		// gives.
		Assert.Contains("(-2.63, 1.43, 0.00) 1", aim);
		Game.Do("release");
		Assert.Equal(14, Game.Level.numBall);
		// The shot lands as the only enabled ball in row 2 left of x 5.
		Ball landed = Game.Field.listEnabledBalls.Single(b => b.y == 2 && b.x < 5);
		Assert.Equal(T.b_1, landed.type);
		Assert.Contains(landed.satelliteBalls, b => b.y == 1 && b.type == T.b_2);

		Game.ShootAt(5, 3, T.b_3);
		Assert.Equal(T.b_3, Game.Field.listEnabledBalls.Single(b => b.y == 3).type);
		// With a ball in row 3, listAllBalls holds 5 rows, 0 to 4.
		Assert.Equal(5, Game.Field.listAllBalls.Count);
	}

	[Fact]
	public void MatchedBallsClearWithScoreAndHangingBallsDrop()
	{
		Game.Start("level 1");
		Game.At(6, 2).flag = string.Empty;
		Game.Do("shoot -0.5 3.5");
		Assert.Equal(T.b_0, Game.At(5, 0).type);
		Assert.Equal(T.b_2, Game.At(4, 0).type);
		Assert.Equal(T.b_0, Game.At(6, 2).type);
		// One of the level's two targets is reached.
		Assert.Equal(1, Game.Level.targetValue);
		// The shot and the four it matched clear at 5 each; the ball left hanging drops for 550.
		Assert.Equal(5 * 5 + 550, Game.Level.score);
		Assert.Equal(1, Game.Level.star);
		Assert.True(Game.Level.scoreStar[0].activeSelf);
	}

	[Fact]
	public void TheQueueOffersColoursOnTheBoardAndTheButtonSwapsThem()
	{
		// Seed 3 fixes the queue; its next colour is one the board still holds.
		Game.Start("level 2", 3);
		T current = Game.Field.currentBulletBall.type;
		T next = Game.Field.nextBulletBallscr.type;
		Assert.True(Game.Field.CheckHaveColorInBoard(next));
		Game.Do("swap");
		Assert.Equal(next, Game.Field.currentBulletBall.type);
		Assert.Equal(current, Game.Field.nextBulletBallscr.type);
	}

	[Fact]
	public void FreeingTheLastBabyWinsAndSavesTheResult()
	{
		Game.Start("level 1");
		// With slot 5 on, the same shot as in the test above wins the level outright.
		Game.Do("slot 5");
		Game.Do("shoot -0.5 3.5");
		Assert.True(Game.Level.isSetWin);
		Game.Do("wait 8");
		Assert.True(Game.Level.popupRate.activeSelf);
		Game.Do("press bNotNow");
		Game.Do("wait 4");
		Assert.Equal(1, SUGame.Get<SUAdmob>().adsShown > 0 ? 1 : 0);
		Assert.True(Game.Level.winLosePopup.gameObject.activeSelf);
		Assert.Equal(Game.Level.score, GameManager.dataSave.stageDatas[1].bestScore);
		Assert.Equal(Game.Level.score.ToString(), Game.Level.winLosePopup.tScore.text);
		Assert.True(Game.Level.winLosePopup.tX2.gameObject.activeSelf);
		Assert.Equal(2, GameManager.dataSave.levelMax);
		Assert.Equal(3, GameManager.dataSave.stageDatas[1].star);
		// The save starts at 300 coins and 10 gems; this win adds 50 coins and 2 gems.
		Assert.Equal(300 + 50, GameManager.dataSave.coin);
		Assert.Equal(10 + 2, GameManager.dataSave.gem);
		Assert.Equal(0, Game.Level.numBall);
	}

	[Fact]
	public void RunningOutOfShotsOffersMoreThenLoses()
	{
		Game.Start("level 1");
		Game.Level.numBall = 1;
		Game.ShootAt(0, 2, T.b_3);
		Game.Do("wait 2");
		Assert.True(Game.Level.outOffBall.activeSelf);
		// The offer pauses play with timeScale 0, so whatever hides it during the 16 seconds below
		// cannot run on scaled time.
		Assert.Equal(0, Time.timeScale);
		Assert.Equal("2 Babies left", Game.Level.outOffBall.GetComponent<OutOfBallControl>().tBabiesRemain.text);
		Assert.False(Game.Level.outOffBall.GetComponent<OutOfBallControl>().loseIcon.gameObject.activeSelf);
		Game.Do("wait 16");
		Assert.False(Game.Level.outOffBall.activeSelf);
		Game.Do("wait 4");
		Assert.True(Game.Level.winLosePopup.gameObject.activeSelf);
		Assert.Equal("Failed", Game.Level.winLosePopup.tTittle.text);
		// A loss still pays 5 coins over the starting 300.
		Assert.Equal(300 + 5, GameManager.dataSave.coin);
		Game.Do("press bResultReplay");
		Assert.Equal("scn_play", SceneManager.GetActiveScene().name);
		// Replay reloads scn_play with the level's 15 shots again.
		Assert.Equal(15, Game.Level.numBall);
	}

	[Fact]
	public void UndoPutsTheBoardQueueScoreAndShotsBack()
	{
		Game.Start("level 1");
		Game.Put(9, 2, T.b_4).flag = "2";
		// The board keeps its lowest row in reach: here, as if the cannon stood higher.
		Game.Field.lowestRowY = 4f;
		T next = Game.Field.nextBulletBallscr.type;
		Vector3 board = Game.Field.Board.transform.position;
		Game.ShootAt(0, 2, T.b_3);
		Assert.Equal(T.b_3, Game.At(0, 2).type);
		// With lowestRowY at 4, the board ends at y 4.9 (4 plus 0.45 twice), checked to three
		// decimals.
		Assert.Equal(4f + 0.45f * 2, Game.Field.Board.transform.position.y, 3);
		Game.Do("press bUndo");
		Assert.Equal(T.b_0, Game.At(0, 2).type);
		Assert.DoesNotContain(Game.At(0, 2), Game.Field.listEnabledBalls);
		Assert.Equal(T.b_3, Game.Field.currentBulletBall.type);
		Assert.Equal(next, Game.Field.nextBulletBallscr.type);
		Assert.Equal(15, Game.Level.numBall);
		Assert.Equal(0, Game.Level.score);
		// Assert.Equal goes through Vector3.Equals, which accepts a difference shorter than 1e-5.
		Assert.Equal(board, Game.Field.Board.transform.position);
	}
}
