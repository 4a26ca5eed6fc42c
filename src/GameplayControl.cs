using Spine.Unity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The play field: builds the board from the level's bubbles, aims and fires the shots, keeps the
/// shot queue (current, next, next of next), and after each shot runs the clear, drop, board-rule
/// and win/lose cycle on its timers.
/// </summary>
public class GameplayControl : MonoBehaviour {

	public static GameplayControl instance;

	public GameObject Board;
	public GameObject ballPrefap;
	public GameObject bulletBallPrefap;
	public GameObject bulletBallChangeEffectPrefap;
	public GameObject directDotPrefap;
	/// <summary>
	/// Where shots start.
	/// </summary>
	public Transform bulletBall;
	public GameObject nextBulletBall;
	public NextBulletBall nextBulletBallscr;
	public NextBulletBall nextOfNextBulletBallScr;
	public GameObject changeBallButton;
	public SkeletonAnimation charSekeletonAnimation;
	public BulletBall currentBulletBall;

	/// <summary>
	/// Rows of 11: even rows hold 11 balls, odd rows 10 and null at index 10.
	/// </summary>
	public List<List<Ball>> listAllBalls = new List<List<Ball>>();
	public List<Ball> listEnabledBalls = new List<Ball>();
	public List<Ball> listMatchingBalls = new List<Ball>();

	public float clearAllMatchedTimer;
	public float moveBoardTimer;
	public int combo;
	public int power;
	public int puzzlePieceQuantity;
	public bool canShot = true;
	public bool endGame;
	public bool isUsingBabyBarrier;
	public bool isUsingAntiToxin;
	public bool isUsingDoomProof;
	public bool isUsingSuperScore;

	/// <summary>
	/// At powerMax the next shot is a power ball.
	/// </summary>
	public int powerMax = 2000;
	public float shotSpeed = 15f;
	public int directDotCount = 25;
	public float directDotSpacing = 0.4f;
	/// <summary>
	/// The board's top row never comes below boardTopY, and its lowest filled row is kept at
	/// lowestRowY.
	/// </summary>
	public float boardTopY = 4.4f;
	public float lowestRowY = -1.2f;

	// A shot meets a wall where its centre reaches this x, as BulletBall places it.
	public const float wallX = 2.7852f;
	public const float rowHeight = 0.45f;

	List<DirectDot> directDots = new List<DirectDot>();
	OtherUndo otherUndo = new OtherUndo();
	BulletBall flyingBall;
	bool isAiming;
	bool isShotPending;
	int dropChecks;

	void Awake() {
		instance = this;
	}

	/// <summary>
	/// Lays the level's bubbles on a board of their rows and one empty row below them, finds each
	/// ball's neighbours, then loads the first shot.
	/// </summary>
	public void CreateTable(List<LevelDataJSONBubble> bubbles) {
		int rowCount = 0;
		foreach (LevelDataJSONBubble bubble in bubbles) {
			rowCount = Mathf.Max(rowCount, bubble.y + 2);
		}
		for (int i = 0; i < rowCount; i++) {
			List<Ball> row = new List<Ball>();
			for (int j = 0; j < 11; j++) {
				if (i % 2 == 1 && j == 10) {
					row.Add(null);
					continue;
				}
				float x = i % 2 == 0 ? 0.5f * j - 2.5f : 0.25f + 0.5f * j - 2.5f;
				GameObject newBall = Instantiate(ballPrefap, Board.transform.position + new Vector3(x, -rowHeight * i, 0), Quaternion.identity);
				newBall.transform.parent = Board.transform;
				Ball newBallScr = newBall.GetComponent<Ball>();
				newBallScr.x = j;
				newBallScr.y = i;
				newBallScr.type = BallSpriteDefine.BallSpriteType.b_0;
				row.Add(newBallScr);
			}
			listAllBalls.Add(row);
		}
		foreach (LevelDataJSONBubble bubble in bubbles) {
			Ball ball = listAllBalls[bubble.y][bubble.x];
			int groupId;
			if (int.TryParse(bubble.type, out groupId) && groupId >= 100) {
				ball.group = GameManager.dataDic[GameManager.curretnLevel].levelDataJSON.groups[bubble.type];
			}
			ball.type = BallSpriteDefine.instance.ConvertDataCharToType(bubble.type);
			ball.flag = bubble.flag;
			if (bubble.crackState > 0) {
				ball.crackState = bubble.crackState;
			}
			ball.hasSnow = bubble.snow;
			ball.isSwitch = bubble.isSwitch;
			ball.isLight = bubble.light;
			if (bubble.spider) {
				ball.haveSpdr = true;
				ball.CreateSpdr();
			}
			ball.itemId = bubble.itemId;
			listEnabledBalls.Add(ball);
		}
		foreach (List<Ball> row in listAllBalls) {
			foreach (Ball ball in row) {
				if (ball != null) {
					ball.GetSatelliteBalls();
				}
			}
		}
		for (int i = 0; i < directDotCount; i++) {
			GameObject dot = Instantiate(directDotPrefap, bulletBall.position, Quaternion.identity);
			dot.SetActive(false);
			directDots.Add(dot.GetComponent<DirectDot>());
		}
		moveBoardTimer = 0.1f;
		CreateNewBulletBall();
	}

