/*
 * Check how each special bubble reacts when a shot lands beside it on level 1. Each test places a
 * bubble with Game.Put, fires with Game.ShootAt at a column and row, and reads the resulting types
 * with Game.At, where b_0 marks an emptied cell. Many tests also check a cell that must survive,
 * such as a ring's outer edge or a ball of another colour, so an effect's reach is pinned on both
 * sides. The one test that edits GameManager.dataDic restores it in a finally block.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using T = BallSpriteDefine.BallSpriteType;

// Level 1's board: rows 0 and 1 of colour 2 around a colour-1 cluster, two babies in row 2,
// rows 2 (but for the babies) and 3 empty. Each test puts a special bubble in row 2 and lands a
// shot below it in row 3.
public class SpecialTests
{
	[Fact]
	public void ABombBesideTheLandingShotClearsTwoRingsAroundIt()
	{
		Game.Start("level 1");
		Game.Put(2, 2, T.b_n);
		// The bomb at (2,2) reaches two rows: (1,1) and (2,0) are cleared, while (0,0) beyond
		// stays colour 2.
		Game.ShootAt(2, 3, T.b_3);
		Assert.Equal(T.b_0, Game.At(2, 2).type);
		Assert.Equal(T.b_0, Game.At(1, 1).type);
		Assert.Equal(T.b_0, Game.At(2, 0).type);
		Assert.Equal(T.b_2, Game.At(0, 0).type);
	}

	[Fact]
	public void LightningClearsItsRowAndFreesTheBabiesInIt()
	{
		Game.Start("level 1");
		// Two babies in row 2 are freed, so targetValue reaches 2; a targetNeed of 3 keeps them
		// from finishing the level.
		Game.Level.targetNeed = 3;
		Game.Put(2, 2, T.b_p);
		Game.Put(9, 2, T.b_4);
		Game.ShootAt(2, 3, T.b_3);
		Assert.Equal(T.b_0, Game.At(9, 2).type);
		Assert.Equal(T.b_0, Game.At(5, 2).type);
		// Row 1 is untouched, as lightning reaches only its own row.
		Assert.Equal(T.b_2, Game.At(2, 1).type);
		Assert.Equal(2, Game.Level.targetValue);
	}

	[Fact]
	public void PowerUpSlotsTurnTheShotIntoTheirItemsWhichBlastTheirNeighbours()
	{
		Game.Start("level 1");
		Game.Do("slot 1");
		Assert.Equal(T.b_i_bomb, Game.Field.currentBulletBall.type);
		// Slot 1 holds the bomb and its only one, so its counter drops to 0 when picked.
		Assert.Equal("0", Game.Level.ingamePowerUpList[0].tQuantity.text);
		Game.Do("slot 2");
		Assert.Equal(T.b_i_rainbow, Game.Field.currentBulletBall.type);
		Game.Do("slot 1");
		// Picking the emptied bomb slot again does not replace the rainbow.
		Assert.Equal(T.b_i_rainbow, Game.Field.currentBulletBall.type);
		GameManager.LoadSavedData();
		Assert.Equal(0, GameManager.dataSave.itemInInventoryList.Find(x => x.type == ItemsDefine.ItemType.I_BOMB).quantity);
		Game.ShootAt(2, 2, T.b_i_bomb);
		Assert.Equal(T.b_0, Game.At(2, 2).type);
		Assert.Equal(T.b_0, Game.At(1, 1).type);
		// The item bomb reaches one ring: (1,1) goes but (2,0), two rows up, stays, unlike the
		// bomb bubble.
		Assert.Equal(T.b_2, Game.At(2, 0).type);
		Game.ShootAt(9, 2, T.b_i_firebomb);
		Assert.Equal(T.b_0, Game.At(8, 1).type);
		Assert.Equal(T.b_0, Game.At(9, 0).type);
		Game.ShootAt(0, 2, T.b_i_rainbow);
		Assert.Equal(T.b_0, Game.At(0, 1).type);
		Game.ShootAt(3, 2, T.b_i_earth_quake);
		Assert.Equal(T.b_0, Game.At(3, 2).type);
	}

	[Fact]
	public void ColourChangeAndSameColourTurnOrClearByTheShotsColour()
	{
		Game.Start("level 1");
		Game.Put(2, 2, T.b_l);
		Game.ShootAt(2, 3, T.b_3);
		// The colour change takes the shot's colour 3 and turns its neighbour (1,1) to 3 as well.
		Assert.Equal(T.b_3, Game.At(2, 2).type);
		Assert.Equal(T.b_3, Game.At(1, 1).type);
		Game.Put(8, 2, T.b_e);
		Game.ShootAt(8, 3, T.b_2);
		// Same-colour with a colour-2 shot clears every colour-2 ball except those whose flag is
		// "1".
		Assert.DoesNotContain(Game.Field.listEnabledBalls, b => b.type == T.b_2 && b.flag != "1");
	}

	[Fact]
	public void TheMagnifierTwinklesTheComingColour()
	{
		Game.Start("level 1");
		Game.Put(2, 2, T.b_13);
		// Forcing the next shot to colour 2 makes the magnifier mark colour-2 balls, such as
		// (0,0), with a twinkling sprite.
		Game.Field.nextBulletBallscr.type = T.b_2;
		Game.ShootAt(2, 3, T.b_3, 1f);
		Assert.Equal(T.b_0, Game.At(2, 2).type);
		Assert.Contains(Game.At(0, 0).GetComponentsInChildren<SpriteRenderer>(), r => r.sprite != null && r.sprite.name == "twinkling");
	}

	[Fact]
	public void DoomLosesUnlessDoomProofIsOn()
	{
		Game.Start("level 1");
		Game.Put(8, 2, T.b_18);
		// Doom proof lets the doom ball be hit with no loss; with it off, the next hit ends in
		// LT_DOOM and the out-of-balls popup shows that icon.
		Game.Field.isUsingDoomProof = true;
		Game.ShootAt(8, 3, T.b_3);
		Assert.False(Game.Level._haveWinner);
		Game.Field.isUsingDoomProof = false;
		Game.ShootAt(7, 3, T.b_4);
		Assert.Equal(LevelControl.LoseType.LT_DOOM, Game.Level.lostType);
		Assert.True(Game.Level.outOffBall.activeSelf);
		Assert.Equal("LT_DOOM", Game.Level.outOffBall.GetComponent<OutOfBallControl>().loseIcon.sprite.name);
	}

	[Fact]
	public void AGiftAddsItsItemToThePowerUpSlot()
	{
		Game.Start("level 1");
		Game.Put(2, 2, T.b_20).itemId = 1;
		Game.ShootAt(2, 3, T.b_3);
		Assert.Equal(T.b_0, Game.At(2, 2).type);
		// Gift itemId 1 feeds slot 0, raising its count from 1 to 2 and updating its label.
		Assert.Equal(2, Game.Level.ingamePowerUpList[0].qualtity);
		Assert.Equal("2", Game.Level.ingamePowerUpList[0].tQuantity.text);
	}

	[Fact]
	public void AGiftWhoseItemHasNoSlotIsJustCleared()
	{
		Game.Start("level 1");
		int[] shipped = GameManager.dataDic[1].inGamePowerUps;
		// Only item 2 gets a slot, so the gift's item 1 has nowhere to go; the restart applies the
		// change and finally restores the list for other tests.
		GameManager.dataDic[1].inGamePowerUps = new[] { 2 };
		try {
			Game.Start("level 1");
			Game.Put(2, 2, T.b_20).itemId = 1;
			Game.ShootAt(2, 3, T.b_3);
			Assert.Equal(T.b_0, Game.At(2, 2).type);
			Game.ShootAt(8, 3, T.b_4);
			// Each shot takes one ball, so two shots leave 13 with nothing added back.
			Assert.Equal(13, Game.Level.numBall);
		} finally {
			GameManager.dataDic[1].inGamePowerUps = shipped;
		}
	}

	[Fact]
	public void AFireworkClearsTheThreeNearestPlainBalls()
	{
		Game.Start("level 1");
		Game.Put(2, 2, T.b_28);
		Game.ShootAt(2, 3, T.b_3);
		Assert.Equal(T.b_0, Game.At(2, 2).type);
		Assert.Equal(T.b_0, Game.At(1, 1).type);
		Assert.Equal(T.b_0, Game.At(2, 1).type);
		// (1,1) and (2,1) always go, and exactly one of (0,1) and (3,1), whichever the firework
		// picks.
		Assert.Equal(1, new[] { Game.At(0, 1), Game.At(3, 1) }.Count(b => b.type == T.b_0));
	}

	[Fact]
	public void AnEggCracksOnTheFirstShotAndClearsOnTheSecond()
	{
		Game.Start("level 1");
		Ball egg = Game.Put(2, 2, T.b_31);
		// With crackState 2 the first hit lowers it to 1 and keeps the egg; the second clears it.
		egg.crackState = 2;
		Game.ShootAt(2, 3, T.b_3);
		Assert.Equal(1, egg.crackState);
		Assert.Equal(T.b_31, egg.type);
		Game.ShootAt(1, 3, T.b_4);
		Assert.Equal(T.b_0, egg.type);
	}

	[Fact]
	public void IceThawsIntoTheColourClearedBesideIt()
	{
		Game.Start("level 1");
		Game.Put(1, 2, T.b_15);
		Game.Put(2, 2, T.b_3);
		Game.Put(3, 2, T.b_3);
		Game.ShootAt(3, 3, T.b_3);
		// Clearing three colour-3 balls beside the ice thaws it to colour 3 instead of clearing
		// it.
		Assert.Equal(T.b_3, Game.At(1, 2).type);
		Game.Put(8, 2, T.b_d1);
		Game.ShootAt(8, 3, T.b_4);
		// Cracked ice breaks on the next shot beside it and takes the landed ball with it.
		Assert.Equal(T.b_0, Game.At(8, 2).type);
		Assert.Equal(T.b_0, Game.At(8, 3).type);
	}

	[Fact]
	public void IceCracksOnTheFirstShotBesideItAndBreaksOnTheNext()
	{
		Game.Start("level 1");
		Ball ice = Game.Put(8, 2, T.b_d);
		Game.ShootAt(8, 3, T.b_4);
		// Plain ice only cracks to b_d1 on the first shot.
		Assert.Equal(T.b_d1, ice.type);
		Game.ShootAt(7, 3, T.b_3);
		Assert.Equal(T.b_0, ice.type);
	}

	[Fact]
	public void AnEndlessBallTakesTheShotAndEmptiesItsSlot()
	{
		Game.Start("level 1");
		Game.Put(2, 2, T.b_a);
		Game.ShootAt(2, 3, T.b_3);
		Assert.Equal(T.b_0, Game.At(2, 2).type);
		// A single Bullet remains, so the endless ball took the shot; the next shot still counts,
		// leaving 13.
		Assert.Single(GameObject.FindGameObjectsWithTag("Bullet"));
		Game.ShootAt(0, 2, T.b_3);
		Assert.Equal(13, Game.Level.numBall);
	}

	[Fact]
	public void AFanTakesTheShot()
	{
		Game.Start("level 1");
		Game.Put(2, 2, T.b_k);
		int before = Game.Field.listEnabledBalls.Count;
		Game.ShootAt(2, 3, T.b_3);
		// The fan takes the shot, so no ball joins the board, yet one ball is spent.
		Assert.Equal(before, Game.Field.listEnabledBalls.Count);
		Assert.Equal(14, Game.Level.numBall);
	}

	[Fact]
	public void SnowKeepsABallOutOfMatchesUntilAShotLandsBesideIt()
	{
		Game.Start("level 1");
		Ball snowy = Game.Put(2, 2, T.b_3);
		snowy.hasSnow = true;
		Game.Put(3, 2, T.b_3);
		Game.ShootAt(2, 3, T.b_3);
		// Snow keeps the ball out of the match, so it stays colour 3, and the shot beside it melts
		// the snow.
		Assert.Equal(T.b_3, snowy.type);
		Assert.False(snowy.hasSnow);
	}

	[Fact]
	public void AShotBesideASwitchPutsOutTheLightsOfItsColour()
	{
		Game.Start("level 1");
		Ball light = Game.Put(9, 2, T.b_3);
		light.isLight = true;
		Ball other = Game.Put(0, 2, T.b_4);
		other.isLight = true;
		Ball lever = Game.Put(2, 2, T.b_3);
		lever.isSwitch = true;
		Game.ShootAt(2, 3, T.b_4);
		// The switch turns off after use and only the colour-3 light goes out; the colour-4 light
		// stays on.
		Assert.False(lever.isSwitch);
		Assert.False(light.isLight);
		Assert.True(other.isLight);
	}

	[Fact]
	public void AFullPowerBarMakesAPowerBallThatClearsAroundItsLanding()
	{
		Game.Start("level 1");
		Game.Field.power = Game.Field.powerMax;
		Game.ShootAt(2, 2, T.b_3);
		// A full bar is spent by this shot, which still costs a single ball.
		Assert.True(Game.Field.power < Game.Field.powerMax);
		// It flies on through the balls it hits, clearing each, up to the top.
		Assert.Equal(T.b_0, Game.At(2, 1).type);
		Assert.Equal(T.b_0, Game.At(2, 0).type);
		Assert.Equal(14, Game.Level.numBall);
		Game.ShootAt(0, 2, T.b_3);
		Assert.Equal(13, Game.Level.numBall);
	}
}
