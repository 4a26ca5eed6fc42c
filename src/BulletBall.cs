/*
 * Drives one shot ball from launch until it joins the board or is discarded. Awake caches
 * components and hides the object; setting type swaps its sprite and attached effect.
 * OnTriggerEnter2D dispatches on the tag it touches. Walls reflect it, a dragon ball retypes the
 * next bullet, a board ball starts the CollisionBall coroutine, and a Board contact snaps it into
 * row 0. CollisionBall may append a row to the grid, then picks the nearest empty slot and glides
 * there. It writes its type into that slot and calls ActiveSpecialBall so neighbours react, then
 * runs the match check or the win/lose check. Grid, timers and combo live on the GameplayControl
 * and LevelControl singletons.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BulletBall : MonoBehaviour {
    /// <summary>
    /// Set only once a bullet with no charges touches a Ball, and never cleared in this class.
    /// After that, further Ball contacts start no new coroutine.
    /// </summary>
    bool isFirstCollisionWithBall;
    public Vector3 lastDirectDotPoint;
    /// <summary>
    /// Remaining pass-through charges. Init sets 10 for b_power, CollisionBall spends one per ball
    /// hit, and a b_j hit drops it to 0. While it is above 0 the bullet is not stopped on contact.
    /// </summary>
    public int power;
    /// <summary>
    /// Guards the position snap in OnTriggerEnter2D so it happens only on the first Wall contact.
    /// </summary>
    bool isFirstCollisionWithWall;
    /// <summary>
    /// Target y for that first wall snap; it is not assigned in this class.
    /// </summary>
    public float wallGoalY;
    public bool isCurrent;
    public Rigidbody2D rig2D;
    public CircleCollider2D coli2D;
    public GameObject fanBallEffect;
    public GameObject powerBallEffect;
    public GameObject bombPrefap;
    public GameObject electricPrefaps;
    public GameObject iceClearEffectPrefap;
    public GameObject giftEffectPrefap;
    public GameObject rainbowEffectPrefap;
    public GameObject fireworkPrefap;
    public GameObject doomEffectPrefap;
    public GameObject firebombEffectPrefap;
    [SerializeField]
    BallSpriteDefine.BallSpriteType _type;
    public BallSpriteDefine.BallSpriteType type {
        get {
            return _type;
        }
        set {
            _type = value;
            Init();
        }
    }
    /// <summary>
    /// Editor hook. The Count guard skips Init until the sprite dictionary has entries, because
    /// Init looks the sprite up there by type.
    /// </summary>
    void OnValidate() {
        if (BallSpriteDefine.ballSpriteDic != null && BallSpriteDefine.ballSpriteDic.Count > 0) {
            Init();
        }
    }
    SpriteRenderer render;
    GameObject typeEffect;
    // Use this for initialization
    void Awake() {
        render = GetComponent<SpriteRenderer>();
        rig2D = GetComponent<Rigidbody2D>();
        // Extrapolate renders the body ahead along its velocity between physics steps, which suits
        // a fast-moving shot.
        rig2D.interpolation = RigidbodyInterpolation2D.Extrapolate;
        coli2D = GetComponent<CircleCollider2D>();
        gameObject.SetActive(false);
    }
    void Start() {

    }
    /// <summary>
    /// Runs whenever type is set, and from OnValidate. A power ball gets 10 charges, and power and
    /// firebomb balls get an effect attached as a child, in place of the one an earlier type had.
    /// </summary>
    void Init() {
        // Init can run from OnValidate or from the type setter before Awake has cached the
        // renderer, so it is fetched here when missing.
        if (render == null) {
            render = GetComponent<SpriteRenderer>();
        }
        // Removing the previous child effect first stops effects from piling up when type is set
        // more than once.
        if (typeEffect != null) {
            Destroy(typeEffect);
        }
        if (type == BallSpriteDefine.BallSpriteType.b_power) {
            power = 10;
            typeEffect = Instantiate(powerBallEffect, transform.position, Quaternion.identity);
            typeEffect.transform.parent = transform;
        }
        if(type == BallSpriteDefine.BallSpriteType.b_i_firebomb) {
            typeEffect = Instantiate(firebombEffectPrefap, transform.position, Quaternion.identity);
            typeEffect.transform.parent = transform;
        }
        // This runs for every type, so every type must have an entry in ballSpriteDic.
        render.sprite = BallSpriteDefine.ballSpriteDic[type];
    }
    void OnCollisionEnter2D(Collision2D col) {
        
        if (col.gameObject.tag == "Wall") {
            return;
        }
    }

    /// <summary>
    /// Reacts only to trigger contacts and branches on the other object's tag; tags not listed here
    /// are ignored.
    /// </summary>
    void OnTriggerEnter2D(Collider2D col) {
        if (col.gameObject.tag == "Wall") {
            // Example: bullet at x 1.3 hits the right wall, so it jumps to (wallX, wallGoalY, 0);
            // at x -1.3 it goes to (-wallX, wallGoalY, 0). Later wall contacts skip the jump.
            if (!isFirstCollisionWithWall) {
                if (transform.position.x > 0) {
                    transform.position = new Vector3(GameplayControl.wallX, wallGoalY, 0);
                } else {
                    transform.position = new Vector3(-GameplayControl.wallX, wallGoalY, 0);
                }
                isFirstCollisionWithWall = true;
            }
            // Every wall contact mirrors only the horizontal speed: (3, 5) becomes (-3, 5).
            rig2D.velocity = new Vector2(-rig2D.velocity.x, rig2D.velocity.y);
        } else if(col.gameObject.tag == "DragonBall") {
            // The bullet in flight is untouched and keeps going. The dragon's type goes through
            // the setter, so the next bullet's sprite and effect change too. The dragon ball is
            // removed only when a next bullet exists.
            if (GameplayControl.instance.nextBulletBall != null){
                GameplayControl.instance.nextBulletBallscr.type = col.gameObject.GetComponentInParent<EndlessDragon>().type;
                Destroy(col.gameObject);
            }
        } else if (col.gameObject.tag == "Ball") {
            
            // The ball can touch several board balls while it is stopping. This flag makes only
            // the first contact start the snap coroutine; a power ball with charges left flies on
            // through the balls it hits.
            if (!isFirstCollisionWithBall){
                // Zeroing velocity stops physics from moving the ball while the coroutine slides
                // it into its slot. With charges left the velocity is kept, and the coroutine runs
                // for each ball touched.
                if (power == 0) {
                    isFirstCollisionWithBall = true;
                    rig2D.velocity = Vector2.zero;
                }
                StartCoroutine(CollisionBall(col));
            }
        } else if (col.gameObject.tag == "Board") {
            
            // In this mission a Board contact does nothing at all, and the bullet is not destroyed
            // here.
            if (LevelControl.instance.missionId == 3) {
                return;
            }
            GameplayControl.instance.moveBoardTimer = 0.3f;
            GameplayControl.instance.clearAllMatchedTimer = 0.3f; 
            
            // Searches row 0 for the closest b_0 slot; only slots closer than 100 units can win.
            // Example: slots at distances 0.3 and 0.2 that are both b_0 give the 0.2 one.
            Ball nearlestEmptyBall = null;
            float distanceMin = 100;
            for (int j = 0; j < 11; j++) {//columns
                // Row 0 is read for all 11 columns without a null check, so it must be a full row.
                // In rows built by CollisionBall, a row created at an even index has 11 balls and
                // one at an odd index has null in column 10.
                Ball nextBall = GameplayControl.instance.listAllBalls[0][j];
                float distance = Vector2.Distance(nextBall.transform.position, transform.position);
                if (distance < distanceMin && nextBall.type == BallSpriteDefine.BallSpriteType.b_0) {
                    distanceMin = distance;
                    nearlestEmptyBall = nextBall;
                }
            }
            // A power ball that reaches the board is never placed. It clears the neighbours of the
            // empty slot it would have taken, then destroys itself. Without an empty slot it falls
            // through to the destroy at the end.
            if (type == BallSpriteDefine.BallSpriteType.b_power && nearlestEmptyBall != null) {
                SoundManager.instance.PlaySound(SoundManager.AudioClipType.AC_POWER_SHOT);
                GameplayControl.instance.clearAllMatchedTimer = 0.3f;
                GameObject bombEffect = Instantiate(bombPrefap, transform.position, Quaternion.identity);
                Destroy(bombEffect, 1);
                foreach (Ball satellite in nearlestEmptyBall.satelliteBalls) {
                    // Types b_i, b_g, b_h and the inclusive enum range b_13 to b_16 survive the
                    // blast; the same filter appears in CollisionBall and ActiveSpecialBall.
                    if (satellite.type != BallSpriteDefine.BallSpriteType.b_i 
                        && satellite.type != BallSpriteDefine.BallSpriteType.b_g
                        && satellite.type != BallSpriteDefine.BallSpriteType.b_h) {
                        if (satellite.type  < BallSpriteDefine.BallSpriteType.b_13
                        || satellite.type  > BallSpriteDefine.BallSpriteType.b_16) {
                            satellite.Clear();
                        }
                    }
                }
                GameplayControl.instance.moveBoardTimer = 0.3f;
                Debug.Log("Destro if is power hit on board");
                Destroy(gameObject);
                return;
            }
            if (nearlestEmptyBall != null) {
                // The Contains check keeps the enabled list free of duplicates if this slot was
                // already registered.
                if (!GameplayControl.instance.listEnabledBalls.Contains(nearlestEmptyBall)) {
                    GameplayControl.instance.listEnabledBalls.Add(nearlestEmptyBall);
                }
                nearlestEmptyBall.type = type;
                // hitBall is null here because no board ball was struck.
                bool needCheckMatch = ActiveSpecialBall(null, nearlestEmptyBall);
                //Check match
                if (needCheckMatch) {
                    nearlestEmptyBall.CheckMatch();
                } else if (LevelControl.instance.numBall <= 0) {
                    GameplayControl.instance.StartCheckWinLose();
                }

            }
            // nearlestEmptyBall is null when row 0 had no empty slot.
            if (LevelControl.instance._haveWinner && nearlestEmptyBall != null) {
                // Once a winner is set, the ball just placed is dropped 0.1 s later instead of
                // staying on the board.
                nearlestEmptyBall.Drop(0.1f);
            }
            Debug.Log("Destro if hit on board");
            Destroy(gameObject);
        }
    }
    /// <summary>
    /// Runs over several frames. It may grow the grid, handles special hits (b_a, charges, fan),
    /// chooses the nearest empty slot, slides there, then applies the bullet's type and effects.
    /// Each path except the charge path destroys the bullet at its end.
    /// </summary>
    IEnumerator CollisionBall(Collider2D col) {
        // Combo counts down by one per contact but never below -1: 0 becomes -1, and -1 stays.
        if (GameplayControl.instance.combo > -1) {
            GameplayControl.instance.combo--;
        }
        SoundManager.instance.PlaySound(SoundManager.AudioClipType.AC_TOUCH_BALL);
        GameObject collisionBall = col.gameObject;
        Ball collisionBallScr = collisionBall.GetComponent<Ball>();
        // this is new row
        #region make new row of Board
        if (collisionBallScr.y >= GameplayControl.instance.listAllBalls.Count - 2) {
            // Column 0 is filled in both row layouts, so it gives the last row's y index and
            // height.
            Ball lastBall = GameplayControl.instance.listAllBalls[GameplayControl.instance.listAllBalls.Count - 1][0];
            List<Ball> newRow = new List<Ball>();
            for (int i = 0; i < 11; i++) {
                // The row count before adding decides the layout. At an even count, 11 slots sit
                // at x = 0.5i - 2.5, from -2.5 to 2.5. At an odd count, 10 slots are shifted by
                // 0.25, from -2.25 to 2.25, and column 10 holds null to keep the row 11 wide.
                if (GameplayControl.instance.listAllBalls.Count % 2 == 0) {
                    GameObject ballPrefap = GameplayControl.instance.ballPrefap;
                    float x = 0.5f * i - 2.5f;
                    // Each new row sits rowHeight below the current last row.
                    GameObject newBall = Instantiate(ballPrefap, new Vector3(x, lastBall.transform.position.y - GameplayControl.rowHeight, 0), Quaternion.identity);
                    newBall.transform.parent = GameplayControl.instance.Board.transform;
                    Ball newBallScr = newBall.GetComponent<Ball>();
                    newRow.Add(newBallScr);
                    newBallScr.x = i;
                    newBallScr.y = lastBall.y + 1;
                    newBallScr.type = BallSpriteDefine.BallSpriteType.b_0;
                } else {
                    if (i < 10) {
                        GameObject ballPrefap = GameplayControl.instance.ballPrefap;
                        float x = 0.25f + 0.5f * i - 2.5f;
                        GameObject newBall = Instantiate(ballPrefap, new Vector3(x, lastBall.transform.position.y - GameplayControl.rowHeight, 0), Quaternion.identity);
                        newBall.transform.parent = GameplayControl.instance.Board.transform;
                        Ball newBallScr = newBall.GetComponent<Ball>();
                        newRow.Add(newBallScr);
                        newBallScr.x = i;
                        newBallScr.y = lastBall.y + 1;
                        newBallScr.type = BallSpriteDefine.BallSpriteType.b_0;
                    } else {
                        newRow.Add(null);
                    }
                }
            }
            GameplayControl.instance.listAllBalls.Add(newRow);
            Debug.Log(" List all ball : " + GameplayControl.instance.listAllBalls.Count);
            // Only the old last row and the new row need fresh neighbour lists, since the new row
            // changes only the neighbours of the row above it.
            for (int i = GameplayControl.instance.listAllBalls.Count - 2; i < GameplayControl.instance.listAllBalls.Count; i++) {
                for (int j = 0; j < 11; j++) {
                    Ball ballTest = GameplayControl.instance.listAllBalls[i][j];
                    if (ballTest != null) {
                        ballTest.GetSatelliteBalls();
                    }
                }
            }
        }
        #endregion make new row of Board
        // Hitting a b_a ball empties that slot and ends the shot without placing the bullet.
        if (collisionBallScr.type == BallSpriteDefine.BallSpriteType.b_a) {// endless
            collisionBallScr.type = BallSpriteDefine.BallSpriteType.b_0;
            GameplayControl.instance.listEnabledBalls.Remove(collisionBallScr);
            Destroy(gameObject);
            GameplayControl.instance.clearAllMatchedTimer = 0.1f;
            yield break;
        }
        // A charged bullet spends one charge per contact and clears the hit ball unless its type
        // is protected; b_p and b_n fire their effect first. Example: 10 charges and three normal
        // balls hit leave 7. It then stops the coroutine without placing or destroying itself, so
        // it keeps flying.
        if (power > 0) {
            power--;
            // Touching b_j ends the pass-through at once. That contact still clears b_j if it is
            // not protected, and the next Ball contact stops the bullet.
            if (collisionBallScr.type == BallSpriteDefine.BallSpriteType.b_j) {
                power = 0;
            }

            if (collisionBallScr.type != BallSpriteDefine.BallSpriteType.b_i
                && collisionBallScr.type != BallSpriteDefine.BallSpriteType.b_g 
                && collisionBallScr.type != BallSpriteDefine.BallSpriteType.b_h) {
                if (collisionBallScr.type < BallSpriteDefine.BallSpriteType.b_13
                || collisionBallScr.type > BallSpriteDefine.BallSpriteType.b_16) {
                    if(collisionBallScr.type == BallSpriteDefine.BallSpriteType.b_p
                        || collisionBallScr.type == BallSpriteDefine.BallSpriteType.b_n) {
                        collisionBallScr.ActiveSpecialEffect();
                    }
                    collisionBallScr.Clear();
                }
            }
            yield break;
        }

        // A fan ball takes the shot over. The spawned effect gets the bullet's type and the fan's
        // position, and the bullet is removed without being placed.
        if (collisionBallScr.type == BallSpriteDefine.BallSpriteType.b_k) { //fan Ball
            GameObject fanBallEffectInstance = Instantiate(fanBallEffect, transform.position, Quaternion.identity);
            FanBallEffect fanBallScr = fanBallEffectInstance.GetComponent<FanBallEffect>();
            fanBallScr.type = type;
            fanBallScr.targetPos = collisionBallScr.transform.position;
            Debug.Log("Destro if hit fan");
            Destroy(gameObject);
            GameplayControl.instance.clearAllMatchedTimer = 0.3f;
            yield break;
        }
        // First choice is the hit ball's neighbour that is closest to the bullet, empty and free
        // of all three chain sprites.
        float distanceMin = 100;
        Ball nearlestEmptyBall = null;
        #region one hit imediate from other ball
        for (int i = 0; i < collisionBallScr.satelliteBalls.Count; i++) {
            Ball nextBall = collisionBallScr.satelliteBalls[i];
            float distance = Vector3.Distance(transform.position, nextBall.transform.position);
            if (distance < distanceMin && nextBall.isEmpty && nextBall.chain21Sprite == null && nextBall.chain22Sprite == null && nextBall.chain23Sprite == null) {
                distanceMin = distance;
                nearlestEmptyBall = nextBall;
            }
        }
        #endregion
        if (nearlestEmptyBall == null) {
            #region one hit wan't another ball
            for (int j = 0; j < 11; j++) {//columns
                for (int i = collisionBallScr.y; i < collisionBallScr.y + 3; i++) {//rows
                    Ball nextBall = GameplayControl.instance.listAllBalls[i][j];
                    if (nextBall != null) {
                        float distance = Vector3.Distance(transform.position, nextBall.transform.position);
                        if (distance < distanceMin && nextBall.isEmpty) {
                            distanceMin = distance;
                            nearlestEmptyBall = nextBall;
                        }
                    }
                }
            }
            #endregion
        }
        // No empty slot nearby: the bullet is dropped and the shorter clear timer is used.
        if (nearlestEmptyBall == null) {
            Debug.Log("Chiu thoi meo fix duoc ");
            Destroy(gameObject);
            GameplayControl.instance.clearAllMatchedTimer = 0.1f;
            yield break;
        }
        GameplayControl.instance.listEnabledBalls.Add(nearlestEmptyBall);
        // The hit ball and its occupied neighbours get a Vibrate call with the chosen slot. Empty
        // b_0 neighbours are skipped.
        collisionBallScr.Vibrate(nearlestEmptyBall);
        for (int i = 0; i < collisionBallScr.satelliteBalls.Count; i++) {
            Ball nextBall = collisionBallScr.satelliteBalls[i];
            if (nextBall != null && nextBall.type != BallSpriteDefine.BallSpriteType.b_0) {
                nextBall.Vibrate(nearlestEmptyBall);
            }
        }
        // t grows by 12 × deltaTime per frame, so the glide lasts about 1/12 s. At 60 fps t goes
        // 0, 0.2, 0.4, 0.6, 0.8 and the loop exits at 1.0 without a final lerp. The bullet stops
        // short of endPos, but it is destroyed right after anyway.
        float t = 0;
        Vector3 startPos = transform.position;
        Vector3 endPos = nearlestEmptyBall.transform.position;
        while (t < 1) {
            transform.position = Vector3.Lerp(startPos, endPos, t);
            t += Time.deltaTime * 12;
            yield return null;
        }
        // The slot takes the bullet's type before ActiveSpecialBall reads it. hitBall is passed
        // but not used there.
        nearlestEmptyBall.type = type;
        bool needCheckMatch = ActiveSpecialBall(collisionBallScr, nearlestEmptyBall);
        //Check match
        if (needCheckMatch) {
            nearlestEmptyBall.CheckMatch();
        } else {
            // A placement that triggers no match check resets the combo.
            GameplayControl.instance.combo = 0;
            if(LevelControl.instance.numBall <= 0) {
                GameplayControl.instance.StartCheckWinLose();
            }
        }
        // Snow is cleared on the slot after effects and matching. The board move timer is then set
        // longer than on the board-contact path.
        nearlestEmptyBall.ClearSnow();
        GameplayControl.instance.moveBoardTimer = 0.5f;
        Destroy(gameObject);
    }
    /// <summary>
    /// Applies the effects of the newly placed ball and of its neighbours. Returns false when the
    /// normal match check must be skipped. That happens after a colour-change ball (b_l) or a
    /// lightning ball (b_p / b_14) fires. hitBall is the ball that was hit and is not read here.
    /// </summary>
    bool ActiveSpecialBall(Ball hitBall, Ball _newBall) {//hitBall: collisitonball(ball exited) : _newBall => enabled
        bool value = true;
        GameObject bombEffect;

        // From the board-contact path a power ball never reaches here, because it returns earlier.
        // From CollisionBall it arrives once its charges are spent and it lands in a slot. It then
        // blasts its unprotected neighbours, firing b_p and b_n ones first, and clears itself.
        if (_newBall.type == BallSpriteDefine.BallSpriteType.b_power) {// balll was hit
            foreach (Ball satellite in _newBall.satelliteBalls) {
                if (satellite.type != BallSpriteDefine.BallSpriteType.b_i
                    && satellite.type != BallSpriteDefine.BallSpriteType.b_g
                    && satellite.type != BallSpriteDefine.BallSpriteType.b_h) {
                    if (satellite.type < BallSpriteDefine.BallSpriteType.b_13
                    || satellite.type > BallSpriteDefine.BallSpriteType.b_16) {
                        if (satellite.type == BallSpriteDefine.BallSpriteType.b_p
                        || satellite.type == BallSpriteDefine.BallSpriteType.b_n) {
                            satellite.ActiveSpecialEffect();
                        }
                        satellite.Clear();
                    }
                }
            }
            bombEffect = Instantiate(bombPrefap, _newBall.transform.position, Quaternion.identity);
            Destroy(bombEffect, 1);
            GameplayControl.instance.clearAllMatchedTimer = 0.6f;
            SoundManager.instance.PlaySound(SoundManager.AudioClipType.AC_POWER_SHOT);
            _newBall.Clear();
        }
        // A placed b_n or b_p fires its own effect and is cleared at once.
        if (_newBall.type == BallSpriteDefine.BallSpriteType.b_n || _newBall.type == BallSpriteDefine.BallSpriteType.b_p) {
            _newBall.ActiveSpecialEffect();
            _newBall.Clear();
        }
        switch (_newBall.type) {
            // Each neighbour in the inclusive b_1 to b_8 range runs a match check. If it has snow,
            // it only loses the snow; otherwise it is cleared.
            case BallSpriteDefine.BallSpriteType.b_i_rainbow:
                GameObject rainbowEffect = Instantiate(rainbowEffectPrefap, _newBall.transform.position, Quaternion.identity);
                Destroy(rainbowEffect, 1);
                foreach (Ball next in _newBall.satelliteBalls) {
                    if (next.type >= BallSpriteDefine.BallSpriteType.b_1 && next.type <= BallSpriteDefine.BallSpriteType.b_8) {
                        next.CheckMatch();
                        if (next.hasSnow) {
                            next.hasSnow = false;
                        } else {
                            next.Clear(0, true);
                        }
                    }
                }
                _newBall.Clear(0, true);
                break;
            // Clears every occupied neighbour with no type protection. Snow is removed but does
            // not save the ball, and a b_14 neighbour fires its effect before it goes.
            case BallSpriteDefine.BallSpriteType.b_i_bomb:
                bombEffect = Instantiate(bombPrefap, _newBall.transform.position, Quaternion.identity);
                Destroy(bombEffect, 1);
                SoundManager.instance.PlaySound(SoundManager.AudioClipType.AC_BOMB);
                foreach (Ball next in _newBall.satelliteBalls) {
                    if (next.type == BallSpriteDefine.BallSpriteType.b_14) {
                        next.ActiveSpecialEffect();
                    }
                    if (next.type != BallSpriteDefine.BallSpriteType.b_0) {
                        if (next.hasSnow) {
                            next.hasSnow = false;
                        }
                        next.Clear(0, true);
                    }
                }
                _newBall.Clear(0,true);
                break;
            // Reaches two steps out: first the neighbours of each neighbour, then the neighbour
            // itself. Chain-marked balls and types b_21 to b_23 are left in place by the continue
            // statements. A ball reachable through several neighbours is visited more than once.
            case BallSpriteDefine.BallSpriteType.b_i_firebomb:
                _newBall.Clear();
                bombEffect = Instantiate(bombPrefap, _newBall.transform.position, Quaternion.identity);
                Destroy(bombEffect, 1);
                SoundManager.instance.PlaySound(SoundManager.AudioClipType.AC_BOMB);
                foreach (Ball next in _newBall.satelliteBalls) {
                    foreach (Ball nr in next.satelliteBalls) {
                        if (nr.type == BallSpriteDefine.BallSpriteType.b_14) {
                            nr.ActiveSpecialEffect();
                        }
                        if (nr.type != BallSpriteDefine.BallSpriteType.b_0) {
                            if (nr.hasSnow) {
                                nr.hasSnow = false;
                            }
                            if (nr.chain21Sprite != null || nr.chain22Sprite != null || nr.chain23Sprite != null || nr.type == BallSpriteDefine.BallSpriteType.b_21 || nr.type == BallSpriteDefine.BallSpriteType.b_22 || nr.type == BallSpriteDefine.BallSpriteType.b_23) {
                                continue;
                            }
                            nr.Clear(0, true);
                        }
                    }
                    if (next.type == BallSpriteDefine.BallSpriteType.b_14) {
                            next.ActiveSpecialEffect();
                        }
                    if (next.type != BallSpriteDefine.BallSpriteType.b_0) {
                        if (next.hasSnow) {
                            next.hasSnow = false;
                        }
                        if (next.chain21Sprite != null || next.chain22Sprite != null || next.chain23Sprite != null || next.type == BallSpriteDefine.BallSpriteType.b_21 || next.type == BallSpriteDefine.BallSpriteType.b_22 || next.type == BallSpriteDefine.BallSpriteType.b_23) {
                            continue;
                        }
                        next.Clear(0, true);
                    }
                }
                break;
            // Quake is called on neighbours and neighbours of neighbours, the bomb clears itself,
            // and the drop check runs after 0.5 s.
            case BallSpriteDefine.BallSpriteType.b_i_earth_quake:
                foreach (Ball next in _newBall.satelliteBalls) {
                    foreach (Ball _next in next.satelliteBalls) {
                        _next.Quake();
                    }
                    next.Quake();
                }
                _newBall.Clear();
                GameplayControl.instance.RunCheckDropBall(0.5f);
                break;
        }
        // Each neighbour of the placed ball reacts by its own type. Chain-locked and snowy
        // neighbours do not react at all.
        foreach (Ball satellite in _newBall.satelliteBalls) {
            if (satellite.isLockByChain || satellite.hasSnow) {
                continue;
            }
            switch (satellite.type) {
                case BallSpriteDefine.BallSpriteType.b_k:
                    break;
                case BallSpriteDefine.BallSpriteType.b_l: {
                    // The check reads the bullet's own type field, not _newBall.type. Power, b_e,
                    // b_p and b_n bullets do not recolour. Others turn b_l and its neighbours of
                    // types strictly between b_0 and b_6 into the placed ball's type. value is set
                    // false either way.
                    if (type != BallSpriteDefine.BallSpriteType.b_power 
                    && type != BallSpriteDefine.BallSpriteType.b_e
                    && type != BallSpriteDefine.BallSpriteType.b_p && type != BallSpriteDefine.BallSpriteType.b_n) {//power ball have 10 time match with other ball
                        foreach (Ball ball in satellite.satelliteBalls) {
                            if (ball.type > BallSpriteDefine.BallSpriteType.b_0 && ball.type < BallSpriteDefine.BallSpriteType.b_6) {
                                ball.type = _newBall.type;
                            }
                        }
                        satellite.type = _newBall.type;
                    }
                    value = false;
                    break;
                }
                case BallSpriteDefine.BallSpriteType.b_n: {//bomb
                    // Flagging the bomb first keeps the chain below from firing it a second time.
                    satellite.isActivatedSpecialEffect = true;
                    SoundManager.instance.PlaySound(SoundManager.AudioClipType.AC_BOMB);
                    GameObject bombEffect2 = Instantiate(bombPrefap, satellite.transform.position, Quaternion.identity);
                    Destroy(bombEffect2, 1);
                    List<Ball> ballNeedDestroy = new List<Ball>();
                    List<Ball> shieldBalls = new List<Ball>();
                    // Collects every ball within two steps of the bomb, once each.
                    foreach (Ball ball in satellite.satelliteBalls) {
                        foreach (Ball newBall in ball.satelliteBalls) {
                            if (!ballNeedDestroy.Contains(newBall)) {
                                ballNeedDestroy.Add(newBall);
                            }
                        }
                        if (!ballNeedDestroy.Contains(ball)) {
                            ballNeedDestroy.Add(ball);
                        }
                        if (ball.type == BallSpriteDefine.BallSpriteType.b_j) {
                            shieldBalls.Add(ball);
                        }
                    }

                    Debug.Log("numShieldBalls : " + shieldBalls.Count + "    numNeedDestroy : " + ballNeedDestroy.Count);
                    // b_j neighbours act as shields. Their occupied neighbours that are not direct
                    // neighbours of the bomb are spared. Example: shield S next to bomb B; ball X
                    // beside S only is spared, and ball Y beside both S and B is still cleared.
                    foreach (Ball ball in shieldBalls) {
                        foreach (Ball newBall in ball.satelliteBalls) {
                            if (newBall.type != BallSpriteDefine.BallSpriteType.b_0 && !CheckIsSatelliteWithBall(newBall, satellite)) {
                                ballNeedDestroy.Remove(newBall);
                            }
                        }
                    }
                    Debug.Log("ballNeedDestroy : " + ballNeedDestroy.Count);
                    // Empty slots and protected types are skipped. b_p and b_n balls other than
                    // the bomb fire their effect before clearing if not yet activated.
                    foreach (Ball nextBall in ballNeedDestroy) {
                        if (nextBall.type != BallSpriteDefine.BallSpriteType.b_0
                        && nextBall.type != BallSpriteDefine.BallSpriteType.b_i
                        && nextBall.type != BallSpriteDefine.BallSpriteType.b_g
                        && nextBall.type != BallSpriteDefine.BallSpriteType.b_h) {
                            if (nextBall.type < BallSpriteDefine.BallSpriteType.b_13
                            || nextBall.type > BallSpriteDefine.BallSpriteType.b_16) {
                                if (nextBall != satellite) {
                                    if (nextBall.type == BallSpriteDefine.BallSpriteType.b_p || nextBall.type == BallSpriteDefine.BallSpriteType.b_n) {
                                        if (!nextBall.isActivatedSpecialEffect) {
                                            nextBall.ActiveSpecialEffect();
                                        }
                                    }
                                }
                                nextBall.Clear(0, true);
                            }
                        }
                    }

                    satellite.Clear();
                    _newBall.Clear();
                    break;
                }
                case BallSpriteDefine.BallSpriteType.b_p:
                case BallSpriteDefine.BallSpriteType.b_14: {
                    satellite.isActivatedSpecialEffect = true;
                    SoundManager.instance.PlaySound(SoundManager.AudioClipType.AC_LIGHTING_1);
                    GameObject electricExposive = Instantiate(satellite.electricExposivePrefap, satellite.transform.position, Quaternion.identity);
                    electricExposive.transform.parent = satellite.transform;
                    _newBall.Clear();
                    satellite.Clear();
                    // Only enabled balls in the same row as the lightning ball pass both row
                    // checks. Chain types b_21 to b_23 and already-activated balls are kept. Snow
                    // is stripped and the ball is still cleared, and a gift (b_20) fires first.
                    foreach (Ball ball in GameplayControl.instance.listEnabledBalls) {
                        if (ball.y >= satellite.y && ball != satellite && ball.type != BallSpriteDefine.BallSpriteType.b_21
                        && ball.type != BallSpriteDefine.BallSpriteType.b_23 && ball.type != BallSpriteDefine.BallSpriteType.b_22) {
                            if (ball.y == satellite.y) {
                                if (!ball.isActivatedSpecialEffect) {
                                    if (ball.hasSnow) {
                                        ball.hasSnow = false;
                                    }
                                    if (ball.type == BallSpriteDefine.BallSpriteType.b_20) {
                                        ball.ActiveSpecialEffect();
                                    }
                                    ball.Clear(0.5f, true);
                                }
                            }
                        }
                    }
                    GameplayControl.instance.RunCheckDropBall(0.8f);
                    // Returning here skips all remaining neighbours and the match check; the drop
                    // check follows after 0.8 s.
                    return false;
                }
                case BallSpriteDefine.BallSpriteType.b_11:
                case BallSpriteDefine.BallSpriteType.b_e: {
                    SoundManager.instance.PlaySound(SoundManager.AudioClipType.AC_SAME_SOUND);
                    // Clears every enabled ball with the placed ball's type. A snowy one only
                    // loses its snow.
                    foreach(Ball next in GameplayControl.instance.listEnabledBalls) {
                        if(next.type == _newBall.type) {
                            if (next.hasSnow) {
                                next.hasSnow = false;
                            } else {
                                next.Clear(0, true);
                            }
                        }
                    }
                    satellite.Clear();
                    GameplayControl.instance.clearAllMatchedTimer = 0.3f;
                    break;
                }
                case BallSpriteDefine.BallSpriteType.b_13:
                    satellite.Clear();
                    GameplayControl.instance.MagnifyingGlassEffect();
                    break;
                case BallSpriteDefine.BallSpriteType.b_18: {//Doom
                    // Shooting next to a doom ball loses the level. Exceptions: doom proofing is
                    // active, or the bullet's type is at or after b_power in enum order. The 3 s
                    // clear timer covers the loss effect.
                    if (!satellite.isLockByChain && !GameplayControl.instance.isUsingDoomProof && type < BallSpriteDefine.BallSpriteType.b_power) {
                        GameObject doomEffect = Instantiate(doomEffectPrefap, satellite.transform.position, Quaternion.identity);
                        doomEffect.transform.parent = satellite.transform;
                        LevelControl.instance.lostType = LevelControl.LoseType.LT_DOOM;
                        LevelControl.instance.Lose();
                        Destroy(doomEffect, 1);
                        GameplayControl.instance.clearAllMatchedTimer = 3f;
                    }
                    break;
                }
                case BallSpriteDefine.BallSpriteType.b_21:
                case BallSpriteDefine.BallSpriteType.b_22:
                case BallSpriteDefine.BallSpriteType.b_23: {//Chain
                    Ball linkedBall = null;
                    // Looks for another ball in the chain list with the same chain type; if
                    // several match, the last one wins. With no partner the lock is cleared.
                    // Otherwise this end empties and the chain is rebuilt to the partner.
                    foreach (Ball chainBall in satellite.chainList) {
                        if (chainBall != satellite && chainBall.type == satellite.type) {
                            linkedBall = chainBall;
                        }
                    }
                    if (linkedBall == null) {
                        GameplayControl.instance.ClearChainLock(satellite);
                    } else {
                        satellite.type = BallSpriteDefine.BallSpriteType.b_0;
                        satellite.CreateChain(linkedBall);
                    }
                    break;
                }
                case BallSpriteDefine.BallSpriteType.b_20: {//Gift
                    int itemId = satellite.itemId;
                    ItemModule _item = GameManager.itemsDic[itemId];
                    Debug.Log("Item Id : " + itemId);
                    // The gift only pays out if an in-game power-up slot of the same item type
                    // exists; otherwise the gift is just cleared. Quantity is added at once, e.g.
                    // 3 held plus 2 in the gift gives 5, while the bubble effect only flies to the
                    // slot.
                    IngamePowerUp ipu = LevelControl.instance.ingamePowerUpList.Find(x => x.item.type == _item.type);
                    if(ipu == null) {
                        satellite.Clear();
                        break;
                    }
                    GameObject giftEffect = Instantiate(giftEffectPrefap, satellite.transform.position, Quaternion.identity);
                    GiftBubbleEffect giftBubbleScr = giftEffect.GetComponent<GiftBubbleEffect>();
                    giftBubbleScr.itemType = _item.type;
                    giftBubbleScr.target = ipu.gameObject;
                    ipu.qualtity = ipu.qualtity + _item.quantity;
                    satellite.Clear();
                    break;
                }
                case BallSpriteDefine.BallSpriteType.b_28: {//Firework
                    satellite.Clear(0, true);
                    List<Ball> waitClearBalls = new List<Ball>();
                    // Fires up to three rockets, each at the nearest still-eligible enabled ball
                    // to the firework. Eligible types are b_1 to b_8, b_28 or b_14, excluding lit,
                    // chained, cleaning, drop-pending or snowy balls and the placed ball.
                    // waitClearBalls stops two rockets from picking the same target. Fewer
                    // eligible balls mean fewer rockets.
                    for (int i = 0; i < 3; i++) {
                        float distanceMin = 100;
                        Ball clearBall = null;
                        for (int j = 0; j < GameplayControl.instance.listEnabledBalls.Count; j++) {
                            Ball nextBall = GameplayControl.instance.listEnabledBalls[j];
                            if (nextBall.type >= BallSpriteDefine.BallSpriteType.b_1 && nextBall.type <= BallSpriteDefine.BallSpriteType.b_8
                                || nextBall.type == BallSpriteDefine.BallSpriteType.b_28||
                                nextBall.type == BallSpriteDefine.BallSpriteType.b_14) {//normal ball
                                if (!nextBall.isLight && !nextBall.isLockByChain && nextBall != _newBall
                                    && !waitClearBalls.Contains(nextBall) && !nextBall.isCleaning && !nextBall.waitingDrop && !nextBall.hasSnow) {
                                    float distance = Vector3.Distance(nextBall.transform.position, satellite.transform.position);
                                    if (distance < distanceMin) {
                                        distanceMin = distance;
                                        clearBall = nextBall;
                                    }
                                }
                            }
                        }
                        if (clearBall != null) {
                            Debug.Log("ClearBall : " + clearBall.x + ":" + clearBall.y);
                            GameObject fw = Instantiate(fireworkPrefap, satellite.transform.position, Quaternion.identity);
                            FireworkMove fwm = fw.GetComponent<FireworkMove>();
                            fwm.target = clearBall;
                            waitClearBalls.Add(clearBall);
                        } else {
                            Debug.Log("Khong tinm dc bong nao");
                        }
                    }
                    waitClearBalls.Clear();
                    break;
                }
                case BallSpriteDefine.BallSpriteType.b_31://Egg
                    Debug.Log(" la trung");
                    // An egg cracks in two hits: state 2 goes to 1, then state 1 clears it. Either
                    // hit returns true at once, so later neighbours get no reaction. Other states
                    // do nothing.
                    if(satellite.crackState == 2) {
                        satellite.crackState = 1;
                        SoundManager.instance.PlaySound(SoundManager.AudioClipType.AC_ICE_BREAK);
                        Debug.Log("Chuuyen sang egg 1");
                        return true;
                    } 
                    if(satellite.crackState == 1) {
                        SoundManager.instance.PlaySound(SoundManager.AudioClipType.AC_ICE_BREAK);
                        Debug.Log("Clear egg");
                        satellite.Clear(0, true);
                        return true;
                    }
                    break;
                case BallSpriteDefine.BallSpriteType.b_d:
                    satellite.ActiveSpecialEffect();
                    break;
                // An ice neighbour breaks and also clears the ball just placed.
                case BallSpriteDefine.BallSpriteType.b_d1://Ice
                    SoundManager.instance.PlaySound(SoundManager.AudioClipType.AC_ICE_BREAK);
                    satellite.Clear();
                    _newBall.Clear(0, true);
                    break;
            }
        }
        // True unless a b_l neighbour was met, since the other early exits return their own value.
        return value;
    }

    /// <summary>
    /// Reference search of _ball1's neighbour list only. It is used for the shield rule to tell
    /// whether a ball touches the bomb directly.
    /// </summary>
    bool CheckIsSatelliteWithBall(Ball _ball1, Ball _ball2) {
        foreach (Ball satelliteBall in _ball1.satelliteBalls) {
            if (satelliteBall == _ball2) {
                return true;
            }
        }
        return false;
    }

}