	void Update() {
		Aim();
		if (clearAllMatchedTimer > 0) {
			clearAllMatchedTimer -= Time.deltaTime;
			if (clearAllMatchedTimer <= 0) {
				ClearAllMatched();
			}
		}
		if (moveBoardTimer > 0) {
			moveBoardTimer -= Time.deltaTime;
			if (moveBoardTimer <= 0) {
				MoveBoard();
			}
		}
		// The board's own rules run once a shot has landed and its clears and drops are done.
		if (isShotPending && flyingBall == null && clearAllMatchedTimer <= 0 && dropChecks == 0) {
			isShotPending = false;
			RunBoardRules();
		}
	}

	/// <summary>
	/// Pressing above the cannon aims: the dots show the path while the press is held, and letting
	/// go fires along it, while no shot flies and the current ball is loaded.
	/// </summary>
	void Aim() {
		if (endGame || !canShot || Time.timeScale == 0 || LevelControl.instance._haveWinner || Camera.main == null) {
			isAiming = false;
			ShowDots(new List<Vector3>());
			return;
		}
		Vector3 point = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		Vector3 direction = new Vector3(point.x - bulletBall.position.x, point.y - bulletBall.position.y, 0).normalized;
		if (Input.GetMouseButtonDown(0) && point.y > bulletBall.position.y + 0.5f) {
			isAiming = true;
		}
		if (!isAiming) {
			return;
		}
		if (Input.GetMouseButton(0)) {
			ShowDots(AimPath(direction));
		} else if (Input.GetMouseButtonUp(0)) {
			isAiming = false;
			ShowDots(new List<Vector3>());
			if (direction.y > 0.1f && flyingBall == null && currentBulletBall != null && currentBulletBall.gameObject.activeSelf && LevelControl.instance.numBall > 0) {
				Shoot(direction);
			}
		}
	}

	/// <summary>
	/// Points along the shot's path, a dot's spacing apart, bouncing off the walls, up to the first
	/// ball it would touch or the top row.
	/// </summary>
	List<Vector3> AimPath(Vector3 direction) {
		List<Vector3> points = new List<Vector3>();
		Vector3 pos = bulletBall.position;
		for (int i = 0; i < directDotCount; i++) {
			pos += direction * directDotSpacing;
			if (Mathf.Abs(pos.x) > wallX) {
				pos.x = (pos.x > 0 ? 2 * wallX : -2 * wallX) - pos.x;
				direction.x = -direction.x;
			}
			if (pos.y > Board.transform.position.y || listEnabledBalls.Exists(b => Vector2.Distance(b.transform.position, pos) < 0.42f)) {
				break;
			}
			points.Add(pos);
		}
		return points;
	}

	void ShowDots(List<Vector3> points) {
		for (int i = 0; i < directDots.Count; i++) {
			if (i < points.Count) {
				directDots[i].transform.position = points[i];
				if (!directDots[i].gameObject.activeSelf) {
					directDots[i].gameObject.SetActive(true);
					directDots[i].StartAnimation(i * 0.05f);
				}
			} else if (directDots[i].gameObject.activeSelf) {
				directDots[i].gameObject.SetActive(false);
			}
		}
	}

	void Shoot(Vector3 direction) {
		SaveUndo();
		BulletBall shot = currentBulletBall;
		if (power >= powerMax) {
			power = 0;
			shot.type = BallSpriteDefine.BallSpriteType.b_power;
		}
		// Where the path meets the wall it flies toward; BulletBall puts the ball there on its first
		// wall hit.
		shot.wallGoalY = bulletBall.position.y + ((direction.x > 0 ? wallX : -wallX) - bulletBall.position.x) * direction.y / direction.x;
		shot.rig2D.velocity = direction * shotSpeed;
		flyingBall = shot;
		isShotPending = true;
		LevelControl.instance.numBall -= 1;
		if (LevelControl.instance.numBall > 0) {
			CreateNewBulletBall();
		}
	}

