/*
 * Records queued bullet types, puzzle-piece reward, score and board position for one undo step.
 */
using UnityEngine;
using static BallSpriteDefine;

public class OtherUndo
{
    public bool hasUndo = false;
    public BallSpriteType currentBulletBallType;
    public BallSpriteType nextBulletBallType;
    public BallSpriteType nextOfNextBulletBallType;
    public int puzzlePieceReward;
    public int score;
    public Vector3 boardPos;
}
