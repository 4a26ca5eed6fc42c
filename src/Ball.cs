/*
 * Drives one bubble in the board held by GameplayControl.listAllBalls, where y indexes rows, x
 * indexes 11 columns and type b_0 marks an empty slot. Most state sits behind property setters
 * with side effects: writing type reruns Init, writing flag reruns InitFlag, and the snow, switch,
 * light, mud and chain-lock setters spawn or destroy child overlays. GetSatelliteBalls must fill
 * satelliteBalls first, because matching, no-drop marking, bombs, freezing and snow melting all
 * walk that neighbour list. Removal runs from Drop or ActiveSpecialEffect into Clear, whose
 * coroutine scores and finally writes b_0; AddToUndo and Undo snapshot and restore a ball.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
[System.Serializable]
public class Ball : MonoBehaviour
{
    /// <summary>
    /// Backing value for crackState; AddToUndo copies it and Undo writes it back through the setter
    /// after type.
    /// </summary>
    [SerializeField] private int _crackState;

    /// <summary>
    /// Only the values 1 and 2 change the look, to sprites b_31 and b_31_2. Any other value is
    /// stored without touching render. Because Init also assigns render.sprite, a later type write
    /// replaces the cracked sprite, which is why Undo restores crackState after type.
    /// </summary>
    public int crackState {
        get {
            return _crackState;
        }
        set {
            _crackState = value;

            if(value == 1) {
                render.sprite = BallSpriteDefine.ballSpriteDic[BallSpriteDefine.BallSpriteType.b_31];
            } else if(value == 2)
            {
                render.sprite = BallSpriteDefine.ballSpriteDic[BallSpriteDefine.BallSpriteType.b_31_2];
            }
            

        }
    }
    

    public float ballRadius = 0.25f;
    /// <summary>
    /// Set true by MoveSpdr and back to false once MoveSpdrCoroutine has moved the spdr object and
    /// run its lose check.
    /// </summary>
    public bool isMovingSpdr;

    public GameObject giftEffectPrefap;
    public GameObject fireworkEffectPrefap;

    private IEnumerator vibrateCoroutine;

    public GameObject switchLightPrefap;
    /// <summary>
    /// Instances made by the isSwitch and isLight setters and parented to sprite. DropCoroutine
    /// clones them onto the falling effect before the setters destroy them.
    /// </summary>
    public GameObject switchObj, lightObj;
    public Sprite switchSpr, lightSpr;

    /// <summary>
    /// Overlay made by the hasSnow setter; while it exists, clearing hasSnow also plays
    /// snowEmitPrefap.
    /// </summary>
    GameObject snowObj;
    public GameObject snowPrefap;
    public GameObject snowEmitPrefap;
    /// <summary>
    /// Group whose bubblesInGroup keys give the colour cycle used by FlipFlopChangeColor; null
    /// disables the cycle.
    /// </summary>
    public LevelDataJSONGroups group;
    private bool _isFlipFlop;
    public bool isFlipFlop {
        get {
            return _isFlipFlop;
        } set {
            _isFlipFlop = value;
        }
    }
    [SerializeField] private bool _hasSnow;
    /// <summary>
    /// Writing true creates the overlay only once, so repeated writes are harmless. Writing false
    /// plays a one-second emit effect and destroys the overlay only if one exists, so clearing a
    /// ball that never had snow shows nothing.
    /// </summary>
    public bool hasSnow {
        get {
            return _hasSnow;
        }
        set {
            _hasSnow = value;
            if (value) {
                if (snowObj == null) {
                    snowObj = Instantiate(snowPrefap, transform.position, Quaternion.identity);
                    snowObj.transform.parent = sprite.transform;
                }
            }
            else {
                if (snowObj != null) {
                    GameObject _snowEmitEffect = Instantiate(snowEmitPrefap, transform.position, Quaternion.identity);
                    _snowEmitEffect.transform.parent = transform;
                    Destroy(_snowEmitEffect, 1f);

                    Destroy(snowObj);

                }
            }
        }
    }
    [SerializeField] private bool _isSwitch;
    /// <summary>
    /// Writing false only has side effects when the overlay exists. In that case, if the ball is
    /// not cleaning, not waiting to drop and not empty, every enabled lit ball of the same type
    /// that is not chain-locked loses its light. The overlay is then destroyed.
    /// </summary>
    public bool isSwitch {
        get {
            return _isSwitch;
        }
        set {
            if (value) {
                Debug.Log("isSwitch at : " + x + y);
            }
            _isSwitch = value;
            if (value) {
                if (switchObj == null) {
                    switchObj = Instantiate(switchLightPrefap, transform.position, Quaternion.identity);
                    switchObj.transform.parent = sprite.transform;
                    switchObj.GetComponent<SpriteRenderer>().sprite = switchSpr;
                }
            } else {
                if(switchObj != null) {
                    // ClearCoroutine writes false while isCleaning is still true, so a cleared
                    // switch releases no lights. DropCoroutine and ClearSnowCoroutine write false
                    // while those flags are off, so a dropped or snow-freed switch does release
                    // them.
                    if(!isCleaning && !waitingDrop && type != BallSpriteDefine.BallSpriteType.b_0) {
                        foreach (Ball _ball in GameplayControl.instance.listEnabledBalls) {
                            if (_ball.isLight && _ball.type == type && !_ball.isLockByChain){
                                _ball.isLight = false;
                            }
                        }
                    }
                    Destroy(switchObj);
                }
                
            }
        }
    }
    [SerializeField] private bool _isLight;
    /// <summary>
    /// A lit ball is skipped by CheckMatch and by firework targeting. It loses its light when a
    /// same-type switch is released, or when the ball is cleared or dropped.
    /// </summary>
    public bool isLight {
        get {
            return _isLight;
        }
        set {
            _isLight = value;
            if (value) {
                if (lightObj == null) {
                    lightObj = Instantiate(switchLightPrefap, transform.position, Quaternion.identity);
                    lightObj.transform.parent = sprite.transform;
                    lightObj.GetComponent<SpriteRenderer>().sprite = lightSpr;
                }
            } else {
                if (lightObj != null) {
                    Destroy(lightObj);
                }
            }
        }
    }

    /// <summary>
    /// True from Drop until the drop delay ends; Init also resets it. It blocks the light release
    /// in isSwitch and firework targeting.
    /// </summary>
    public bool waitingDrop;

    public GameObject doomEffectPrefap;

    public GameObject twinklingEffectPrefap;
    GameObject twinklingEffect;

    public GameObject electricAuraPrefap;
    public GameObject electricAura;
   
    public Sprite cannonSpr;
    public Sprite cannonEffect1, cannonEffect2;
    public GameObject cannonEffectPrefap;

    /// <summary>
    /// Set by Clear and reset at the end of ClearCoroutine. While it is set, Drop returns at once
    /// and the isSwitch setter skips its light release.
    /// </summary>
    public bool isCleaning;
    [SerializeField]private int _mudValue;
    public UndoModule undo;
    /// <summary>
    /// Counter shown on flagSprite while positive. On reaching exactly zero it spreads mud to row
    /// y+1, so that row must exist in listAllBalls. A negative value hides the counter but spreads
    /// nothing.
    /// </summary>
    public int mudValue {
        get {
            return _mudValue;
        }
        set {
            _mudValue = value;

            if (_mudValue > 0) {
                flagSprite.SetActive(true);
                // Indexes numberSprite by the counter, so the array needs an entry at least up to
                // 6, the start value Init gives a b_12 ball.
                flagSprite.GetComponent<SpriteRenderer>().sprite = numberSprite[_mudValue];
                flagSprite.GetComponent<SpriteRenderer>().color = Color.white;
            } else {
                // A b_19 cannon keeps flagSprite visible, because there it shows cannonSpr instead
                // of a counter.
                if(type != BallSpriteDefine.BallSpriteType.b_19) {
                    flagSprite.SetActive(false);
                    flagSprite.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0.5f);
                }
                if(mudValue == 0) {
                    Ball _ball = GameplayControl.instance.listAllBalls[y + 1][x];
                    // Parsed as non-null and either (colour b_1..b_8 with empty flag) or (flag "1"
                    // with no baby barrier). A flag "1" ball ends the level with LT_MUD. A plain
                    // coloured ball becomes b_12, whose Init starts its own counter at 6.
                    if(_ball != null && ((_ball.type >= BallSpriteDefine.BallSpriteType.b_1 && _ball.type <= BallSpriteDefine.BallSpriteType.b_8) && _ball.flag == string.Empty || _ball.flag == "1"&& !GameplayControl.instance.isUsingBabyBarrier)) {
                        if (_ball.flag == "1" && GameplayControl.instance.isUsingBabyBarrier) {
                            Debug.Log("Bo qua tai day");
                            return;
                        }else if (_ball.flag == "1" && !GameplayControl.instance.isUsingBabyBarrier) {
                            Debug.Log("Thua tai day");
                            LevelControl.instance.lostType = LevelControl.LoseType.LT_MUD;
                            LevelControl.instance.Lose();
                            return;
                        }
                        _ball.type = BallSpriteDefine.BallSpriteType.b_12;
                        GameObject _mudClearEffect = Instantiate(mudEffectPrefap, _ball.transform.position, Quaternion.identity);
                        _mudClearEffect.transform.parent = _ball.transform;
                        Destroy(_mudClearEffect, 5f);
                        
                    } else {
                        // When the ball directly at column x does not qualify, the row y+1 is
                        // scanned for the first coloured ball within 0.6 units. The same rules
                        // apply: with a baby barrier, flag "1" stops the spread; without one, it
                        // loses; any other match turns mud. At most one ball changes.
                        for (int i = 0; i < 11 ; i++) {
                            Ball _ball2 = GameplayControl.instance.listAllBalls[y + 1][i];
                            if (_ball2 == null) {
                                continue;
                            }

                            if (Vector3.Distance(transform.position, _ball2.transform.position) <= 0.6f && (_ball2.type >= BallSpriteDefine.BallSpriteType.b_1 && _ball2.type <= BallSpriteDefine.BallSpriteType.b_8)) {
                                if(_ball2.flag == "1" && GameplayControl.instance.isUsingBabyBarrier) {
                                    Debug.Log("Bo qua tai day");
                                    break;
                                }else if (_ball2.flag == "1" && !GameplayControl.instance.isUsingBabyBarrier) {
                                    Debug.Log("Thua tai day");
                                    LevelControl.instance.lostType = LevelControl.LoseType.LT_MUD;
                                    LevelControl.instance.Lose();
                                    break;
                                }
                                _ball2.type = BallSpriteDefine.BallSpriteType.b_12;
                                GameObject _mudClearEffect = Instantiate(mudEffectPrefap, _ball2.transform.position, Quaternion.identity);
                                _mudClearEffect.transform.parent = _ball2.transform;
                                Destroy(_mudClearEffect, 5f);
                                break;
                            }
                        }
                    }
                }
            }

        }
    }

    /// <summary>
    /// Child object shown while the ball carries puzzle pieces; Init and ClearCoroutine hide it.
    /// </summary>
    public GameObject puzzlePieceSpr;
    /// <summary>
    /// Pieces added to GameplayControl.puzzlePieceQuantity when the ball is cleared with effects.
    /// Start sets 6 or 0, and undo restores it.
    /// </summary>
    public int puzzlePiece;

    /// <summary>
    /// For a chain key (b_21, b_22, b_23), the balls it holds. CreateChainCoroutine also appends
    /// the balls that key creates chains on.
    /// </summary>
    public List<Ball> chainList;

    public GameObject mudEffectPrefap;

    public Sprite poisonSprite, plusSprite, chain20Spr;
    public Sprite[] numberSprite;

    /// <summary>
    /// Marked by AddToNoDropList as reachable in its walk; this class only ever sets it to true.
    /// </summary>
    public bool isNoDrop;
    /// <summary>
    /// Each Awake overwrites it, so it refers to whichever Ball woke last, not to any one bubble.
    /// </summary>
    public static Ball instance;

    /// <summary>
    /// Column and row of this ball in listAllBalls. Chain setup, mud spread and the b_e and
    /// lightning effects compare these grid indices, while neighbours are found by world distance.
    /// </summary>
    public int x;
    public int y;

    /// <summary>
    /// Marks a ball whose bomb or lightning effect already ran, so chain reactions do not trigger
    /// it twice. Init resets it on each type write.
    /// </summary>
    public bool isActivatedSpecialEffect;
    /// <summary>
    /// Set when DropCoroutine starts processing and cleared in ClearCoroutine, so a second pending
    /// drop of the same ball does nothing.
    /// </summary>
    bool isDroping;
    bool haveFourStar;
    public bool haveSpdr;

    GameObject dragon;

    public GameObject poisonAuraPrefap;
    /// <summary>
    /// Created by InitFlag for flag "2"; only Init's empty branch destroys it.
    /// </summary>
    GameObject poisonAura;

    public GameObject puzzlePieceTargetEffectPrefap;

    public GameObject plusPoisonEffectPrefap;

    public GameObject chainObj;

    public GameObject bombPrefap, electricExposivePrefap, electricPrefap;
    public GameObject iceClearEffectPrefap;

    public GameObject scoreEffectNumberPrefap;
    public GameObject dragonPrefap;
    public GameObject fourStarPrefaps;
    public GameObject ballClearEffect;
    public GameObject ballDropEffectPrefap;
    public GameObject spdrPrefap;
    public GameObject spdr;

    /// <summary>
    /// Child carrying render. Overlays are parented here so they follow BirdEffect scaling and the
    /// Vibrate and Quake offsets.
    /// </summary>
    public GameObject sprite;
    /// <summary>
    /// Shared indicator: it shows the flag "1" marker, the poison or plus sprite, the mud counter
    /// or cannonSpr, depending on the code that wrote it last.
    /// </summary>
    public GameObject flagSprite;

    /// <summary>
    /// Chain overlays placed on a ball by a key of type b_21, b_22 or b_23. Null means no chain of
    /// that kind. Non-null values keep an empty slot in AddToNoDropList's walk.
    /// </summary>
    public GameObject chain21Sprite, chain22Sprite, chain23Sprite;

    private bool _isLockByChain;
    /// <summary>
    /// The flag is always stored, but lockActiveObjs is only toggled for non-empty balls. A locked
    /// ball ignores Drop, Clear (unless the level has a winner), CheckMatch and
    /// ActiveSpecialEffect.
    /// </summary>
    public bool isLockByChain {
        get {
            return _isLockByChain;
        }
        set {
            _isLockByChain = value;
            if(type != BallSpriteDefine.BallSpriteType.b_0) {
                if (value) {
                    lockActiveObjs.SetActive(true);
                } else {
                    lockActiveObjs.SetActive(false);
                }
            }
        }
    }
    public GameObject lockActiveObjs;

    public SpriteRenderer render;
    public CircleCollider2D c_collider;

    [SerializeField] private BallSpriteDefine.BallSpriteType _type;
    /// <summary>
    /// Every write runs Init, even when the value is unchanged. Rewriting b_12 resets the counter
    /// to 6, and rewriting b_k or a bird type starts another coroutine.
    /// </summary>
    public BallSpriteDefine.BallSpriteType type {
        get {
            return _type;
        } set {
            _type = value;

            Init();
            
        }
    }

    [SerializeField] private string _flag;
    /// <summary>
    /// Every write runs InitFlag. Writing the empty string also hides flagSprite unless the ball is
    /// b_19.
    /// </summary>
    public string flag {
        get {
            return _flag;
        } set {
            _flag = value;

            InitFlag();
        }
    }

    public GameObject targetFourStarPrefap;
    public GameObject targetDragonPrefap;
    public GameObject targetEggBallPrefap;

    /// <summary>
    /// Up to six balls within 0.6 units, sorted by descending y; filled by GetSatelliteBalls.
    /// </summary>
    public List<Ball> satelliteBalls;

    /// <summary>
    /// True exactly when Init last ran its b_0 branch.
    /// </summary>
    public bool isEmpty;

    /// <summary>
    /// Key into GameManager.itemsDic for the b_20 gift ball.
    /// </summary>
    public int itemId;

    /// <summary>
    /// Editor callback when inspector values change. Init and InitFlag run only once the sprite
    /// dictionary is loaded, because Init indexes it. The four setters are then rerun with their
    /// own backing values so that serialized flags rebuild their overlays.
    /// </summary>
    private void OnValidate()
    {
        if (BallSpriteDefine.ballSpriteDic != null && BallSpriteDefine.ballSpriteDic.Count > 0) {
            Init();
            InitFlag();
        }

        hasSnow = _hasSnow;
        isLight = _isLight;
        isSwitch = _isSwitch;
        isFlipFlop = _isFlipFlop;
    }

    /// <summary>
    /// Must run before any setter that touches render, c_collider, chainList or undo. render comes
    /// from the sprite child, not from this object.
    /// </summary>
    void Awake()
    {
        undo = new UndoModule();
        instance = this;
        c_collider = GetComponent<CircleCollider2D>();
        render = sprite.GetComponent<SpriteRenderer>();
        chainList = new List<Ball>();
    }

    public void InitFlag()
    {
        switch (flag)
        {
            // Shows flagSprite without choosing a sprite, so the marker is whatever sprite the
            // prefab or an earlier write left there.
            case "1":
                flagSprite.SetActive(true);
                break;
            case "2":
                flagSprite.SetActive(true);
                flagSprite.GetComponent<SpriteRenderer>().sprite = poisonSprite;
                if (poisonAura == null)
                {
                    poisonAura = Instantiate(poisonAuraPrefap, transform.position, Quaternion.identity);
                    poisonAura.transform.parent = transform;
                }
                break;
            case "3":
                flagSprite.SetActive(true);
                flagSprite.GetComponent<SpriteRenderer>().sprite = plusSprite;
                break;
            // Only turns isFlipFlop on. Clearing the flag later leaves it on; ClearCoroutine turns
            // it off itself.
            case "4":
                if(isFlipFlop == false) {
                    isFlipFlop = true;
                }
                break;
            // Values not listed here change nothing visible.
            case "":
            if(type != BallSpriteDefine.BallSpriteType.b_19) {
                    flagSprite.SetActive(false);
                }
                break;
        }
    }
    /// <summary>
    /// Rebuilds visuals for the current _type. Empty slots tear down their auras, leave
    /// listEnabledBalls, lose their flag and pieces, and stop rendering and colliding. Other types
    /// re-enable both and add type-specific children and coroutines.
    /// </summary>
    public void Init()
    {
        waitingDrop = false;
        if (_type == BallSpriteDefine.BallSpriteType.b_0)
        {
            if (electricAura != null)
            {
                Destroy(electricAura);
            }

            if (poisonAura != null)
            {
                Destroy(poisonAura);
            }

            if (twinklingEffect != null)
            {
                Destroy(twinklingEffect);
            }

            if (GameplayControl.instance.listEnabledBalls.Contains(this))
            {
                GameplayControl.instance.listEnabledBalls.Remove(this);
            }
            // Writing flag here runs InitFlag; with type already b_0 it hides flagSprite.
            flag = string.Empty;
            render.enabled = false;
            flagSprite.SetActive(false);
            c_collider.enabled = false;
            isEmpty = true;
            puzzlePiece = 0;
            puzzlePieceSpr.SetActive(false);
        }
        else
        {
            // Clears the tilt left by a b_22 or b_23 key or by Rotate.
            transform.localRotation = Quaternion.identity;
            render.enabled = true;
            c_collider.enabled = true;
            isEmpty = false;
            if(_type == BallSpriteDefine.BallSpriteType.b_i && dragon == null)
            {
                // The dragon sits 0.225 units above the ball centre; a ball that has one keeps it.
                Vector3 _pos = new Vector3(transform.position.x, transform.position.y + 0.225f, 0);
                dragon = Instantiate(dragonPrefap, _pos, Quaternion.identity);
                dragon.transform.parent = transform;
            }

            // Rotate spins the ball until type stops being b_k.
            if (type == BallSpriteDefine.BallSpriteType.b_k) {
                
                StartCoroutine(Rotate());
            }

            // The pulse of an earlier type stops; types b_12 to b_16 pulse every 3 seconds after a
            // 1 second delay and cycle their sprites.
            CancelInvoke("BirdEffect");
            if(type >= BallSpriteDefine.BallSpriteType.b_12 && type <= BallSpriteDefine.BallSpriteType.b_16)
            {
                InvokeRepeating("BirdEffect", 1, 3);
                StartCoroutine(BirdAnimation());
            }

            if (type == BallSpriteDefine.BallSpriteType.b_12)
            {
                mudValue = 6;
            }

            if (type == BallSpriteDefine.BallSpriteType.b_19)
            {
                flagSprite.GetComponent<SpriteRenderer>().sprite = cannonSpr;
                flagSprite.SetActive(true);
            }
            
           
            // The aura is parented to the ball's parent, not to the ball, and is only removed when
            // the ball becomes empty.
            if (type == BallSpriteDefine.BallSpriteType.b_14 && electricAura == null)
            {
                electricAura = Instantiate(electricAuraPrefap, transform.position, Quaternion.identity);
                electricAura.transform.parent = transform.parent;
            }

            // A chain key drops its old chain state and overlays, then SetChain rebuilds its
            // chains after a short real-time delay.
            if(type == BallSpriteDefine.BallSpriteType.b_21 || type == BallSpriteDefine.BallSpriteType.b_22 || type == BallSpriteDefine.BallSpriteType.b_23) {
                chainList.Clear();
                if (isLockByChain) {
                    isLockByChain = false;
                }
                if(chain21Sprite != null) {
                    Destroy(chain21Sprite);
                }
                if (chain22Sprite != null) {
                    Destroy(chain22Sprite);
                }
                if (chain23Sprite != null) {
                    Destroy(chain23Sprite);
                }
                SetChain();
            }

            isActivatedSpecialEffect = false;

            // Written last, so it overrides any sprite set earlier in this call. For bird types
            // BirdAnimation then replaces it every 0.2 seconds.
            render.sprite = BallSpriteDefine.ballSpriteDic[_type];

        }
    }

    private void Start()
    {
        // Random.Range with ints excludes the upper bound, so rnd is 1 to 99 and values 1 to 4
        // give pieces: 4 chances in 99.
        int rnd = Random.Range(1, 100);
        bool hasPuzzlePiece = rnd < 5;
        if (hasPuzzlePiece && type != BallSpriteDefine.BallSpriteType.b_0){
            puzzlePieceSpr.SetActive(true);
        }
        // Empty slots may also get 6 pieces; only the sprite is withheld from them.
        puzzlePiece = hasPuzzlePiece ? 6 : 0;

        // Seeds the undo snapshot with the starting type.
        undo.type = type;
    }

    /// <summary>
    /// Schedules a fall after _time seconds of real time. A cleaning ball, or a chain-locked one
    /// while the level has no winner, ignores the request.
    /// </summary>
    public void Drop(float _time)
    {
        if (isCleaning)
        {
            return;
        }
        if (isLockByChain && !LevelControl.instance._haveWinner)
        {
            return;
        }
        waitingDrop = true;
        StartCoroutine(DropCoroutine(_time));
    }

    /// <summary>
    /// After the delay, some balls leave as mission targets instead of falling. Others hand a
    /// DropBallEffect copies of their overlays and then clear without scoring. Either way the slot
    /// ends as b_0.
    /// </summary>
    IEnumerator DropCoroutine(float time)
    {
        yield return new WaitForSecondsRealtime(time);

        waitingDrop = false;


        if (!isDroping)
        {
            if (type != BallSpriteDefine.BallSpriteType.b_0)
            {
                isDroping = true;
                if (spdr != null)
                {
                    spdr.GetComponent<Rigidbody2D>().gravityScale = 1;
                    haveSpdr = false;
                    Destroy(spdr, 2f);
                }
                // Mission 2 turns b_12 to b_16 balls into targetEggBallPrefap effects, mission 4
                // turns b_i into targetDragonPrefap effects, and mission 10 turns flag "1" balls
                // into targetFourStarPrefap effects. The b_g and b_h types vanish only when the
                // mission is none of these three.
                if (LevelControl.instance.missionId == 2)
                {
                    if (type >= BallSpriteDefine.BallSpriteType.b_12 && type <= BallSpriteDefine.BallSpriteType.b_16)
                    {
                        GameObject _targetEffect = Instantiate(targetEggBallPrefap, transform.position, Quaternion.identity);
                        _targetEffect.GetComponent<TargetEffect>().type = type;
                        Clear(0, false);
                        yield break;
                    }
                }
                else if (LevelControl.instance.missionId == 4)
                {
                    if (type == BallSpriteDefine.BallSpriteType.b_i)
                    {
                        SoundManager.instance.PlaySound(SoundManager.AudioClipType.AC_DRAGON_RESCURE);

                        Vector3 _pos = new Vector3(transform.position.x, transform.position.y + 0.225f, 0);
                        Instantiate(targetDragonPrefap, _pos, Quaternion.identity);
                        Clear(0, false);
                        yield break;
                    }
                }
                else if (LevelControl.instance.missionId == 10)
                {
                    if (flag == "1")
                    {
                        Instantiate(targetFourStarPrefap, transform.position, Quaternion.identity);
                        flag = string.Empty;
                        Clear(0, false);
                        yield break;
                    }
                }
                else if(type == BallSpriteDefine.BallSpriteType.b_g || type == BallSpriteDefine.BallSpriteType.b_h) {
                    Clear(0, false);
                    yield break;
                }

                // The effect takes over the look of the fall; it is told the type, so the falling
                // copy matches the ball.
                Vector3 pos = transform.position;
                GameObject ballEffect = Instantiate(ballDropEffectPrefap, pos, Quaternion.identity);
                ballEffect.GetComponent<DropBallEffect>().type = type;
                // The lock icon is hidden on the slot and a clone is drawn one sorting step above
                // the effect.
                if (isLockByChain) {
                    lockActiveObjs.SetActive(false);
                    GameObject lockObjs = Instantiate(lockActiveObjs);
                    lockObjs.transform.parent = ballEffect.transform;
                    lockObjs.transform.localPosition = Vector3.zero;
                    lockObjs.GetComponent<SpriteRenderer>().sortingOrder = ballEffect.GetComponent<SpriteRenderer>().sortingOrder + 1;
                }
                // Chain overlays are moved, not copied, so they leave the slot with the falling
                // effect.
                if(chain21Sprite != null) {
                    chain21Sprite.transform.parent = ballEffect.transform; }
                if (chain22Sprite != null) {
                    chain22Sprite.transform.parent = ballEffect.transform;
                }
                if (chain23Sprite != null) {
                    chain23Sprite.transform.parent = ballEffect.transform;
                }

                // The light is cloned onto the effect; writing false then destroys the original.
                if (isLight) {
                    GameObject light = Instantiate(lightObj);
                    light.transform.parent = ballEffect.transform;
                    light.transform.localPosition = Vector3.zero;
                    light.GetComponent<SpriteRenderer>().sortingOrder = ballEffect.GetComponent<SpriteRenderer>().sortingOrder + 1;
                    
                    isLight = false;
                    
                }
                // Written while isCleaning and waitingDrop are both false, so releasing the switch
                // turns off same-type lights, unlike during Clear.
                if (isSwitch) {
                    GameObject _switch = Instantiate(switchObj);
                    _switch.transform.parent = ballEffect.transform;
                    _switch.transform.localPosition = Vector3.zero;
                    _switch.GetComponent<SpriteRenderer>().sortingOrder = ballEffect.GetComponent<SpriteRenderer>().sortingOrder + 1;
                    
                    isSwitch = false;
                    
                }
                // Writing false plays the snow emit effect on the slot.
                if (hasSnow) {
                    hasSnow = false;
                    
                }


                // Clears without effect: no score, no puzzle pieces, no poison or plus.
                Clear(0, false);
            }
        }

    }

    /// <summary>
    /// Starts removal of this ball after time seconds of scaled time. haveEffect decides whether
    /// score, sound, pieces and flag effects apply. Chain locks block it until the level has a
    /// winner, and then the lock is dropped.
    /// </summary>
    public void Clear(float time = 0f, bool haveEffect = true)
    {
        if (isLockByChain && !LevelControl.instance._haveWinner)
        {
            return;
        }
        if (LevelControl.instance._haveWinner) {
            isLockByChain = false;
        }
        // A carried spdr object gets gravity and is destroyed two seconds later.
        if (spdr != null) {
            spdr.GetComponent<Rigidbody2D>().gravityScale = 1;
            haveSpdr = false;
            Destroy(spdr, 2f);
        }
        // Restarts the board-move timer on every clear.
        GameplayControl.instance.moveBoardTimer = 0.3f;
        CancelInvoke("BirdEffect");
        if (dragon != null)
        {
            Destroy(dragon);
        }
        // Set before the coroutine, so Drop and the isSwitch light release already see it. If the
        // object is inactive no coroutine starts and the ball stays marked as cleaning.
        isCleaning = true;
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(ClearCoroutine(time, haveEffect));
        }
        
    }

    IEnumerator ClearCoroutine(float time, bool haveEffect)
    {
        yield return new WaitForSeconds(time);
        // Frozen b_15 neighbours take this ball's colour when it is b_1..b_8. A b_28 ball skips
        // the whole pass, and chain-locked neighbours are skipped.
        foreach (Ball _ball in satelliteBalls) {
            if (_ball.isLockByChain || type == BallSpriteDefine.BallSpriteType.b_28) {
                continue;
            }
            if (_ball.type == BallSpriteDefine.BallSpriteType.b_15 && type >= BallSpriteDefine.BallSpriteType.b_1 && type <= BallSpriteDefine.BallSpriteType.b_8) {
                _ball.type = type;
                SoundManager.instance.PlaySound(SoundManager.AudioClipType.AC_ICE_BREAK);
                GameObject iceClearEffect = Instantiate(iceClearEffectPrefap, _ball.transform.position, Quaternion.identity);
                iceClearEffect.transform.parent = _ball.transform;
                Destroy(iceClearEffect, 2f);
            }
        }
        // Runs with or without effects, so each flag "1" ball spawns a targetFourStarPrefap effect
        // when cleared.
        if (flag == "1")
        {
            Instantiate(targetFourStarPrefap, transform.position, Quaternion.identity);
            flag = string.Empty;
        }
        if (isLight) {
            isLight = false;
        }
        if (isSwitch) {
            isSwitch = false;
        }
        // Checked after the flag "1" branch, so a flag "4" ball clears both its flag and
        // isFlipFlop.
        if(flag == "4") {
            flag = string.Empty;
            isFlipFlop = false;
        }
        if (haveEffect)
        {
            SoundManager.instance.PlaySound(SoundManager.AudioClipType.AC_BREAK);
            // Pieces count only on clears with effects, so drops give none.
            if (puzzlePiece > 0)
            {
                GameplayControl.instance.puzzlePieceQuantity += puzzlePiece;
                Instantiate(puzzlePieceTargetEffectPrefap, transform.position, Quaternion.identity);
            }

            if (flag == "2")
            {
                // Poison costs 3 balls unless an anti-toxin is active. One "-3" effect shows
                // within one unit of changeBallButton, one on the ball, and a win/lose check
                // starts. The flag is cleared either way.
                if (!GameplayControl.instance.isUsingAntiToxin)
                {
                    Vector3 _pos = GameplayControl.instance.changeBallButton.transform.position;
                    _pos = new Vector3(Random.Range(_pos.x - 1f, _pos.x + 1f), Random.Range(_pos.y - 1f, _pos.y + 1f), _pos.z);
                    GameObject _effect = Instantiate(plusPoisonEffectPrefap, _pos, Quaternion.identity);
                    _effect.GetComponent<PlusPoisonEffect>().text = "-3";
                    _effect = Instantiate(plusPoisonEffectPrefap, transform.position, Quaternion.identity);
                    _effect.GetComponent<PlusPoisonEffect>().text = "-3";
                    LevelControl.instance.numBall -= 3;
                    // Lets Undo give back the 3 balls.
                    undo.flagCounted = true;
                    GameplayControl.instance.StartCheckWinLose();
                }
                flag = string.Empty;
            }
            if (flag == "3")
            {
                LevelControl.instance.numBall += 3;
                undo.flagCounted = true;
                GameObject _effect = Instantiate(plusPoisonEffectPrefap, GameplayControl.instance.changeBallButton.transform.position, Quaternion.identity);
                _effect.GetComponent<PlusPoisonEffect>().text = "+3";
                _effect = Instantiate(plusPoisonEffectPrefap, transform.position, Quaternion.identity);
                _effect.GetComponent<PlusPoisonEffect>().text = "+3";
                flag = string.Empty;
            }

            GameObject effect = Instantiate(scoreEffectNumberPrefap, transform.localPosition, Quaternion.identity);
            NumberSprites numberSprites = effect.GetComponent<NumberSprites>();
            numberSprites.startPosition = transform.position;
            // Each clear is worth 5 times one more than the combo: a combo of 2 gives 3 × 5 = 15,
            // added to score and to power.
            int clearAmount = (1 + GameplayControl.instance.combo) * 5;
            numberSprites.number = clearAmount;
            LevelControl.instance.score += clearAmount;
            GameplayControl.instance.power += clearAmount;

            GameObject clearEffect = Instantiate(ballClearEffect, transform.position, Quaternion.identity);
            Destroy(clearEffect, 1f);
            GameplayControl.instance.clearAllMatchedTimer = 0.1f;
        }
        // Done for every clear, so only a call to Undo can put the ball back into the enabled
        // list.
        GameplayControl.instance.listEnabledBalls.Remove(this);
        isDroping = false;
        if (haveFourStar)
        {
            haveFourStar = false;
        }
        puzzlePiece = 0;
        puzzlePieceSpr.SetActive(false);
        isCleaning = false;
        // Written last: Init's empty branch then removes auras and flag and hides the ball.
        type = BallSpriteDefine.BallSpriteType.b_0;
    }

    /// <summary>
    /// Recursive flood fill: same-type neighbours that are not locked, lit, switched or snowy are
    /// added to listMatchingBalls, then searched from. The starting ball is not added by itself; it
    /// joins only when a matching neighbour's pass adds it back, so a lone ball leaves the list
    /// unchanged.
    /// </summary>
    public void CheckMatch()
    {
        // A blocked ball neither matches nor passes the search on.
        if (isLockByChain || isSwitch || isLight || hasSnow) {
            return;
        }
        // Each call resets the timer to 0.02 seconds.
        GameplayControl.instance.clearAllMatchedTimer = 0.02f;
        for (int i = 0; i < satelliteBalls.Count; i++)
        {
            if (satelliteBalls[i].type == type && !satelliteBalls[i].isLockByChain && !satelliteBalls[i].isLight && !satelliteBalls[i].isSwitch && !satelliteBalls[i].hasSnow && !GameplayControl.instance.listMatchingBalls.Contains(satelliteBalls[i]))
            {

                GameplayControl.instance.listMatchingBalls.Add(satelliteBalls[i]);
                satelliteBalls[i].CheckMatch();
            }
        }

        for (int i = 0; i < satelliteBalls.Count; i++)
        {
            if (satelliteBalls[i].type == type && !satelliteBalls[i].isLockByChain && !satelliteBalls[i].isLight && !satelliteBalls[i].isSwitch && !satelliteBalls[i].hasSnow && !GameplayControl.instance.listMatchingBalls.Contains(satelliteBalls[i]))
            {
                satelliteBalls[i].CheckMatch();
            }
        }
    }

    /// <summary>
    /// Depth-first marking of all balls connected through neighbours. isNoDrop is set before
    /// recursing, so each ball is entered once. The walk passes non-empty balls, and also empty
    /// slots that still carry a chain overlay.
    /// </summary>
    public void AddToNoDropList()
    {
        isNoDrop = true;
        for (int i = 0; i < satelliteBalls.Count; i++)
        {
            if (!satelliteBalls[i].isNoDrop)
            { 
                if (satelliteBalls[i].type != BallSpriteDefine.BallSpriteType.b_0  || satelliteBalls[i].chain21Sprite != null || satelliteBalls[i].chain22Sprite != null || satelliteBalls[i].chain23Sprite != null ||  satelliteBalls[i].type == BallSpriteDefine.BallSpriteType.b_21 || satelliteBalls[i].type == BallSpriteDefine.BallSpriteType.b_22 || satelliteBalls[i].type == BallSpriteDefine.BallSpriteType.b_23)
                {
                    satelliteBalls[i].AddToNoDropList();
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds the neighbour list by world distance over the whole grid, not by index. A distance
    /// of exactly 0 is skipped, which excludes the ball itself.
    /// </summary>
    public void GetSatelliteBalls()
    {
        satelliteBalls = new List<Ball>();
        int satelliteCount = 0;
        for (int i = 0; i < GameplayControl.instance.listAllBalls.Count; i++)
        {

            for (int j = 0; j < 11; j++)
            {
                // A row shorter than 11 columns throws here; the catch logs the row and count and
                // the scan goes on.
                try
                {
                    Ball _ball = GameplayControl.instance.listAllBalls[i][j];
                    if (_ball != null)
                    {
                        float _distance = Vector2.Distance(_ball.gameObject.transform.position, transform.position);
                        if (_distance < 0.6f && _distance > 0f)
                        {
                            satelliteBalls.Add(_ball);
                            satelliteCount++;
                            // The break leaves only the current row; later rows are still scanned.
                            if (satelliteCount == 6)
                            {
                                break;
                            }
                        }
                    }
                }
                catch
                {
                    Debug.Log("y : " + i + " total : " + GameplayControl.instance.listAllBalls.Count);
                }
            }
        }
        // Sorts by y from high to low, so neighbours on larger row indices come first.
        satelliteBalls.Sort((Ball a, Ball b) =>
        {
            return b.y.CompareTo(a.y);
        });
    }

    /// <summary>
    /// Briefly pushes the sprite away from _ball and back.
    /// </summary>
    public void Vibrate(Ball _ball)
    {
        StartCoroutine(VibrateCoroutine(_ball));
    }

    IEnumerator VibrateCoroutine(Ball _ball)
    {
        yield return null;
        if(type == BallSpriteDefine.BallSpriteType.b_i || type == BallSpriteDefine.BallSpriteType.b_g || type == BallSpriteDefine.BallSpriteType.b_h) {
            SoundManager.instance.PlaySound(SoundManager.AudioClipType.AC_SHOOT_DRAGON);
        }

        // The offset is a tenth of the vector from _ball to this ball: a neighbour 0.5 units away
        // gives 0.05 units. At deltaTime × 8 each half lasts about 0.125 seconds.
        Vector3 startPos = Vector3.zero;
        Vector3 direction = transform.position - _ball.transform.position;
        direction /= 10;
        float t = 0;
        while (t < 1)
        {
            t += Time.deltaTime * 8;
            render.transform.localPosition = Vector3.Lerp(startPos, direction, t);
            yield return null;
        }

        while (t > 0)
        {
            t -= Time.deltaTime * 8;
            render.transform.localPosition = Vector3.Lerp(startPos, direction, t);
            yield return null;
        }

        render.transform.localPosition = Vector3.zero;
    }

    public void Quake()
    {
        StartCoroutine(QuakeCoroutine());
    }

    /// <summary>
    /// Jitters the sprite by up to 0.05 units on each axis for 0.2 seconds, then recentres it.
    /// </summary>
    IEnumerator QuakeCoroutine()
    {
        Vector3 startPos = render.transform.localPosition;
        float t = 0;
        while (t < 0.2f)
        {
            t += Time.deltaTime;
            float _x = Random.Range(-0.05f, 0.05f);
            float _y = Random.Range(-0.05f, 0.05f);
            render.transform.localPosition = new Vector3(startPos.x + _x, startPos.y + _y, 0);
            yield return null;
        }
        render.transform.localPosition = Vector3.zero;
        // rnd is 0 to 99, so 20 of 100 quakes end with an immediate Drop, which still obeys Drop's
        // cleaning and lock checks.
        int rnd = Random.Range(0, 100);
        bool isDrop = rnd < 20;
        if (isDrop)
        {
            Drop(0);
        }
    }

    /// <summary>
    /// Turns the ball 5 degrees per frame, so the speed depends on the frame rate. It resets the
    /// rotation once type stops being b_k.
    /// </summary>
    IEnumerator Rotate()
    {
        float t = 0;
        while (type == BallSpriteDefine.BallSpriteType.b_k)
        {
            t -= 5f;
            transform.localRotation = Quaternion.Euler(0, 0, t);
            yield return null;
        }
        transform.rotation = Quaternion.identity;
    }

    

    /// <summary>
    /// Runs the power of the current type; chain-locked balls do nothing.
    /// </summary>
    public void ActiveSpecialEffect()
    {
        if (isLockByChain)
        {
            return;
        }

        switch (type)
        {
            // Lightning: the ball clears itself without score, then every enabled ball on its row
            // or a higher index drops after 0.5 seconds. Untriggered b_n bombs on the same row
            // fire first. This ball is still in the list, but its Drop returns at once because
            // Clear set isCleaning.
            case BallSpriteDefine.BallSpriteType.b_p:
            case BallSpriteDefine.BallSpriteType.b_14:
                isActivatedSpecialEffect = true;
                
                SoundManager.instance.PlaySound(SoundManager.AudioClipType.AC_LIGHTING_1);
                GameObject exposive = Instantiate(electricExposivePrefap, transform.position, Quaternion.identity);
                exposive.transform.parent = transform;
                Clear(0, false);

                foreach (Ball _ball in GameplayControl.instance.listEnabledBalls)
                {
                    if (_ball.y >= y)
                    {
                        if (_ball.y == y)
                        {
                            if (_ball != this && _ball.type == BallSpriteDefine.BallSpriteType.b_n && !_ball.isActivatedSpecialEffect)
                            {
                                _ball.ActiveSpecialEffect();
                            }
                        }
                        _ball.Drop(0.5f);
                    }
                }
                break;
            // Bomb: the clear set is every neighbour and every neighbour's neighbour, so a radius
            // of two steps.
            case BallSpriteDefine.BallSpriteType.b_n:
                isActivatedSpecialEffect = true;
                SoundManager.instance.PlaySound(SoundManager.AudioClipType.AC_BOMB);
                GameObject _bomb = Instantiate(bombPrefap, transform.position, Quaternion.identity);
                Destroy(_bomb, 1f);
                List<Ball> clearList = new List<Ball>();
                List<Ball> chainBallList = new List<Ball>();
                foreach (Ball b1 in satelliteBalls)
                {
                    foreach (Ball b2 in b1.satelliteBalls)
                    {
                        if (!clearList.Contains(b2))
                        {
                            clearList.Add(b2);
                        }
                    }
                    if (!clearList.Contains(b1))
                    {
                        clearList.Add(b1);
                    }

                    if (b1.type == BallSpriteDefine.BallSpriteType.b_j) {
                        chainBallList.Add(b1);
                    }
                }

                // A b_j neighbour shields the ring beyond it: that neighbour's non-empty
                // neighbours that do not touch the bomb leave the clear set.
                foreach(Ball _ball in chainBallList) {
                    foreach(Ball _satelliteBall in _ball.satelliteBalls) {
                        if(_satelliteBall.type != BallSpriteDefine.BallSpriteType.b_0) {
                            if (!CheckIsSatelliteWithBall(_satelliteBall, this)) {
                                clearList.Remove(_satelliteBall);
                            }
                        }
                    }
                }

                // Empty slots, b_i, b_g, b_h and the b_12 to b_16 range survive. Other bombs and
                // lightning balls in range fire first, then each ball is cleared with score.
                foreach (Ball b in clearList)
                {
                    if(b.type != BallSpriteDefine.BallSpriteType.b_0 && b.type != BallSpriteDefine.BallSpriteType.b_i && b.type != BallSpriteDefine.BallSpriteType.b_g && b.type != BallSpriteDefine.BallSpriteType.b_h) {
                        if(b.type < BallSpriteDefine.BallSpriteType.b_12 || b.type > BallSpriteDefine.BallSpriteType.b_16)
                        {
                            if(b.type == BallSpriteDefine.BallSpriteType.b_p || b.type == BallSpriteDefine.BallSpriteType.b_n)
                            {
                                if (b != this && !b.isActivatedSpecialEffect)
                                {
                                    b.ActiveSpecialEffect();
                                }
                            }
                            b.Clear(0, true);
                        }
                    }
                }
                
                Clear(0, false);
                break;
            // Two-step ball: the first hit only turns it into b_d1, and a second hit clears it.
            case BallSpriteDefine.BallSpriteType.b_d:
                type = BallSpriteDefine.BallSpriteType.b_d1;
                break;
            case BallSpriteDefine.BallSpriteType.b_d1:

                Clear(0, false);
                break;
            case BallSpriteDefine.BallSpriteType.b_e:
                // Clears, with score, each enabled ball of this same type in the eight rows from
                // maxY−7 to maxY: with maxY 20, rows 13 to 20.
                int maxY = GameplayControl.instance.GetMaxY();
                foreach (Ball _b in GameplayControl.instance.listEnabledBalls)
                {
                    if (_b.y <= maxY && _b.y > maxY - 8 && _b.type == type)
                    {
                        _b.Clear(0, true);
                    }
                }
                break;
            // Gift: the item from itemsDic goes to the level's power-up of the same item type,
            // whose quantity grows and which a gift effect flies to. The ball clears whether or
            // not such a power-up exists.
            case BallSpriteDefine.BallSpriteType.b_20:
                ItemModule _item = GameManager.itemsDic[itemId];
                Debug.Log("Item Id : "  + itemId);
                IngamePowerUp _ingamePowerUp = LevelControl.instance.ingamePowerUpList.Find(x => x.item.type == _item.type);
                if (_ingamePowerUp == null)
                {
                    Clear(0, false);

                }
                else
                {
                    GameObject _giftBubble = Instantiate(giftEffectPrefap, transform.position, Quaternion.identity);
                    GiftBubbleEffect giftBubbleEffect = _giftBubble.GetComponent<GiftBubbleEffect>();
                    giftBubbleEffect.itemType = _item.type;
                    giftBubbleEffect.target = _ingamePowerUp.gameObject;

                    _ingamePowerUp.qualtity += _item.quantity;
                    Clear(0, false);
                }
                break;
            // Firework: clears itself with score, then aims up to three fireworks at the nearest
            // distinct eligible balls. Those are b_1..b_8, b_28 or b_14 balls that are not lit,
            // locked, snowy, waiting to drop or cleaning; this ball is already cleaning, so it is
            // excluded.
            case BallSpriteDefine.BallSpriteType.b_28:
                Clear(0f, true);
                List<Ball> _ballList = new List<Ball>();
                for(int  i = 0; i < 3; i++) {
                    // Starting at 100 means balls 100 or more units away are never picked.
                    float distance = 100f;
                    Ball target = null;
                    for(int j = 0; j < GameplayControl.instance.listEnabledBalls.Count; j++) {
                        Ball _ball = GameplayControl.instance.listEnabledBalls[j];
                        if((_ball.type >= BallSpriteDefine.BallSpriteType.b_1 && _ball.type <= BallSpriteDefine.BallSpriteType.b_8) || _ball.type == BallSpriteDefine.BallSpriteType.b_28 || _ball.type == BallSpriteDefine.BallSpriteType.b_14) {
                            if (!_ball.isLight && !_ball.isLockByChain && !_ballList.Contains(_ball) && !_ball.waitingDrop && !_ball.isCleaning && !_ball.hasSnow) {
                                float _distance = Vector3.Distance(_ball.transform.position, transform.position);
                                if(_distance < distance) {
                                    distance = _distance;
                                    target = _ball;
                                }
                            }
                        }
                    }
                    // When fewer than three balls qualify, the remaining rounds find none and only
                    // log.
                    if(target != null) {
                        GameObject firework = Instantiate(fireworkEffectPrefap, transform.position, Quaternion.identity);
                        firework.GetComponent<FireworkMove>().target = target;
                        _ballList.Add(target);
                    } else {
                        Debug.Log("Khong tinm dc bong nao");
                    }
                }
                _ballList.Clear();
                break;
        }
    }

    /// <summary>
    /// Tests whether _ball2 is in _ball1's own neighbour list; it reads that list only, not
    /// _ball2's.
    /// </summary>
    bool CheckIsSatelliteWithBall(Ball _ball1, Ball _ball2) {
        foreach(Ball _ball in _ball1.satelliteBalls) {
            if(_ball == _ball2) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Run by name from Init's InvokeRepeating and stopped by name in Init and Clear, so the method
    /// name and those strings must stay the same.
    /// </summary>
    void BirdEffect() {
        StartCoroutine(BirdEffectCoroutine());
    }

    /// <summary>
    /// Raises the sprite 15 sorting steps, scales it to 1.2, swings it to +30 and −30 degrees and
    /// back. Each of the four phases takes about 0.2 seconds at deltaTime × 5, so the pulse ends
    /// before the next one three seconds later.
    /// </summary>
    IEnumerator BirdEffectCoroutine() {
        render.sortingOrder += 15;
        Debug.Log("Efffect");
        Vector3 startScale = Vector3.one;
        Vector3 endScale = new Vector3(1.2f, 1.2f, 1f);
        float t = 0;
        while (t < 1)
        {
            t += Time.deltaTime * 5;
            sprite.transform.localScale = Vector3.Lerp(startScale, endScale, t);
            yield return null;
        }


        Quaternion startRotate = Quaternion.identity;
        Quaternion endRotate = Quaternion.Euler(0, 0, 30);
        t = 0;
        while (t < 1)
        {
            t += Time.deltaTime * 5;
            sprite.transform.localRotation = Quaternion.Lerp(startRotate, endRotate, t);
            yield return null;
        }

        startRotate = Quaternion.Euler(0, 0, 30);
        endRotate = Quaternion.Euler(0, 0, -30);
        t = 0;
        while (t < 1)
        {
            t += Time.deltaTime * 5;
            sprite.transform.localRotation = Quaternion.Lerp(startRotate, endRotate, t);
            yield return null;
        }

        startRotate = Quaternion.Euler(0, 0, -30);
        endRotate = Quaternion.identity;
        startScale = new Vector3(1.2f, 1.2f, 1f);
        endScale = Vector3.one;
        t = 0;
        while (t < 1)
        {
            t += Time.deltaTime * 5;
            sprite.transform.localRotation = Quaternion.Lerp(startRotate, endRotate, t);
            sprite.transform.localScale = Vector3.Lerp(startScale, endScale, t);
            yield return null;
        }
        render.sortingOrder -= 15;
    }

    /// <summary>
    /// Cycles render through the sprites of the types cast from the ints 12 to 16 every 0.2 seconds
    /// while the type stays in the b_12 to b_16 range. On exit it sets the renderer on the ball
    /// object itself, not render, to the b_0 sprite.
    /// </summary>
    IEnumerator BirdAnimation()
    {
        GetComponent<SpriteRenderer>().sprite = BallSpriteDefine.ballSpriteDic[BallSpriteDefine.BallSpriteType.b_a];
        WaitForSeconds wfs = new WaitForSeconds(0.2f);
        // Starting at 12 and incrementing first gives 13, 14, 15, 16, then back to 12.
        int frame = 12;
        while (type >= BallSpriteDefine.BallSpriteType.b_12 && type <= BallSpriteDefine.BallSpriteType.b_16)
        {
            if (frame < 16)
            {
                frame++;
            }
            else
            {
                frame = 12;
            }
            render.sprite = BallSpriteDefine.ballSpriteDic[(BallSpriteDefine.BallSpriteType)frame];
            yield return wfs;
        }
        GetComponent<SpriteRenderer>().sprite = BallSpriteDefine.ballSpriteDic[BallSpriteDefine.BallSpriteType.b_0];
    }

    void SetChain() {
        StartCoroutine(SetChainCoroutine());
    }

    /// <summary>
    /// Waits 0.1 seconds of real time, then links the key to the balls on its line and locks a
    /// region beside it. Key types are never given overlays or locks.
    /// </summary>
    IEnumerator SetChainCoroutine() {
        chainList.Clear();
        yield return new WaitForSecondsRealtime(0.1f);
        switch (type)
        {
            // Horizontal key: every ball in its own row joins chainList and gets an unrotated
            // overlay and an enabled collider. Then every non-key ball in rows 0 to y, in all
            // columns, is locked.
            case BallSpriteDefine.BallSpriteType.b_21:

                for (int i = 0; i < 11; i++) {

                    Ball _ball = GameplayControl.instance.listAllBalls[y][i];
                    if (_ball == null) {
                        continue;
                    }
                    if (!chainList.Contains(_ball)) {
                        chainList.Add(_ball);
                    }

                    if (_ball.type != BallSpriteDefine.BallSpriteType.b_21 && _ball.type != BallSpriteDefine.BallSpriteType.b_22 && _ball.type != BallSpriteDefine.BallSpriteType.b_23) {
                        if (_ball.chain21Sprite == null) {
                            GameObject _chain = Instantiate(chainObj, _ball.transform.position, Quaternion.identity);
                            _chain.transform.parent = _ball.transform;
                            _chain.transform.localRotation = Quaternion.identity;
                            _ball.chain21Sprite = _chain;
                            _ball.c_collider.enabled = true;
                        }
                        _ball.c_collider.enabled = true;
                    }
                }
                for (int i = 0; i < 11; i++) {
                    for (int j = y; j >= 0; j--) {
                        Ball _ball = GameplayControl.instance.listAllBalls[j][i];
                        if (_ball != null && _ball.type != BallSpriteDefine.BallSpriteType.b_21 && _ball.type != BallSpriteDefine.BallSpriteType.b_22 && _ball.type != BallSpriteDefine.BallSpriteType.b_23) {
                            _ball.isLockByChain = true;
                        }
                    }
                }
                break;
            // Key tilted to 300 degrees. Going to lower rows, the column drops by one on each odd
            // row. Going to higher rows, it rises by one on each even row. The walk stops when the
            // column leaves 0 to 10. From x 5, y 4: rows 3,2,1,0 use columns 4,4,3,3, and rows
            // 5,6,7,8 use 5,6,6,7.
            case BallSpriteDefine.BallSpriteType.b_22:
                transform.localRotation = Quaternion.Euler(0, 0, 300f);
                int xIndex = x;
                for (int i = y - 1; i >= 0; i--) {
                    if (i % 2 == 1) {
                        xIndex -= 1;
                    }
                    if (xIndex < 0) {
                        break;
                    }
                    Ball _ball = GameplayControl.instance.listAllBalls[i][xIndex];
                    if (!chainList.Contains(_ball)) {
                        chainList.Add(_ball);
                    }
                    if (_ball.type != BallSpriteDefine.BallSpriteType.b_21 && _ball.type != BallSpriteDefine.BallSpriteType.b_22 && _ball.type != BallSpriteDefine.BallSpriteType.b_23)
                    {
                        if (_ball.chain22Sprite == null)
                        {
                            GameObject _chain = Instantiate(chainObj, _ball.transform.position, Quaternion.identity);
                            _chain.transform.parent = _ball.transform;
                            _chain.transform.localRotation = Quaternion.Euler(0, 0, 120);
                            _ball.c_collider.enabled = true;
                            _ball.chain22Sprite = _chain;
                        }

                        _ball.c_collider.enabled = true;
                    }
                    
                }



                xIndex = x;
                for (int i = y + 1; i < GameplayControl.instance.listAllBalls.Count; i++) {
                    if (i % 2 == 0) {
                        xIndex += 1;
                        if (xIndex >= 11) {
                            break;
                        }
                    }
                    Ball _ball = GameplayControl.instance.listAllBalls[i][xIndex];
                    if (_ball == null) {
                        continue;
                    }
                    if (!chainList.Contains(_ball)) {
                        chainList.Add(_ball);
                    }
                    if (_ball.type != BallSpriteDefine.BallSpriteType.b_21 && _ball.type != BallSpriteDefine.BallSpriteType.b_22 && _ball.type != BallSpriteDefine.BallSpriteType.b_23)
                    {
                        if (_ball.chain22Sprite == null)
                        {
                            GameObject _chain = Instantiate(chainObj, _ball.transform.position, Quaternion.identity);
                            _chain.transform.parent = _ball.transform;
                            _chain.transform.localRotation = Quaternion.Euler(0, 0, 120);
                            _ball.c_collider.enabled = true;
                            _ball.chain22Sprite = _chain;
                        }

                        _ball.c_collider.enabled = true;
                    }
                }
                // The key joins its own list, so its row is locked too. Each listed ball locks its
                // row from its own column to column 10.
                chainList.Add(this);
                foreach (Ball _ball in chainList) {
                    for (int j = _ball.x; j < 11; j++) {
                        Ball _b = GameplayControl.instance.listAllBalls[_ball.y][j];
                        if (_b != null && _b.type != BallSpriteDefine.BallSpriteType.b_21 && _b.type != BallSpriteDefine.BallSpriteType.b_22 && _b.type != BallSpriteDefine.BallSpriteType.b_23) {
                            _b.isLockByChain = true;
                        }
                    }
                }
                break;
            // Mirror of b_22 at 60 degrees. Going to lower rows the column rises on even rows;
            // going to higher rows it falls on odd rows. Locks then run from each listed ball's
            // column down to column 0.
            case BallSpriteDefine.BallSpriteType.b_23:
                transform.localRotation = Quaternion.Euler(0, 0, 60);
                Debug.Log("B23");
                xIndex = x;
                for (int i = y - 1; i >= 0; i--) {
                    if (i % 2 == 0) {
                        xIndex += 1;
                    }
                    if (xIndex >= 11) {
                        break;
                    }
                    Ball _ball = GameplayControl.instance.listAllBalls[i][xIndex];
                    if (_ball == null) {
                        continue;
                    }
                    if (!chainList.Contains(_ball)) {
                        chainList.Add(_ball);
                    }
                    if (_ball.type != BallSpriteDefine.BallSpriteType.b_21 && _ball.type != BallSpriteDefine.BallSpriteType.b_22 && _ball.type != BallSpriteDefine.BallSpriteType.b_23)
                    {
                        if (_ball.chain23Sprite == null)
                        {
                            GameObject _chain = Instantiate(chainObj, _ball.transform.position, Quaternion.identity);
                            _chain.transform.parent = _ball.transform;
                            _chain.transform.localRotation = Quaternion.Euler(0, 0, 60);
                            _ball.c_collider.enabled = true;
                            _ball.chain23Sprite = _chain;
                        }

                        _ball.c_collider.enabled = true;
                    }
                }    

                xIndex = x; 
                for (int i = y + 1; i < GameplayControl.instance.listAllBalls.Count; i++) {
                    if (i % 2 == 1) {
                        xIndex -= 1;
                        if (xIndex < 0) {
                            break;
                        }
                    }
                    Ball _ball = GameplayControl.instance.listAllBalls[i][xIndex];
                    if (!chainList.Contains(_ball)) {
                        chainList.Add(_ball);
                    }
                    if (_ball.type != BallSpriteDefine.BallSpriteType.b_21 && _ball.type != BallSpriteDefine.BallSpriteType.b_22 && _ball.type != BallSpriteDefine.BallSpriteType.b_23)
                    {
                        if (_ball.chain23Sprite == null)
                        {
                            GameObject _chain = Instantiate(chainObj, _ball.transform.position, Quaternion.identity);
                            _chain.transform.parent = _ball.transform;
                            _ball.chain23Sprite = _chain;
                            _ball.c_collider.enabled = true;
                            _chain.transform.localRotation = Quaternion.Euler(0, 0, 60);
                        }

                        _ball.c_collider.enabled = true;
                    }

                }
                chainList.Add(this);
                foreach (Ball _ball in chainList) {
                    for (int j = _ball.x; j >= 0; j--) {
                        Ball _b = GameplayControl.instance.listAllBalls[_ball.y][j];
                        if (_b.type != BallSpriteDefine.BallSpriteType.b_21 && _b.type != BallSpriteDefine.BallSpriteType.b_22 && _b.type != BallSpriteDefine.BallSpriteType.b_23)
                        {
                            _b.isLockByChain = true;
                        }
                    }
                }
                break;
            // Same gift handling as in ActiveSpecialEffect, reached only if the type is b_20 when
            // the delay ends.
            case BallSpriteDefine.BallSpriteType.b_20:
                ItemModule _item = GameManager.itemsDic[itemId];
                Debug.Log("Item Id : " + itemId);
                IngamePowerUp _ingamePowerUp = LevelControl.instance.ingamePowerUpList.Find(x => x.item.type == _item.type);
                if (_ingamePowerUp == null)
                {
                    Clear(0, false);

                }
                else
                {
                    GameObject _giftBubble = Instantiate(giftEffectPrefap, transform.position, Quaternion.identity);
                    GiftBubbleEffect giftBubbleEffect = _giftBubble.GetComponent<GiftBubbleEffect>();
                    giftBubbleEffect.itemType = _item.type;
                    giftBubbleEffect.target = _ingamePowerUp.gameObject;

                    _ingamePowerUp.qualtity += _item.quantity;
                    Clear(0, false);
                }
                break;
        }
    }

    /// <summary>
    /// Puts this ball under a chain from _keyBall. An empty slot is first sent through Clear
    /// without effects, which leaves it b_0.
    /// </summary>
    public void CreateChain(Ball _keyBall)
    {
        if(type == BallSpriteDefine.BallSpriteType.b_0) {
            Clear(0, false);
        }
        StartCoroutine(CreateChainCoroutine(_keyBall));
    }

    IEnumerator CreateChainCoroutine(Ball _keyBall)
    {
        transform.rotation = Quaternion.identity;
        // The key's type is read before the one-frame wait, so the overlay angle follows the type
        // at call time.
        BallSpriteDefine.BallSpriteType keyType = _keyBall.type;
        chainList.Clear();
        yield return null;
        
        GameObject _chain = Instantiate(chainObj, transform.position, Quaternion.identity);
        _chain.transform.parent = transform;
        // The collider is enabled even on an empty slot, so the chain overlay there can still be
        // hit.
        c_collider.enabled = true;
        _keyBall.chainList.Add(this);
        // Only non-empty balls are locked; an empty slot just carries the overlay.
        if(type != BallSpriteDefine.BallSpriteType.b_0) {
            isLockByChain = true;
        }
        switch (keyType)
        {
            case BallSpriteDefine.BallSpriteType.b_21:
                _chain.transform.localRotation = Quaternion.identity;
                chain21Sprite = _chain;
                break;
            case BallSpriteDefine.BallSpriteType.b_22:
                _chain.transform.localRotation = Quaternion.Euler(0, 0, 120);
                chain22Sprite = _chain;
                break;
            case BallSpriteDefine.BallSpriteType.b_23:
                chain23Sprite = _chain;
                _chain.transform.localRotation = Quaternion.Euler(0, 0, 60);
                break;
        }
    }

    /// <summary>
    /// Attaches a new spdr object to this ball. It does not set haveSpdr; callers set it.
    /// </summary>
    public void CreateSpdr()
    {
        Debug.Log(" Create Spdr ");
        GameObject _spdr = Instantiate(spdrPrefap, transform.position, Quaternion.identity);
        _spdr.transform.parent = transform;
        spdr = _spdr;
    }

    public void MoveSpdr(Ball nextSpdrBall)
    {
        isMovingSpdr = true;
        StartCoroutine(MoveSpdrCoroutine(nextSpdrBall));
    }

    /// <summary>
    /// Ownership flags move at once, but the spdr reference moves only after a move of about one
    /// third of a second. The lerp reads both positions each frame, so it follows balls that move.
    /// Landing on a flag "1" ball without a baby barrier ends the level with LT_SPDR.
    /// </summary>
    IEnumerator MoveSpdrCoroutine(Ball nextSpdrBall)
    {
        nextSpdrBall.haveSpdr = true;
        haveSpdr = false;
        spdr.transform.parent = nextSpdrBall.transform;
        float t = 0;
        while(t < 1) {
            t += Time.deltaTime * 3;
            spdr.transform.position = Vector3.Lerp(transform.position, nextSpdrBall.transform.position, t);
            yield return null;
        }
        nextSpdrBall.spdr = spdr;
        spdr = null;
        if (nextSpdrBall.flag == "1" && !GameplayControl.instance.isUsingBabyBarrier)
        {
            LevelControl.instance.lostType = LevelControl.LoseType.LT_SPDR;
            LevelControl.instance.Lose();
        }
        isMovingSpdr = false;
    }

    /// <summary>
    /// Copies the restorable state into undo and resets flagCounted, which ClearCoroutine sets
    /// again if poison or plus changes the ball count.
    /// </summary>
    public void AddToUndo()
    {
        undo.crackState = _crackState;
        undo.type = type;
        undo.flag = flag;
        undo.mud = mudValue;
        undo.puzzlePieceQuantity = puzzlePiece;
        undo.haveSpdr = haveSpdr;
        undo.isLight = isLight;
        undo.isSwitch = isSwitch;
        undo.hasSnow = hasSnow;
        undo.flagCounted = false;
        if (isLockByChain) {
            undo.isLockByChain = true;
        }else {
            undo.isLockByChain = false;
        }
        // These only ever set the chain marks to true, so a mark stays set in later snapshots.
        if(chain21Sprite != null) {
            undo.chain21 = true;
        }
        if (chain22Sprite != null) {
            undo.chain22 = true;
        }
        if (chain23Sprite != null) {
            undo.chain23 = true;
        }
    }

    /// <summary>
    /// Restores the snapshot through the setters, so each write rebuilds its own visuals. Flag goes
    /// first, type after the overlays, and crackState after type.
    /// </summary>
    public void Undo()
    {

        flag = undo.flag;
        switch (flag)
        {
            // A flag "1" ball coming back from empty lowers targetValue by one.
            case "1":
                if(type == BallSpriteDefine.BallSpriteType.b_0) {
                    LevelControl.instance.targetValue -= 1;
                }
                break;
            case "2":
                // Reverses the ball changes from poison (-3) and plus (+3) of a ball whose clear
                // made them.
                if(undo.flagCounted) {
                    LevelControl.instance.numBall += 3;
                }
                break;
            case "3":
                if(undo.flagCounted) {
                    LevelControl.instance.numBall -= 3;
                }
                break;
            default:
                break;
        }
        // The isSwitch write can turn off same-type lights if a switch overlay exists and the ball
        // is not cleaning.
        isSwitch = undo.isSwitch;
        isLight = undo.isLight;
        hasSnow = undo.hasSnow;
        // A zero counter is not written through the setter, since reaching zero would spread mud
        // again.
        if(undo.mud > 0) {
            mudValue = undo.mud;
        }
        // A positive count shows the piece sprite; a zero count leaves its visibility as it was.
        puzzlePiece = undo.puzzlePieceQuantity;
        if(puzzlePiece > 0) {
            puzzlePieceSpr.SetActive(true);
        }
        // Any current spdr object is discarded and rebuilt from haveSpdr.
        if (spdr != null) {
            Destroy(spdr);
            spdr = null;
        }
        haveSpdr = undo.haveSpdr;
        if (haveSpdr) {
            CreateSpdr();
        }

        // The counter is zeroed without the setter, which would spread the mud again.
        if(type == BallSpriteDefine.BallSpriteType.b_12) {
            if(undo.mud == 0) {
                _mudValue = 0;
            }
        }

        // A ball reviving from empty rejoins listEnabledBalls. The test runs before the type
        // write, while the ball is still b_0.
        if(type == BallSpriteDefine.BallSpriteType.b_0 && undo.type != BallSpriteDefine.BallSpriteType.b_0) {
            GameplayControl.instance.listEnabledBalls.Add(this);
        }
        // Type goes last; its Init then rebuilds visuals over the restored state, and sets a mud
        // ball's counter to 6, so the snapshot's counter is put back after it.
        type = undo.type;
        // Written after type, so a cracked sprite replaces the one Init just set.
        crackState = undo.crackState;
        if(type == BallSpriteDefine.BallSpriteType.b_12 && undo.mud > 0) {
            mudValue = undo.mud;
        } else if(type == BallSpriteDefine.BallSpriteType.b_12) {
            _mudValue = 0;
            flagSprite.SetActive(false);
        }
        
    }

    /// <summary>
    /// One frame later, switches on neighbours without snow are released first, then snow on every
    /// neighbour melts. Because of this order, a neighbour that had snow keeps its switch during
    /// this call.
    /// </summary>
    public void ClearSnow()
    {
        StartCoroutine(ClearSnowCoroutine());
    }

    IEnumerator ClearSnowCoroutine()
    {
        yield return null;
        foreach(Ball b in satelliteBalls)
        {
            if (b.isSwitch && !b.hasSnow)
            {
                b.isSwitch = false;
            }
        }
        foreach(Ball b in satelliteBalls)
        {
            if (b.hasSnow)
            {
                b.hasSnow = false;
            }
        }
    }

    /// <summary>
    /// Advances type to the type of the next key in group.bubblesInGroup, in enumeration order,
    /// wrapping from the last to the first. If keys give types A, B and C and the ball is C, it
    /// becomes A. A type matching no key is left unchanged.
    /// </summary>
    public void FlipFlopChangeColor() {
        if(group == null) {
            return;
        }
        for (int i = 0; i < group.bubblesInGroup.Count; i++) {
            if (type == BallSpriteDefine.instance.ConvertDataCharToType(group.bubblesInGroup.ElementAt(i).Key)) {
                // The break after the first match stops the loop from advancing the type again
                // once it has changed.
                if(i < group.bubblesInGroup.Count - 1) {
                    type = BallSpriteDefine.instance.ConvertDataCharToType(group.bubblesInGroup.ElementAt(i + 1).Key);
                } else {
                    type = BallSpriteDefine.instance.ConvertDataCharToType(group.bubblesInGroup.ElementAt(0).Key);
                }
                break;
            }
        }
    }
}