	/// <summary>
	/// Loads a new current ball: the next ball flies into it and the next of next into the next.
	/// </summary>
	public void CreateNewBulletBall() {
		currentBulletBall = Instantiate(bulletBallPrefap, bulletBall.position, Quaternion.identity).GetComponent<BulletBall>();
		MoveBall(nextBulletBall, currentBulletBall.gameObject);
		MoveBall(nextOfNextBulletBallScr.gameObject, nextBulletBall);
	}

	/// <summary>
	/// Swaps the current and next balls. The next ball's flight starts first so that it also ends
	/// first: the current ball's colour, landing after it, is the one the next slot keeps.
	/// </summary>
	public void ChangeBallClick() {
		if (endGame || currentBulletBall == null || !currentBulletBall.gameObject.activeSelf || !nextBulletBall.activeSelf) {
			return;
		}
		MoveBall(nextBulletBall, currentBulletBall.gameObject);
		MoveBall(currentBulletBall.gameObject, nextBulletBall);
	}

	void MoveBall(GameObject from, GameObject to) {
		BulletBallChangeEffect effect = Instantiate(bulletBallChangeEffectPrefap, from.transform.position, Quaternion.identity).GetComponent<BulletBallChangeEffect>();
		effect.startObj = from;
		effect.endObj = to;
		effect.Move();
	}

	public bool CheckHaveColorInBoard(BallSpriteDefine.BallSpriteType type) {
		return listEnabledBalls.Exists(b => b.type == type);
	}

	/// <summary>
	/// Three or more matching balls clear and raise the combo; fewer are let go. Then the board is
	/// checked for hanging balls, and for the end of the shots.
	/// </summary>
	void ClearAllMatched() {
		if (listMatchingBalls.Count >= 3) {
			combo++;
			foreach (Ball ball in listMatchingBalls) {
				ball.Clear(0, true);
			}
		}
		listMatchingBalls.Clear();
		RunCheckDropBall(0.1f);
		if (LevelControl.instance.numBall <= 0) {
			StartCheckWinLose();
		}
	}

	public void RunCheckDropBall(float delay) {
		StartCoroutine(CheckDropBall(delay));
	}

	/// <summary>
	/// Every filled ball that no chain of balls joins to the top row drops.
	/// </summary>
	IEnumerator CheckDropBall(float delay) {
		dropChecks++;
		yield return new WaitForSeconds(delay);
		foreach (List<Ball> row in listAllBalls) {
			foreach (Ball ball in row) {
				if (ball != null) {
					ball.isNoDrop = false;
				}
			}
		}
		foreach (Ball ball in listAllBalls[0]) {
			if (ball.type != BallSpriteDefine.BallSpriteType.b_0 && !ball.isNoDrop) {
				ball.AddToNoDropList();
			}
		}
		foreach (Ball ball in listEnabledBalls.ToArray()) {
			if (!ball.isNoDrop && ball.type != BallSpriteDefine.BallSpriteType.b_0) {
				ball.Drop(0);
			}
		}
		dropChecks--;
	}

	public void StartCheckWinLose() {
		StartCoroutine(CheckWinLose());
	}

	/// <summary>
	/// Waits for the babies this shot freed to reach the counter; a level not won by then with no
	/// shot left is lost.
	/// </summary>
	IEnumerator CheckWinLose() {
		yield return new WaitForSeconds(2f);
		if (LevelControl.instance.numBall <= 0 && !LevelControl.instance.isSetWin) {
			LevelControl.instance.lostType = LevelControl.LoseType.LT_NO_MORE_BUBBLE;
			LevelControl.instance.Lose();
		}
	}

	public int GetMaxY() {
		int maxY = 0;
		foreach (Ball ball in listEnabledBalls) {
			maxY = Mathf.Max(maxY, ball.y);
		}
		return maxY;
	}

	void MoveBoard() {
		float y = Mathf.Max(boardTopY, lowestRowY + rowHeight * GetMaxY());
		StartCoroutine(MoveBoardCoroutine(new Vector3(Board.transform.position.x, y, 0)));
	}

	IEnumerator MoveBoardCoroutine(Vector3 endPos) {
		Vector3 startPos = Board.transform.position;
		float t = 0;
		while (t < 1) {
			t += Time.deltaTime * 4;
			Board.transform.position = Vector3.Lerp(startPos, endPos, t);
			yield return null;
		}
	}

	/// <summary>
	/// The magnifier shows where the coming shot's colour is: each such ball twinkles for two seconds.
	/// </summary>
	public void MagnifyingGlassEffect() {
		foreach (Ball ball in listEnabledBalls) {
			if (currentBulletBall != null && ball.type == currentBulletBall.type) {
				GameObject twinkling = Instantiate(ball.twinklingEffectPrefap, ball.transform.position, Quaternion.identity);
				twinkling.transform.parent = ball.transform;
				Destroy(twinkling, 2f);
			}
		}
	}

