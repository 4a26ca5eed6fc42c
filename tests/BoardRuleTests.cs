/*
 * Checks the rules that act on the board after each shot (mud, spiders, flip-flop and clown balls,
 * poison, plus, chains and hanging balls), along with group codes and how undo puts these back.
 * Each test starts afresh with Game.Start and seed 1. It then shapes slots with Game.Put or
 * Game.At, shoots with Game.ShootAt or a "shoot" command, and reads the slots and the level's
 * fields.
 */
using UnityEngine;
using Xunit;
using T = BallSpriteDefine.BallSpriteType;

// Level 3's board: mud at (4,0) over a baby at (4,1), a spider at (1,0) two steps from the baby
// at (1,2), flip-flop balls at (6,1) and (7,1), a clown at (9,0) beside the empty (9,1), poison at
// (3,1) and plus at (5,1).
public class BoardRuleTests
{
	[Fact]
	public void AfterEachShotMudSpidersFlipFlopsAndClownsMove()
	{
		Game.Start("level 3");
		// Read before the first shot, because the flip-flop ball changes type after one shot and
		// returns to it after the second.
		T flipFlop = Game.At(6, 1).type;
		Game.ShootAt(4, 3, T.b_5);
		Assert.Equal(5, Game.At(4, 0).mudValue);
		// One step, from (1,0) to (1,1); the next step reaches the baby at (1,2).
		Assert.True(Game.At(1, 1).haveSpdr);
		Assert.False(Game.At(1, 0).haveSpdr);
		Assert.NotEqual(flipFlop, Game.At(6, 1).type);
		Assert.NotEqual(T.b_0, Game.At(9, 1).type);
		Assert.Contains(Game.At(9, 1), Game.Field.listEnabledBalls);
		Assert.False(Game.Level._haveWinner);
		// The spider's second step reaches the baby, so the level is lost with LT_SPDR.
		Game.ShootAt(5, 3, T.b_5);
		Assert.Equal(flipFlop, Game.At(6, 1).type);
		Assert.Equal(LevelControl.LoseType.LT_SPDR, Game.Level.lostType);
		Assert.True(Game.Level.outOffBall.activeSelf);
	}

	[Fact]
	public void MudReachingABabyLosesUnlessTheBarrierIsOn()
	{
		Game.Start("level 3");
		// Mud at 1 is enough for this shot to reach the baby at (4,1) below, as the half without
		// the barrier shows.
		Game.At(4, 0).mudValue = 1;
		Game.Do("slot 1");
		Assert.True(Game.Field.isUsingBabyBarrier);
		Game.ShootAt(4, 3, T.b_5);
		Assert.False(Game.Level._haveWinner);
		Assert.Equal("1", Game.At(4, 1).flag);
		Game.Start("level 3");
		Game.At(4, 0).mudValue = 1;
		Game.ShootAt(4, 3, T.b_5);
		Assert.Equal(LevelControl.LoseType.LT_MUD, Game.Level.lostType);
		Assert.True(Game.Level.outOffBall.activeSelf);
	}

	[Fact]
	public void PoisonTakesThreeShotsUnlessAntiToxinIsOnAndPlusGivesThree()
	{
		Game.Start("level 3");
		Game.Put(3, 2, T.b_1);
		Game.ShootAt(3, 3, T.b_1);
		Assert.Equal(T.b_0, Game.At(3, 1).type);
		// Level 3 starts with 10 shots: the shot costs 1 and clearing the poison costs 3 more,
		// leaving 6.
		Assert.Equal(10 - 1 - 3, Game.Level.numBall);
		Game.Do("slot 2");
		Game.At(5, 2).type = T.b_4;
		Game.ShootAt(5, 3, T.b_4);
		Assert.Equal(T.b_0, Game.At(5, 1).type);
		// From 6, the shot costs 1 and clearing the plus gives 3.
		Assert.Equal(6 - 1 + 3, Game.Level.numBall);

		// Undo gives back only what the poison took: nothing under anti-toxin.
		Game.Start("level 3");
		Game.Do("slot 2");
		Game.Put(3, 2, T.b_1);
		Game.ShootAt(3, 3, T.b_1);
		Assert.Equal(10 - 1, Game.Level.numBall);
		Game.Do("press bUndo");
		Assert.Equal(10, Game.Level.numBall);
	}

	[Fact]
	public void AChainHoldsItsRowUntilItsAnchorIsHit()
	{
		Game.Start("level 1");
		// b_21 at the row's end (10,0) anchors a chain that locks (0,0) after the wait.
		Game.Put(10, 0, T.b_21);
		Game.Do("wait 0.5");
		Assert.True(Game.At(0, 0).isLockByChain);
		Game.ShootAt(0, 2, T.b_2);
		// (0,1) clears, yet the locked (0,0) keeps its b_2 and does not drop.
		Assert.Equal(T.b_0, Game.At(0, 1).type);
		Assert.Equal(T.b_2, Game.At(0, 0).type);
		Game.At(9, 1).type = T.b_0;
		Game.ShootAt(9, 1, T.b_4);
		Assert.Equal(T.b_0, Game.At(10, 0).type);
		Assert.False(Game.At(0, 0).isLockByChain);
	}

