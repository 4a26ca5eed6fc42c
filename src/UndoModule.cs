/// <summary>
/// Per-ball state captured so a board cell can be restored when a move is undone.
/// </summary>
public class UndoModule
{
    public BallSpriteDefine.BallSpriteType type;
    public string flag;
    public int mud;
    public int puzzlePieceQuantity;
    public bool haveSpdr;
    public bool isLockByChain;
    public bool chain21;
    public bool chain22;
    public bool chain23;
    public bool isSwitch;
    public bool isLight;

    public bool hasSnow;
    public int crackState;
    /// <summary>
    /// Set when this shot's clear of the ball took or gave the shots of its poison or plus flag.
    /// </summary>
    public bool flagCounted;
}