	/// <summary>
	/// Frees what the anchor's chain holds, the rows its links lock (for a b_21 anchor, its own row
	/// and those above it), takes the chain away, and clears the anchor.
	/// </summary>
	public void ClearChainLock(Ball anchor) {
		foreach (Ball chained in anchor.chainList) {
			for (int i = anchor.type == BallSpriteDefine.BallSpriteType.b_21 ? 0 : chained.y; i <= chained.y; i++) {
				foreach (Ball ball in listAllBalls[i]) {
					if (ball != null) {
						ball.isLockByChain = false;
					}
				}
			}
			GameObject chain = anchor.type == BallSpriteDefine.BallSpriteType.b_21 ? chained.chain21Sprite
				: anchor.type == BallSpriteDefine.BallSpriteType.b_22 ? chained.chain22Sprite : chained.chain23Sprite;
			if (chain != null) {
				Destroy(chain);
			}
			chained.c_collider.enabled = chained.type != BallSpriteDefine.BallSpriteType.b_0;
		}
		anchor.chainList.Clear();
		anchor.Clear(0, true);
	}

	/// <summary>
	/// After each shot: mud counts down and spreads at zero, spiders move on to a filled neighbour
	/// (lower rows first), flip-flop balls change colour, and each clown sends a ball to an empty
	/// slot beside it.
	/// </summary>
	void RunBoardRules() {
		foreach (Ball ball in listEnabledBalls.ToArray()) {
			if (ball.type == BallSpriteDefine.BallSpriteType.b_12 && ball.mudValue > 0) {
				ball.mudValue -= 1;
			}
		}
		foreach (Ball ball in listEnabledBalls.ToArray()) {
			if (ball.haveSpdr && ball.spdr != null && !ball.isMovingSpdr) {
				Ball next = ball.satelliteBalls.Find(b => b.type != BallSpriteDefine.BallSpriteType.b_0 && !b.haveSpdr && !b.isCleaning && !b.waitingDrop);
				if (next != null) {
					ball.MoveSpdr(next);
				}
			}
		}
		foreach (Ball ball in listEnabledBalls.ToArray()) {
			if (ball.isFlipFlop) {
				ball.FlipFlopChangeColor();
			}
		}
		foreach (Ball ball in listEnabledBalls.ToArray()) {
			if (ball.type == BallSpriteDefine.BallSpriteType.b_19) {
				Ball empty = ball.satelliteBalls.Find(b => b.type == BallSpriteDefine.BallSpriteType.b_0 && !b.isLockByChain && !b.isCleaning);
				if (empty != null) {
					ClownNewBallEffect clown = Instantiate(ball.cannonEffectPrefap, ball.transform.position, Quaternion.identity).GetComponent<ClownNewBallEffect>();
					clown.targetBall = empty;
				}
			}
		}
	}

	/// <summary>
	/// Before each shot: every ball's state, the queue, the score, the puzzle pieces and the board's
	/// position.
	/// </summary>
	void SaveUndo() {
		foreach (List<Ball> row in listAllBalls) {
			foreach (Ball ball in row) {
				if (ball != null) {
					ball.AddToUndo();
				}
			}
		}
		otherUndo.hasUndo = true;
		otherUndo.currentBulletBallType = currentBulletBall.type;
		otherUndo.nextBulletBallType = nextBulletBallscr.type;
		otherUndo.nextOfNextBulletBallType = nextOfNextBulletBallScr.type;
		otherUndo.puzzlePieceReward = puzzlePieceQuantity;
		otherUndo.score = LevelControl.instance.score;
		otherUndo.boardPos = Board.transform.position;
	}

	/// <summary>
	/// Takes the last shot back, once it has settled and while the level is still on.
	/// </summary>
	public void Undo() {
		if (!otherUndo.hasUndo || isShotPending || LevelControl.instance._haveWinner || currentBulletBall == null || !currentBulletBall.gameObject.activeSelf) {
			return;
		}
		otherUndo.hasUndo = false;
		foreach (List<Ball> row in listAllBalls) {
			foreach (Ball ball in row) {
				if (ball != null) {
					ball.Undo();
				}
			}
		}
		currentBulletBall.type = otherUndo.currentBulletBallType;
		nextBulletBallscr.type = otherUndo.nextBulletBallType;
		nextOfNextBulletBallScr.type = otherUndo.nextOfNextBulletBallType;
		puzzlePieceQuantity = otherUndo.puzzlePieceReward;
		LevelControl.instance.score = otherUndo.score;
		Board.transform.position = otherUndo.boardPos;
		LevelControl.instance.numBall += 1;
	}
}
