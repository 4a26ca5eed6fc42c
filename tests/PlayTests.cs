using Xunit;

public class PlayTests
{
	[Fact]
	public void StartingAStoryLevelBuildsItsBoardAndPanel()
	{
		string status = Game.Start("level 1");
		Assert.Equal(15, Game.Level.numBall);
		Assert.Equal(2, Game.Level.targetNeed);
		Assert.Equal(BallSpriteDefine.BallSpriteType.b_1, Game.At(5, 0).type);
		Assert.Equal("1", Game.At(5, 2).flag);
		Assert.Equal(BallSpriteDefine.BallSpriteType.b_1, Game.Field.currentBulletBall.type);
		Assert.All(Game.Level.ingamePowerUpList, slot => Assert.True(slot.gameObject.activeSelf));
		Assert.Contains("babies 0/2", status);
	}

	[Fact]
	public void FreeingTheLastBabyWinsAndSavesTheResult()
	{
		Game.Start("level 1");
		Game.Do("shoot -0.5 3.5");
		Assert.True(Game.Level.isSetWin);
		Game.Do("wait 8");
		Game.Do("press bNotNow");
		Game.Do("wait 4");
		Assert.True(Game.Level.winLosePopup.gameObject.activeSelf);
		Assert.Equal(2, GameManager.dataSave.levelMax);
		Assert.Equal(3, GameManager.dataSave.stageDatas[1].star);
		Assert.Equal(300 + 50, GameManager.dataSave.coin);
		Assert.Equal(10 + 2, GameManager.dataSave.gem);
	}
}