	[Fact]
	public void ChainsOffTheTopRowLockPastTheShortRowsEnd()
	{
		Game.Start("level 1");
		// b_21 at (3,1) locks x 0 of its row, and b_22 at (8,2) locks x 10 of its row.
		Game.Put(3, 1, T.b_21);
		Game.Put(8, 2, T.b_22);
		Game.Do("wait 0.5");
		Assert.True(Game.At(0, 1).isLockByChain);
		Assert.True(Game.At(10, 2).isLockByChain);
		Game.ShootAt(3, 2, T.b_4);
		Assert.Equal(T.b_0, Game.At(3, 1).type);
		Assert.False(Game.At(0, 1).isLockByChain);
	}

	[Fact]
	public void MudRunningOutOverAShortRowLetsTheSpiderMove()
	{
		Game.Start("level 3");
		Game.Put(10, 2, T.b_12).mudValue = 1;
		Game.ShootAt(4, 3, T.b_5);
		Assert.True(Game.At(1, 1).haveSpdr);
	}

	[Fact]
	public void UndoTakesTheSpiderBackFromTheBallItReached()
	{
		Game.Start("level 3");
		Game.Do("shoot 2 4");
		Game.Do("press bUndo");
		Assert.Null(Game.At(1, 1).spdr);
		Game.Do("shoot 2 4");
		Assert.True(Game.At(1, 1).haveSpdr);
		Assert.False(Game.Level.outOffBall.activeSelf);
	}

	[Fact]
	public void UndoPutsTheMudBackAsItWas()
	{
		// Level 1's (5, 0) stands over (5, 1), which stands over the baby at (5, 2).
		Game.Start("level 1");
		Game.Put(5, 0, T.b_12).mudValue = 1;
		Game.ShootAt(0, 2, T.b_3);
		Assert.Equal(T.b_12, Game.At(5, 1).type);
		Game.Do("press bUndo");
		Assert.Equal(1, Game.At(5, 0).mudValue);
		Assert.Equal(T.b_1, Game.At(5, 1).type);
		Assert.False(Game.Level.outOffBall.activeSelf);
		// Mud that has run out stays out, and spreads no further.
		Game.ShootAt(0, 2, T.b_3);
		// The first shot took the mud at (5,0) from 1 to 0; undoing the second shot keeps it at 0
		// and leaves (4,1) as b_1.
		Game.ShootAt(10, 2, T.b_4);
		Game.Do("press bUndo");
		Assert.Equal(0, Game.At(5, 0).mudValue);
		Assert.Equal(T.b_1, Game.At(4, 1).type);
		Assert.False(Game.Level.outOffBall.activeSelf);
	}

	[Fact]
	public void HangingBallsDropAndHeldOnesStay()
	{
		// Each colour-4 ball hangs from one of the two colour-2 groups; the shot clears the right one.
		Game.Start("level 1");
		Game.Put(8, 2, T.b_4);
		Game.Put(2, 2, T.b_4);
		// The b_2 group at (9,1) clears; (8,2) loses its hold and drops, while (2,2) still hangs
		// from the other group.
		Game.ShootAt(9, 2, T.b_2);
		Assert.Equal(T.b_0, Game.At(9, 1).type);
		Assert.Equal(T.b_0, Game.At(8, 2).type);
		Assert.Equal(T.b_4, Game.At(2, 2).type);
		Assert.Equal(T.b_1, Game.At(6, 1).type);
		Assert.True(Game.Level.score >= 550);
	}

	[Fact]
	public void AGroupCodePicksByItsWeightsAndBPicksAMysteryBall()
	{
		Game.Start("level 2");
		// Under seed 1, the weight set for code "101" steers the pick: 3000 gives b_1 and 3001
		// gives b_3.
		Game.Level.groupsRandom["101"] = 3000;
		Assert.Equal(T.b_1, BallSpriteDefine.instance.ConvertDataCharToType("101"));
		Game.Level.groupsRandom["101"] = 3001;
		Assert.Equal(T.b_3, BallSpriteDefine.instance.ConvertDataCharToType("101"));
		for (int i = 0; i < 40; i++) {
			T b = BallSpriteDefine.instance.ConvertDataCharToType("b");
			Assert.InRange(b, T.b_b1, T.b_b4);
		}
		Assert.NotNull(Game.At(1, 3).group);
	}
}
